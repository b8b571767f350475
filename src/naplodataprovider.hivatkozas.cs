/*
 * Lists linked document rows for one partner with a raw SQL query, writes one row inside a
 * transaction it owns, and marks rows in several tables for deletion by key. The listing reads the
 * period's parameters to build the account filter, then sends the query through the shared wkdc
 * context. KonyvelEgysortKontirsavba creates and disposes of its own connection and transaction.
 * The deletion helpers only call Remove on a context the caller supplies, so their removals are
 * written only when that caller saves changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Linq.Expressions;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
      /// <summary>
      /// Returns distinct HivDisplay rows for the given partner and fsz in period iid, keeping only
      /// rows whose PARTNER.ID_szamla matches the account pattern built from that period's
      /// parameters.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]

      public List<HivDisplay> GetAllHivbizonylat(int partnerid, string fsz, int iid)
      {
          // If no period has the identifier iid, a freshly constructed object is used instead of
          // null, so reading aktidoszak.hpparam below cannot fail on aktidoszak itself.
          idoszakwidthparams aktidoszak = prgvar.idoszakok.Find(x => x.idoszak_azonosito == iid) ?? new idoszakwidthparams() ;

          // Joins the "FFI" and "FH" parameter values with a comma. A missing parameter
          // contributes an empty string rather than failing.
          String ffi = strproc.FindStringParam(aktidoszak.hpparam, "FFI", string.Empty) + "," +strproc.FindStringParam(aktidoszak.hpparam, "FH", string.Empty);
          // The result is placed as text inside the LIKE clause at the end of the query.
          String FFilike = Fokonyviszamok2like(ffi, "PARTNER.ID_szamla");


          // The statement is assembled line by line with a newline after each clause. Only
          // @partnerid and @fsz are bound as SQL parameters.
          string mysql = string.Empty;
          mysql = mysql + "SELECT DISTINCT" + Environment.NewLine;
          mysql = mysql + "        CONVERT(VARCHAR, partnertorzs.id)     AS partnerazonosito," + Environment.NewLine;
          mysql = mysql + "        partnertorzs.nev                      AS partnernev," + Environment.NewLine;
          mysql = mysql + "        partnertorzs.irsz                     AS partnerirsz," + Environment.NewLine;
          mysql = mysql + "        izip.bizonylatkod                     AS ikodszam," + Environment.NewLine;
          mysql = mysql + "        CONVERT(VARCHAR, izip.bizonylatkod)   AS izipkodszam," + Environment.NewLine;
          mysql = mysql + "        IZIP.sorazonosito                     AS izipprazon," + Environment.NewLine;
          mysql = mysql + "        IZIP.irsz_kodszam                     AS izipkodszam2," + Environment.NewLine;
          mysql = mysql + "        IZ.sorazonosito                       AS sorazon," + Environment.NewLine;
          mysql = mysql + "       CONVERT(VARCHAR, iz.bizonylatkod)      AS izkodszam," + Environment.NewLine;
          mysql = mysql + "        iz.irsz_kodszam                       AS izkodszam2," + Environment.NewLine;
          mysql = mysql + "        iz.eszlelesisorszam                   AS eszlelesisorszam2," + Environment.NewLine;
          mysql = mysql + "        PARTNER.id_szamla                     AS partnerid," + Environment.NewLine;
          mysql = mysql + "        PARTNER.KODSZAM                       AS partner_kodszam," + Environment.NewLine;
          mysql = mysql + "        partnerterulet.kod                       masodlagos_kodszam," + Environment.NewLine;
          mysql = mysql + "        convert(varchar, partnerterulet.kod)    masodlagos_kodszam_c," + Environment.NewLine;
          mysql = mysql + "        eszl.eszlelesisorszam+eszl.irszam     masodlagos_kodszam_e," + Environment.NewLine;
          mysql = mysql + "        eszl.sorazonosito                     masodlagos_sorazon," + Environment.NewLine;
          mysql = mysql + "        regisztracios_hat.nev                 as masodlagos_orgneve," + Environment.NewLine;
          mysql = mysql + "     iz.gravityllat                        as a_gravityllat," + Environment.NewLine;
          mysql = mysql + "            iz.relativehumidity                 as a_relativehumidity," + Environment.NewLine;
          mysql = mysql + "            iz.gravitysuly                      as a_gravitysuly," + Environment.NewLine;
          mysql = mysql + "            izt.pidi                            as izt_pidi," + Environment.NewLine;
          mysql = mysql + "            izt.kalcsynem                       as izt_kalcsynem," + Environment.NewLine;
          mysql = mysql + "            izt.m0mminem                        as izt_m0mminem," + Environment.NewLine;
          mysql = mysql + "            izt.HEAK                            as izt_HEAK," + Environment.NewLine;
          mysql = mysql + "            izt.KAPA                            as izt_KAPA," + Environment.NewLine;
          mysql = mysql + "            izt.KP2O                            as izt_KP2O," + Environment.NewLine;
          mysql = mysql + "            izt.mg                              as izt_mg," + Environment.NewLine;
          // If ID_szamla contains a comma, this takes the text before the first comma, so "311,2"
          // gives "311". Otherwise a value starting with '-' becomes '-' plus at most 100
          // characters from position 2, so "-45" stays "-45". Any other value is returned
          // unchanged.
          mysql = mysql + "            polaraxis_split_helper = CASE WHEN PATINDEX('%,%', PARTNER.ID_szamla) >0 THEN " + Environment.NewLine;
          mysql = mysql + "            SUBSTRING(PARTNER.ID_szamla,1,PATINDEX('%,%', PARTNER.ID_szamla) - 1) ELSE " + Environment.NewLine;
          mysql = mysql + "            CASE WHEN LEFT(PARTNER.ID_szamla, 1) = '-' THEN" + Environment.NewLine;
          mysql = mysql + "            '-' + SUBSTRING(PARTNER.ID_szamla,2,100) else PARTNER.ID_szamla end end," + Environment.NewLine;
          mysql = mysql + "            PARTNER.ID_szamla                   as ff_PARTNER_ID," + Environment.NewLine;
          mysql = mysql + "            kontirsavr.sorazonosito             as ksz," + Environment.NewLine;
          mysql = mysql + "            kontirsavr.fokonyv_szamla           AS fokonyv_szamla," + Environment.NewLine;
          mysql = mysql + "            kontirsavr.alszamla                 AS alszamla," + Environment.NewLine;
          mysql = mysql + "            kontirsavr.kazon_szamla             AS kazon_szamla," + Environment.NewLine;
          mysql = mysql + "            kontirsavr.vezerlés                 AS vezerlés," + Environment.NewLine;
          mysql = mysql + "            kontirsavr.iid                      AS iid," + Environment.NewLine;
          // DATALENGTH gives the byte size of iz.be. ISNULL turns NULL, including rows where the
          // left join found no iz, into 0.
          mysql = mysql + "        ISNULL(DATALENGTH(iz.be) ,0)          as be" + Environment.NewLine;
          // The cross joins produce every combination of rows. The WHERE conditions on
          // partnertorzs.id, re.izsor and kontirsavr.mozgassorazonosito then narrow them to
          // matching rows, and DISTINCT removes the duplicates that remain.
          mysql = mysql + "        FROM kontirsavr CROSS JOIN re CROSS JOIN partnertorzs CROSS JOIN $izt " + Environment.NewLine;
          mysql = mysql + "        LEFT JOIN iz iz ON iz.sorazonosito = $izt.izsor" + Environment.NewLine;
          mysql = mysql + "        LEFT JOIN ip izip ON izip.sorazonosito = iz.izipsor" + Environment.NewLine;
          mysql = mysql + "        LEFT JOIN partnerterulet partnerterulet ON partnerterulet.id = partnertorzs.partnerterulet" + Environment.NewLine;
          mysql = mysql + "        LEFT JOIN eszl eszl ON eszl.eszlelesisorszam =iz.eszlelesisorszam2" + Environment.NewLine;
          mysql = mysql + "       LEFT JOIN regisztracios_hat ON   regisztracios_hat.id = eszl.regisztraciosh" + Environment.NewLine;
          mysql = mysql + "        WHERE" + Environment.NewLine;
          mysql = mysql + "        izip.fsz=@fsz" + Environment.NewLine;
          mysql = mysql + "        and izip.partnersor=@partnerid" + Environment.NewLine;
          // COALESCE treats a NULL eszlelesisorszam as 0. This drops rows with no joined iz row as
          // well as rows whose value is zero.
          mysql = mysql + "        and COALESCE(iz.eszlelesisorszam,0)<>0" + Environment.NewLine;
          mysql = mysql + "        and partnertorzs.id=izip.partnersor" + Environment.NewLine;
          mysql = mysql + "        and re.izsor=$izt.izsor" + Environment.NewLine;
          mysql = mysql + "        and kontirsavr.mozgassorazonosito=$izt.kulcs" + Environment.NewLine;
          mysql = mysql + "        and PARTNER.ID_szamla like '"+FFilike+"'";
          mysql = mysql + System.Environment.NewLine;
          // SqlQuery maps result columns to HivDisplay properties by name and runs lazily. ToList
          // executes the query once and returns an empty list when no row matches.
          var res = wkdc.Database.SqlQuery<HivDisplay>(mysql, new SqlParameter("@partnerid", partnerid),  new SqlParameter("@fsz", fsz));
          return res.ToList();

      }


        /// <summary>
        /// Writes one row in its own context and transaction. koKontIns calls KontirsavrUjmodi with
        /// 0. koKontModi passes 1 to KontirsavrUjmodi, or to KontirsavUjmodi when tools is true.
        /// Any other state does no work, so res stays true and an empty transaction is committed.
        /// Returns false and fills err on failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
      public bool KonyvelEgysortKontirsavba(kontirstate state, kontirsavdisplay kadat, ref string err, bool tools)
      {
          Boolean res = true;
          var _wkdc = new kontirdataEntities(ConnString);
          System.Data.Entity.DbContextTransaction transaction = null;
          try
          {
              // The connection is opened explicitly so that the transaction and SaveChanges use
              // the same connection. The finally block closes it again.
              _wkdc.Database.Connection.Open();
              transaction = _wkdc.Database.BeginTransaction();

              if (state == kontirstate.koKontIns)
              {
                  // The &= keeps res false once any step reports failure. This decides below
                  // between committing and rolling back.
                  res &= KontirsavrUjmodi(_wkdc, kadat, 0);
              }
              if (state == kontirstate.koKontModi)
              {
                  if (! tools)
                      res &= KontirsavrUjmodi(_wkdc, kadat, 1);
                  else
                      res &= KontirsavUjmodi(_wkdc, kadat, 1);

              }


              // SaveChanges runs before Commit, so the changes tracked by the helper are written
              // inside the transaction. When res is false, nothing is saved and err is left as it
              // was.
              if (res)
              {
                  _wkdc.SaveChanges();
                  transaction.Commit(); 
                  
              }
              else
              {
                  transaction.Rollback(); 
                  
              }

         }
          catch (Exception e) 
          {   if (transaction != null ) transaction.Rollback(); 
              // With message "A" and inner message "B", err becomes "A\r\nB". Without an inner
              // exception, appending null leaves just "A".
              err = e.Message + ((e.InnerException != null) ? "\r\n" + e.InnerException.Message : null); 
              res = false; 
          }
          finally
          {
              // The connection is closed only if it is still open, which covers failures both
              // before and after Open succeeded.
              if (_wkdc.Database.Connection.State == ConnectionState.Open) _wkdc.Database.Connection.Close();
          }
          return res;

      }



      /// <summary>
      /// Marks for removal every kontirsavr row whose sorazonosito equals kulcs. Nothing reaches
      /// the database until the owner of _wkdc calls SaveChanges.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void KontirsavrTorolHivatkozott(kontirdataEntities _wkdc, int kulcs)
      {
          var kontirsavrQ = _wkdc.kontirsavr.Where(p => p.sorazonosito == kulcs);
          // Enumerating the query is what runs it against the database. No matching row means no
          // removal.
          foreach (var ks in kontirsavrQ)
          {
            _wkdc.kontirsavr.Remove(ks);

          }



      }
      /// <summary>
      /// Works in the opposite direction to KontirsavrTorolHivatkozott: it marks every kontirsavr
      /// row whose kulcs equals the given sorazonosito.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void KontirsavrTorolHivatkozo(kontirdataEntities _wkdc, int sorazonosito)
      {
          var kontirsavrQ = _wkdc.kontirsavr.Where(p => p.kulcs == sorazonosito);
          foreach (var ks in kontirsavrQ)
          {
            _wkdc.kontirsavr.Remove(ks);

          }
      }


      /// <summary>
      /// Marks every felbontasr row with the given kulcs for removal. The change is written only
      /// when the caller saves.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void KontirsavrTorolFelbontas(kontirdataEntities _wkdc, int kulcs)
      {
          var kontirsavrQ = _wkdc.felbontasr.Where(p => p.kulcs== kulcs);
          foreach (var ks in kontirsavrQ)
          {
            _wkdc.felbontasr.Remove(ks);

          }
      }
      /// <summary>
      /// Same matching on kulcs as KontirsavrTorolFelbontas, but applied to the felbontas_kont set.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void KontirsavTorolFelbontas(kontirdataEntities _wkdc, int kulcs)
      {
          var kontirsavrQ = _wkdc.felbontas_kont.Where(p => p.kulcs == kulcs);
          foreach (var ks in kontirsavrQ)
          {
            _wkdc.felbontas_kont.Remove(ks);

          }
      }

      /// <summary>
      /// Marks every apeh_iasr row with the given kulcs for removal in the caller's context.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void KontirsavrTorolVamhatarozat(kontirdataEntities _wkdc, int kulcs)
      {
          var kontirsavrQ = _wkdc.apeh_iasr.Where(p => p.kulcs== kulcs);
          foreach (var ks in kontirsavrQ)
          {
              _wkdc.apeh_iasr.Remove(ks);

          }
      }




      /// <summary>
      /// Same as KontirsavrTorolVamhatarozat, applied to the apeh_ias set. When no row has that
      /// kulcs, nothing is removed.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void KontirsavTorolVamhatarozat(kontirdataEntities _wkdc, int kulcs)
      {
          var kontirsavrQ = _wkdc.apeh_ias.Where(p => p.kulcs == kulcs);
          foreach (var ks in kontirsavrQ)
          {
              _wkdc.apeh_ias.Remove(ks);

          }
      }


    }


}
