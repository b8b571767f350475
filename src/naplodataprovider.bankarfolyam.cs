/*
 * Reads and writes bank records and their exchange-rate rows (arfolyam) through the Entity
 * Framework context wkdc; a rate row is keyed by bank id, currency code devrovnev and date devdat.
 * The write methods take a mode flag (0 add, 1 update, 2 delete), stage the change, then call
 * SaveChanges once. They report failure through their return value rather than by throwing. The
 * private read helpers accept an optional context and use the shared wkdc when it is null.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Schema;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Data.SqlClient;

namespace naplodotnet
{
	public partial class naplodataprovider
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int BanktipMuv(bank adat, Int16 newormodi)
		{
		// newormodi: 0-új, 1-módosítás, 2-törlés
		    try
  		    {
 		      // Mode 0 only stages the insert; the id returned at the end is whatever adat.bankid
 		      // holds after SaveChanges.
 		      if (newormodi == 0) 
			    {
			       wkdc.bank.Add(adat);
			    }
				// Update overwrites only banknev and hasznalt; rnev is left unchanged. If no row
				// matches, nothing changes and SaveChanges still runs.
				if (newormodi == 1) 
			    {
					var result = from bi in wkdc.bank
								where bi.bankid == adat.bankid
								select bi;
				   
				   foreach(var bi in result)
				   {
						bi.banknev = adat.banknev;
						bi.hasznalt = adat.hasznalt;
				   }
			    }
				// The bank's rate rows are removed before the bank itself, and both removals are
				// committed by the single SaveChanges below.
				if (newormodi == 2) 
			    {
					var result = from bi in wkdc.arfolyam
								where bi.bankid == adat.bankid
								select bi;
						foreach(var bi in result) {
				   		wkdc.arfolyam.Remove(bi);
				   }
		   		   var result2 = from bi in wkdc.bank
								where bi.bankid == adat.bankid
								select bi;
						foreach(var bi in result2) {
				   		wkdc.bank.Remove(bi);
				   }
			    }
			   wkdc.SaveChanges();
			   // Returns 0 after a delete, adat.bankid otherwise, and -1 when anything throws. A
			   // flag other than 0, 1 or 2 saves nothing and still returns adat.bankid.
			   if (newormodi == 2) return 0; else return adat.bankid;
		    }
		    catch
		    {
				return -1;
  		    }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool EgyBankadatkiolvas(kontirdataEntities _wkdcx, int bankid, ref bank adat)
		{
			kontirdataEntities wkdcx;
			if (_wkdcx == null) wkdcx = wkdc; else wkdcx = _wkdcx;
		    try
  		    {
		    	// The id is reset so that callers can detect a miss. The method returns true even
		    	// when no row matches, leaving bankid at 0. If several rows match, the last one
		    	// enumerated fills adat.
		    	adat.bankid = 0;
				var result = from bi in wkdcx.bank
				where bi.bankid == bankid
				select bi;
                           
				foreach(var bi in result) {
		    		adat.bankid = bi.bankid;
					adat.banknev = bi.banknev;
					adat.hasznalt = bi.hasznalt;
					adat.rnev = bi.rnev;
				}
			    return true;
		    }
		    catch
		    {
				return false;
  		    }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool EgyBankadatkiolvas(kontirdataEntities _wkdcx, string rnev, ref bank adat)
		{
			kontirdataEntities wkdcx;
			if (_wkdcx == null) wkdcx = wkdc; else wkdcx = _wkdcx;
		    try
  		    {
		    	// Same lookup keyed by rnev. When several banks share an rnev, the last one
		    	// enumerated wins.
		    	adat.bankid = 0;
				var result = from bi in wkdcx.bank
				where bi.rnev == rnev
				select bi;
  
				foreach(var bi in result) {
		    		adat.bankid = bi.bankid;
					adat.banknev = bi.banknev;
					adat.hasznalt = bi.hasznalt;
					adat.rnev = bi.rnev;
				}
			    return true;
		    }
		    catch
		    {
				return false;
  		    }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool EgyBankadatkeres(kontirdataEntities _wkdcx, string rnev)
		{
			kontirdataEntities wkdcx;
			if (_wkdcx == null) wkdcx = wkdc; else wkdcx = _wkdcx;
		    try
  		    {
				// True only when at least one bank has this rnev. A failed query also yields
				// false, so the caller cannot tell an error from a missing bank.
				int ret = (from bi in wkdcx.bank
				where bi.rnev == rnev
				select bi).Count();
			    return (ret > 0);		    }
		    catch
		    {
				return false;
  		    }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public List<arfolyam> GetAllArfolyam(devizatip dadat, bank badat)
		{
			List<arfolyam> items = new List<arfolyam>();
        
			// Rows come newest first, for the given bank and currency.
			var result = from bi in wkdc.arfolyam
			where bi.bankid == badat.bankid && bi.devrovnev == dadat.devrovnev
			orderby bi.devdat descending
	        select bi;
                        
			items = result.ToList();
    				
			return items;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public List<arfolyam> GetAllArfolyam(string devrovnev, int bankid)
		{
			List<arfolyam> items = new List<arfolyam>();
        
			var result = from bi in wkdc.arfolyam
			where bi.bankid == bankid && bi.devrovnev == devrovnev
			orderby bi.devdat descending
	        select bi;
                        
			items = result.ToList();
    				
			return items;
		}
        
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool ArftipMuv(arfolyam adat, Int16 newormodi)
		{
		// newormodi: 0-új, 1-módosítás, 2-törlés
		    try
  		    {
 		      if (newormodi == 0) 
			    {
			       wkdc.arfolyam.Add(adat);
			    }
				if (newormodi == 1) 
			    {
					// A row is identified by currency, bank and date together; only the six rate
					// values are overwritten.
					var result = from bi in wkdc.arfolyam
								where bi.devrovnev == adat.devrovnev && bi.bankid == adat.bankid && bi.devdat == adat.devdat
								select bi;
				   
				   
				   foreach(var bi in result)
				   {
						bi.deverte = adat.deverte;
						bi.devertk = adat.devertk;
						bi.devertv = adat.devertv;
						bi.deverteure = adat.deverteure;
						bi.deverteurk = adat.deverteurk;
						bi.deverteurv = adat.deverteurv;
				   }
			    }
				if (newormodi == 2) 
			    {
					var result = from bi in wkdc.arfolyam
								where bi.devrovnev == adat.devrovnev && bi.bankid == adat.bankid && bi.devdat == adat.devdat
								select bi;
						foreach(var bi in result) {
				   		wkdc.arfolyam.Remove(bi);
				   }
			    }
			   // Returns true even when mode 1 or 2 matched no row; false only on an exception.
			   wkdc.SaveChanges();
			   return true;
		    }
		    catch
		    {
				return false;
  		    }
		}
        
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool GetAktualisArfolyam(kontirdataEntities wkdcx, int bid, string dnem, DateTime d, ref arfolyam result)
		{
			try
  		    {
	        	// Takes the latest rate dated on or before d. For example, with rows dated the 1st
	        	// and the 10th and d on the 5th, the row from the 1st is used.
	        	var res = (from bi in wkdcx.arfolyam
				where bi.bankid == bid && bi.devrovnev == dnem && bi.devdat<=d
				orderby bi.devdat descending
		        select bi).FirstOrDefault();
		        	// result gets the requested date d, not the date of the row it was copied
		        	// from. When no row qualifies, res is null, the dereference below throws, and
		        	// the method returns false.
		        	result.bankid = bid;
		        	result.devrovnev = dnem;
		        	result.devdat = d;
		        	result.deverte = Convert.ToDecimal(res.deverte);
		        	result.devertv = Convert.ToDecimal(res.devertv);
		        	result.devertk = Convert.ToDecimal(res.devertk);
		        	result.deverteure = Convert.ToDecimal(res.deverteure); 
		        	result.deverteurv = Convert.ToDecimal(res.deverteurv);
		        	result.deverteurk = Convert.ToDecimal(res.deverteurk); 
				return true;
		    }
		    catch
		    {
				return false;
  		    }
		}
        
	}
}
