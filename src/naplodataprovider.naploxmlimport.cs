/*
 * Imports data from XML into the kontirdataEntities store, and reads and writes the hpparam value
 * kept on idoszak rows. Partner data is staged in the partneraud table with raw SQL after that
 * table is emptied with TRUNCATE, and NaploXmlImport_partnerek then copies it into partner. Work
 * numbers become felbonttipkhp entities added to the passed context. Methods that take a
 * kontirdataEntities argument work on the caller's context; the others use this.wkdc or, for the
 * VAT import, a context they open and dispose themselves. Entity changes made through a passed
 * context are not saved here, but the raw SQL commands run at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Documents;
using naplodotnet;
using System.Data.SqlClient;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Forms;
namespace naplodotnet
	{
	public partial class naplodataprovider
		{
	/// <summary>
	/// Returns hpparam of the idoszak row with the given id, or an empty string when no row
	/// matches; the loop keeps the value of the last row enumerated.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public string GetIdoszakParam(kontirdataEntities _wkdc, int idoszak_id)
		{
		string hpparam="";

		
		var kiuzlet1 = from idoszak in _wkdc.idoszak
						where idoszak.idoszak_azonosito == idoszak_id
						select idoszak.hpparam;
						foreach (string edittextboxtatr in kiuzlet1)
							{
							hpparam = edittextboxtatr;
							}
		return hpparam;
		}
	/// <summary>
	/// Matches periods whose start is on or before d0 and whose end is on or after it, with a null
	/// end counted as DateTime.MaxValue, so an open period matches every later d0; if periods
	/// overlap, the last one enumerated wins.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public string GetIdoszakParam(DateTime d0)
		{
		string hpparam="";

		var kiuzlet1 = from idoszak in this.wkdc.idoszak
					   where idoszak.idoszak_kezdete <= d0 && d0 <= (idoszak.idoszak_vege ?? DateTime.MaxValue)
						select idoszak.hpparam;
						foreach (string edittextboxtatr in kiuzlet1)
							{
							hpparam = edittextboxtatr;
							}
		return hpparam;
		}

	/// <summary>
	/// Sets hpparam on the matching row and saves at once; any exception, including one from
	/// SaveChanges, yields false instead of propagating, and an unknown id changes nothing yet
	/// returns true.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool SaveParam(int idoszak_id,  string hpparam)
		{
		try
	        {
			var kiuzlet5 = from idoszak in wkdc.idoszak
						   where idoszak.idoszak_azonosito == idoszak_id
						  select idoszak;

							foreach (idoszak editidoszaktatr in kiuzlet5)
								{
								editidoszaktatr.hpparam = hpparam;
								}

        	this.wkdc.SaveChanges();
			return true;
	        }
	    catch
	        {
			return false;
	        }
		}

	/// <summary>
	/// Makes the same change on the caller's context without SaveChanges, so the value stays
	/// pending until the caller saves; true only means the assignment ran.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool SaveParam(kontirdataEntities _wkdc, int idoszak_id, string hpparam)
		{
		try
	        {
			var kiuzlet5 = from idoszak in _wkdc.idoszak
						   where idoszak.idoszak_azonosito == idoszak_id
						  select idoszak;

							foreach (idoszak editidoszaktatr in kiuzlet5)
								{
								editidoszaktatr.hpparam = hpparam;
								}

			return true;
	        }
		catch
	        {
			return false;
	        }
		}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PartnerAuditXmlFeldolgoz(kontirdataEntities _wkdc, XElement p)
		{
		// Emptying partneraud first leaves it holding only the partners from this XML that partner
		// does not already contain.
		_wkdc.Database.ExecuteSqlCommand("TRUNCATE TABLE partneraud");

		string sqlkifejezes = "insert into partneraud(partnerid, nev,kruserid) " + "values (@partnerid,@nev,@kruserid) ";

		var az = from elemek in p.Elements("partner") select elemek;
		foreach (var xx in az)
			{
			var partner = new
				{
				id = Convert.ToInt32(xx.Element("partnerid").Value),
				nev = xx.Element("nev").Value
				};

			// Only ids absent from partner are staged; a missing partnerid or nev element throws
			// partway through the loop.
			var k2 = from m in _wkdc.partner where m.partnerid == partner.id select m.partnerid;
			List<int> list_megvan = k2.ToList();
			if (list_megvan.Count == 0)
					{

				_wkdc.Database.ExecuteSqlCommand(sqlkifejezes, new SqlParameter("partnerid", partner.id), new SqlParameter("nev", partner.nev),
					new SqlParameter("kruserid", prgvar.Aktuseradat.kruserid));
					}
			}
		}

	/// <summary>
	/// Processes only the partnerek child, and only when it is present.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EgyAuditxmlfeldolgoz(kontirdataEntities _wkdc, XElement doc)
		{
		XElement munkaszamok = doc.Element("munkaszamok");
		XElement offsettablak = doc.Element("offsettablak");
		XElement frissul = doc.Element("frissul");
		XElement frissuluzlet = doc.Element("frissuluzlet");

		XElement partnerek = doc.Element("partnerek");
		if (partnerek != null)
			PartnerAuditXmlFeldolgoz(_wkdc, partnerek);
		}




	/// <summary>
	/// Loads the file, writes a string assembled from the felado/Vevo fields into ca, and returns
	/// one Afaosszerendeles for each AfaMegnevezesSor under each root/Ev element.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<Afaosszerendeles> ImportAfaosszerendeles(string filename, ref string ca)
		{
		using (kontirdataEntities wdocc = new kontirdataEntities(prgvar.EFConnectionString))
			{
			List<Afaosszerendeles> Result = new List<Afaosszerendeles>();
			XElement Doc;
			XmlReaderSettings readerSettings = new XmlReaderSettings();
			// DTDs are parsed, but with XmlResolver null no external entity or DTD file is
			// fetched; whitespace nodes are dropped.
			readerSettings.DtdProcessing = DtdProcessing.Parse;
			readerSettings.XmlResolver = null;
			readerSettings.IgnoreWhitespace = true;
			using (XmlReader reader = XmlReader.Create(filename, readerSettings))
				{
				Doc = XElement.Load(reader);
				}
			XElement Fej1Part = Doc.Element("felado");
			XElement Vevoadatok = Fej1Part.Element("Vevo");
			ca = "endpoint=" + Vevoadatok.Element("nev").Value +
				 "; departmentId=" + Vevoadatok.Element("partnerid").Value +
				 " " + Vevoadatok.Element("minta").Value +
					" " + Vevoadatok.Element("minta").Value +
					" " + Vevoadatok.Element("modul").Value +
					"; patterncss=" + Vevoadatok.Element("minta").Value;

			XElement Root = Doc.Element("root");

			var evgroup = Root.Elements("Ev");
			foreach (XElement ev in evgroup)
				{

				XElement Afa27csop = ev.Element("AfaMegnevezes");

				var afa27csopgroup = Afa27csop.Elements("AfaMegnevezesSor");
				foreach (XElement afacscsopertek in afa27csopgroup)
					{

					// An Ev without an ev attribute gives year 0; Afakey and AfaSzazalek go
					// through Convert with the current culture, and a missing element throws.
					var csoport = new
					{
						ev = ev.Attribute("ev") !=null ? Convert.ToInt32(ev.Attribute("ev").Value):0,
						afakey = Convert.ToInt32(afacscsopertek.Element("Afakey").Value),
						afaszazalek = Convert.ToDouble(afacscsopertek.Element("AfaSzazalek").Value),
						nev = afacscsopertek.Element("nev").Value,
					};
					var adat = new Afaosszerendeles();
					adat.ev = csoport.ev;
					adat.afakey = csoport.afakey;
					adat.afaszazalek = csoport.afaszazalek;
					adat.nev = csoport.nev;
					// The whole afatip table is queried again for each row, and each result gets
					// its own list.
					adat.afatipusok = (from afat in wdocc.afatip select afat).Select(afatipes => afatipes).ToList();
					// Picks the first VAT type whose akttol year is at or before the row's year
					// and whose aktig year is at or after it, a missing bound counting as open.
					// Its afakulcs must also equal the rate formatted with two decimals, both
					// sides passed through num.Szamstrtodb; a rate of 27 is formatted as 27.00
					// with the culture's separator. With no match, aktafatip is null.
					adat.aktafatip = adat.afatipusok.Find(i => 
									(i.akttol.HasValue ? i.akttol.Value.Year <= adat.ev:true) &&
									(i.aktig.HasValue ? i.aktig.Value.Year >= adat.ev : true) && num.Szamstrtodb(i.afakulcs) == num.Szamstrtodb(string.Format("{0:F}",csoport.afaszazalek)));

					Result.Add(adat);
					}
				}
			return Result;
			}
		}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void NaploXmlImport_partnerek(kontirdataEntities _wkdc, XElement partnerek)
		{
		// Deletes partner rows carrying the listed KODSZAM codes and empties the staging table
		// before the XML partners are staged.
		_wkdc.Database.ExecuteSqlCommand("delete from [PARTNER] where [KODSZAM] in ('421','451','471','481','491','902','903') ");
		_wkdc.Database.ExecuteSqlCommand("TRUNCATE TABLE partneraud");
		string sqlkifejezes = "insert into partneraud(partnerid, nev,hatalyba,kruserid) " + "values (@partnerid,@nev,@hatalyba,@kruserid) ";

		var az = from elemek in partnerek.Elements("partner") select elemek;
		foreach (var xx in az)
			{
			// Here partnerid comes from an attribute, not a child element; absent text elements
			// are sent as DBNull, and each row gets its own DateTime.Now as hatalyba.
			_wkdc.Database.ExecuteSqlCommand(sqlkifejezes, new SqlParameter("partnerid", Convert.ToInt32(xx.Attribute("partnerid").Value)), new SqlParameter("nev", strproc.GetXElementStringValue(xx, "nev")??Convert.DBNull),
				new SqlParameter("adoszam", strproc.GetXElementStringValue(xx, "adoszam") ?? Convert.DBNull),
				new SqlParameter("bankszamlaszam", strproc.GetXElementStringValue(xx, "bankszamlaszam") ?? Convert.DBNull),
				new SqlParameter("cim", strproc.GetXElementStringValue(xx, "cim") ?? Convert.DBNull),
				new SqlParameter("csoport", strproc.GetXElementStringValue(xx, "csoport") ?? Convert.DBNull),
				new SqlParameter("kapcsolattarto", strproc.GetXElementStringValue(xx, "kapcsolattarto") ?? Convert.DBNull),
				new SqlParameter("szamlafizmod", strproc.GetXElementStringValue(xx, "szamlafizmod") ?? Convert.DBNull),
				new SqlParameter("belfoldi", strproc.GetXElementStringValue(xx, "belfoldi") ?? Convert.DBNull),
				new SqlParameter("telszam", strproc.GetXElementStringValue(xx, "telszam") ?? Convert.DBNull),
				new SqlParameter("hatalyba", DateTime.Now),
				new SqlParameter("kruserid", prgvar.Aktuseradat.kruserid.ToString())
				);
			}
		// Copies every row staged in partneraud into partner with torolt 0 and csoport 'E'. This
		// runs once, after the loop, so every partner in the XML must already be staged here or it
		// is not inserted. partner.partnerid is an identity column, so the staged ids are let in
		// on the import's one open connection for this insert alone.
		_wkdc.Database.ExecuteSqlCommand("SET IDENTITY_INSERT dbo.partner ON");
		_wkdc.Database.ExecuteSqlCommand("INSERT INTO partner(partnerid, nev,hatalyba, hkod,torolt,csoport) select partnerid, nev, hatalyba, hkod,0,'E' FROM partneraud");
		// If the INSERT above throws, this statement is skipped and the setting stays on for that
		// session.
		_wkdc.Database.ExecuteSqlCommand("SET IDENTITY_INSERT dbo.partner OFF");

		}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void NaploXmlImport_munkaszamok(kontirdataEntities _wkdc, System.Xml.Linq.XElement munkaszamok)
		{
		_wkdc.Database.ExecuteSqlCommand("TRUNCATE TABLE munkaszamaud");

		var az = from elemek in munkaszamok.Elements("munkaszam") select elemek;
		foreach (var xx in az)
			{
			string munkaszam = strproc.GetXElementStringValue(xx, "nev");
			if (munkaszam != null)
				{
				// Only elements with a nev child are matched against type-0 felbonttipkhp rows.
				// The query goes to the database, so unsaved entities added earlier in the loop
				// are not seen, and duplicate names in the XML each add one.
				var k1 = (from m in _wkdc.felbonttipkhp where (m.fbonttip == 0) && (m.fbontnev == munkaszam) select m).FirstOrDefault();
				if (k1 == null)
					{
					var x = new felbonttipkhp();
					// A nev of M12 with a megnev of Raktar gives "M12 Raktar"; a blank megnev
					// gives just "M12".
					x.fbontleiras = strproc.GetXElementStringValue(xx, "nev") + (!string.IsNullOrWhiteSpace(strproc.GetXElementStringValue(xx, "megnev")) ? " " + strproc.GetXElementStringValue(xx, "megnev") : string.Empty);
					x.fbontnev = strproc.GetXElementStringValue(xx, "nev");
					x.fbonttip = 0;
					x.felbaktiv = 1;
					// The entity is only added to the caller's context and reaches the database
					// when the caller saves.
					_wkdc.felbonttipkhp.Add(x);
					}
				}
			}

		}

}
}
