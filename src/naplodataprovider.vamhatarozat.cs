/*
 * Reads and writes decision records held in two tables, apeh_ias and apeh_iasr, each matched on
 * kulcs. Where a Tools flag exists, true selects apeh_ias and false selects apeh_iasr. The readers
 * copy the matched fields into a fresh apeh_ias, so callers get one type from either table, with
 * kulcs 0 when nothing matched. The writers update rows with the same kulcs or add a new one, then
 * save. Overloads that take a kontirdataEntities work inside the caller's context, while the
 * others open and dispose their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ServiceModel;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Runtime.CompilerServices;

namespace naplodotnet
{
   public partial class naplodataprovider
   {

       #region AvhatarozatRogzito_var


        /// <summary>
        /// Opens its own context, which is disposed on return. When several rows share the kulcs,
        /// the last one enumerated wins. When none match, the result keeps kulcs 0 and default
        /// field values, so callers can test kulcs to detect "not found".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
       public apeh_ias GetVamhatarozatrogzitobol(int kulcs, bool Tools)
       {
           using (kontirdataEntities _wkdc = new kontirdataEntities(this.ConnString))
           {
               apeh_ias adat = new apeh_ias();

               if (Tools)
               {
                   var q = from p in _wkdc.apeh_ias
                           where p.kulcs == kulcs
                           select p;

                   // kulcs is only overwritten inside the loop, so a value of 0 after the loop
                   // means no row was found.
                   adat.kulcs = 0;

                   foreach (apeh_ias item in q)
                   {
                       adat.bef_bizszam = item.bef_bizszam;
                       adat.fizetendo_ado = item.fizetendo_ado;
                       adat.fizetett_ado = item.fizetett_ado;
                       adat.hatarozat_datum = item.hatarozat_datum;
                       adat.hatarozat_szam = item.hatarozat_szam;
                       adat.kulcs = item.kulcs;
                       adat.megfiz_dat = item.megfiz_dat;
                   }

               }
               else
               {

                   // apeh_iasr rows are mapped field by field onto an apeh_ias, so both branches
                   // return the same type.
                   var q = from p in _wkdc.apeh_iasr
                           where p.kulcs == kulcs
                           select p;

                   adat.kulcs = 0;

                   foreach (apeh_iasr item in q)
                   {
                       adat.bef_bizszam = item.bef_bizszam;
                       adat.fizetendo_ado = item.fizetendo_ado;
                       adat.fizetett_ado = item.fizetett_ado;
                       adat.hatarozat_datum = item.hatarozat_datum;
                       adat.hatarozat_szam = item.hatarozat_szam;
                       adat.kulcs = item.kulcs;
                       adat.megfiz_dat = item.megfiz_dat;
                   }

               }


               return adat;

           }


       }

       /// <summary>
       /// Reads only apeh_iasr, using the caller's context; the caller owns that context's
       /// lifetime.
       /// </summary>
       [MethodImpl(MethodImplOptions.NoInlining)]
       public apeh_ias GetVamhatarozatrogzitobol(kontirdataEntities _wkdc, int kulcs)
       {

           var q = from p in _wkdc.apeh_iasr
                  where p.kulcs == kulcs
                  select p;

           apeh_ias adat = new apeh_ias();
           adat.kulcs = 0;

           foreach (apeh_iasr item in q)
           {
               adat.bef_bizszam = item.bef_bizszam;
               adat.fizetendo_ado = item.fizetendo_ado;
               adat.fizetett_ado = item.fizetett_ado;
               adat.hatarozat_datum = item.hatarozat_datum;
               adat.hatarozat_szam = item.hatarozat_szam;
               adat.kulcs = item.kulcs;
               adat.megfiz_dat = item.megfiz_dat;
           }


           return adat;
       }




        /// <summary>
        /// Upsert by adat.kulcs in the table chosen by Tools. On failure, err gets the message and
        /// false is returned; the context is disposed either way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
       public bool VamhatarozatrInsertModiRogzito(apeh_ias adat,ref string err, bool Tools)
       {

           using (kontirdataEntities _wkdc = new kontirdataEntities(this.ConnString))
           {
               try
               {
                   if (Tools)
                   {
                       var q = _wkdc.apeh_ias.Where(p => p.kulcs == adat.kulcs);

                       // Count runs one query; the foreach runs the filter again to load tracked
                       // entities, whose edits SaveChanges then writes.
                       if (q.Count() > 0)
                       {
                           foreach (apeh_ias item in q)
                           {
                               item.bef_bizszam = adat.bef_bizszam;
                               item.fizetendo_ado = adat.fizetendo_ado;
                               item.fizetett_ado = adat.fizetett_ado;
                               item.hatarozat_datum = adat.hatarozat_datum;
                               item.hatarozat_szam = adat.hatarozat_szam;
                               // kulcs is not copied because the rows were matched on it already.
                               item.megfiz_dat = adat.megfiz_dat;
                           }
                       }
                       else
                       {
                           // The caller's own object is added, not a copy.
                           _wkdc.apeh_ias.Add(adat);
                       }
                   }
                   else
                   {
                       var q = _wkdc.apeh_iasr.Where(p => p.kulcs == adat.kulcs);

                       if (q.Count() > 0)
                       {
                           foreach (apeh_iasr item in q)
                           {
                               item.bef_bizszam = adat.bef_bizszam;
                               item.fizetendo_ado = adat.fizetendo_ado;
                               item.fizetett_ado = adat.fizetett_ado;
                               item.hatarozat_datum = adat.hatarozat_datum;
                               item.hatarozat_szam = adat.hatarozat_szam;
                               item.megfiz_dat = adat.megfiz_dat;
                           }
                       }
                       else
                       {
                           // apeh_iasr needs an entity of its own type, so every field, including
                           // kulcs, is copied into a new one.
                           apeh_iasr rrr = new apeh_iasr();

                           rrr.bef_bizszam = adat.bef_bizszam;
                           rrr.fizetendo_ado = adat.fizetendo_ado;
                           rrr.fizetett_ado = adat.fizetett_ado;
                           rrr.hatarozat_datum = adat.hatarozat_datum;
                           rrr.hatarozat_szam = adat.hatarozat_szam;
                           rrr.megfiz_dat = adat.megfiz_dat;
                           rrr.kulcs = adat.kulcs;

                           _wkdc.apeh_iasr.Add(rrr);
                       }
                   }

                   _wkdc.SaveChanges();

                   return true;
               }
               catch (Exception ex)
               {
                   // The result reads "message", then a blank line, then "inner:" and the inner
                   // message; without an inner exception only the message remains.
                   err = ex.Message + (ex.InnerException == null ? "" : "\n\ninner:" + ex.InnerException.Message);
                   return false;
               }





           }
       }

       /// <summary>
       /// Same upsert as the apeh_ias branch above, but in the caller's context and with no
       /// try/catch, so exceptions reach the caller; true is returned once SaveChanges succeeds.
       /// </summary>
       [MethodImpl(MethodImplOptions.NoInlining)]
       public bool VamhatarozatrInsertModi(kontirdataEntities _wkdc, apeh_ias adat)
       {



               var q = _wkdc.apeh_ias.Where(p => p.kulcs == adat.kulcs);

                   if (q.Count() > 0)
                   {
                       foreach (apeh_ias item in q)
                       {
                           item.bef_bizszam = adat.bef_bizszam;
                           item.fizetendo_ado = adat.fizetendo_ado;
                           item.fizetett_ado = adat.fizetett_ado;
                           item.hatarozat_datum = adat.hatarozat_datum;
                           item.hatarozat_szam = adat.hatarozat_szam;
                           item.megfiz_dat = adat.megfiz_dat;
                       }
                   }
                   else
                   {
                       _wkdc.apeh_ias.Add(adat);
                   }

                   // SaveChanges commits every pending change in the caller's context, not only
                   // this record.
                   _wkdc.SaveChanges();
                   return true;

   
       }

        /// <summary>
        /// Both date bounds are inclusive, and the records come back ordered by hatarozat_datum;
        /// only apeh_ias is searched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
       public List<apeh_ias> GetAllVamhatarozatBevallashoz(kontirdataEntities _wkdc,DateTime datumtol,DateTime datumig)
       {

           var q = _wkdc.apeh_ias.Where(p => datumtol <= p.hatarozat_datum && p.hatarozat_datum <= datumig).OrderBy(p=>p.hatarozat_datum);


           return q.ToList();
       }



       #endregion





   }
}
