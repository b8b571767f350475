/*
 * Manages idoszak rows and the XML files tied to them. GetAllIdoszakWidthParams and
 * Idoszaktorolheto work through the shared wkdc context. GetAllIdoszakWidthParams refills
 * prgvar.idoszakok from the database. IdoszakMuv creates, renames or deletes an idoszak inside a
 * single transaction on a context of its own, and hands that context to IdoszakParamFeldolgoz or
 * DeleteIdoszakAdatok so their raw SQL joins the same transaction. It calls UtolsoIdoszak before
 * adding anything, so the previous period's id is known when records are copied from it.
 * KixConvert stands apart: it rewrites a .kix or .swx XML file into a ".feldolgozott" copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Transactions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Linq;

using System.Windows;
using System.Windows.Resources;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Printing;
using System.Windows.Documents.Serialization;
using System.Windows.Input.StylusPlugIns;

using System.IO;

using System.Collections;

using System.Data.Entity.Validation;

using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Core.Objects;
using System.Linq.Expressions;
using System.Data.Common;


using System.ServiceModel;

using System.Runtime.Versioning;

using Ionic.Zip;


namespace naplodotnet {
  //A teljes adatot betöltő rutin
  public partial class naplodataprovider {

    /// <summary>
    /// Reads every idoszak row, newest idoszak_kezdete first, and turns each into an
    /// idoszakwidthparams entry in the shared prgvar.idoszakok list, so the list's order follows
    /// start dates rather than ids.
    /// </summary>
    public void GetAllIdoszakWidthParams() {
      var query =
                    from t in wkdc.idoszak
                    orderby t.idoszak_kezdete descending
                    select t;
      // The shared list is replaced rather than appended to, so calling this twice does not
      // duplicate entries.
      prgvar.idoszakok.Clear();
      foreach (var sor in query) {
        idoszakwidthparams w = new idoszakwidthparams();
        // A null hasznalt is stored as 0, so consumers of the list never see a missing value
        // there.
        w.hasznalt = sor.hasznalt == null ? (short)0 : (short)sor.hasznalt;
        w.hpparam = sor.hpparam;
        w.idoszak_azonosito = sor.idoszak_azonosito;
        // Convert.ToDateTime turns a null start into DateTime.MinValue instead of throwing.
        w.idoszak_kezdete = Convert.ToDateTime(sor.idoszak_kezdete);
        w.idoszak_nev = sor.idoszak_nev;
        w.idoszak_vege = sor.idoszak_vege;
        prgvar.idoszakok.Add(w);
      }
    }


    /// <summary>
    /// Returns the idoszak with the highest idoszak_azonosito, which is not necessarily the one
    /// with the latest start date. On an empty table it returns a fresh, unsaved idoszak whose only
    /// preset field is its end date.
    /// </summary>
    public idoszak UtolsoIdoszak() {
      idoszak res = new idoszak();
      // Fallback end date: December 31 of the year before the current one. It is kept only when
      // the query below returns no row.
      res.idoszak_vege = new DateTime(DateTime.Today.Year - 1, 12, 31);
      var query =
                  from t in wkdc.idoszak
                  orderby t.idoszak_azonosito descending
                  select t;
      // Take(1) limits the database query to the first row of the descending order, so the loop
      // body runs at most once.
      foreach (var sor in query.Take(1)) {
        res = sor;
      }
      return res;
    }

    /// <summary>
    /// Rewrites the file in three steps: a text-level clean-up of the whole XML, a save as
    /// windows-1250 to filename plus ".feldolgozott", and, for .kix or .swx inputs, a structural
    /// pass over that saved copy. The input file itself is never modified.
    /// </summary>
    public void KixConvert(String filename) {
      String outputfile = filename + ".feldolgozott";
      XmlDocument xmldoc = new XmlDocument();
      // With no resolver set, no external DTD or entity is fetched while the file loads.
      xmldoc.XmlResolver = null;
      xmldoc.Load(filename);
      // The clean-up works on the serialized markup as a string and then reparses it at the next
      // Load, so any replacement that leaves malformed XML makes that Load throw.
      String s = xmldoc.InnerXml;
      s = strproc.LowerCaseTags(s);
      s = s.Replace("<xhtml:", "<");
      s = s.Replace("kifejezes_kiertekelo_parameter;", "kifejezes_kiertekelo_parameter");
      // Collapses a doubly escaped ampersand, so text that was written as "&amp;amp;" is read back
      // as a single "&".
      s = s.Replace("&amp;amp;", "&amp;");
      s = s.Replace("rules=\"none\" frame=\"border\" ", "rules=\"none\" ");
      xmldoc.Load(new StringReader(s));
      // FileMode.Create overwrites an existing output file, and FileShare.None keeps other openers
      // out until the stream is closed.
      System.IO.Stream textout = System.IO.File.Open(outputfile, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
      XmlWriterSettings xmlsettings = new XmlWriterSettings();
      // The writer encodes with code page windows-1250, and the XML declaration it emits names
      // that encoding.
      xmlsettings.Encoding = System.Text.Encoding.GetEncoding("windows-1250");
      XmlWriter writer = XmlWriter.Create(textout, xmlsettings);
      xmldoc.Save(writer);
      textout.Close();
      // The extension test is case-sensitive and checks the input name, while the work that
      // follows reads and rewrites the output file.
      if (System.IO.Path.GetExtension(filename) == ".kix") {
        XElement t = XElement.Load(outputfile);
        if (t != null) {
          // XElement.Add throws if the root already carries a nucleus_file_name attribute, so a
          // file that went through this pass before fails here.
          XAttribute attr = new XAttribute("nucleus_file_name", "_blank");
          t.Add(attr);
        }
        IEnumerable<XElement> lapok =
            from el in t.Elements("PAGE")
            select el;
        if (lapok != null) {
          IEnumerable<XElement> kontirfbparam =
          from el in lapok.Elements("kontirfbparam")
          select el;
          foreach (XElement item in kontirfbparam) {
            // Only FB_PARAMS elements whose text is longer than 9 characters are converted;
            // shorter values stay as plain text.
            IEnumerable<XElement> fbparams = from f in item.Elements("FB_PARAMS") where f.Value.Length > 9 select f;
            foreach (XElement fb in fbparams) {
              String fbparam = fb.Value;
              fbparam = strproc.Kontirfbparam2xmlparam(fbparam);
              // The text is cleared before the parsed element is added, so FB_PARAMS ends up
              // holding just the structured form. XElement.Parse throws if Kontirfbparam2xmlparam
              // returns malformed XML.
              fb.Value = string.Empty;
              XElement x = XElement.Parse(fbparam);
              fb.Add(x);
            }
          }
        }
        // Saving over the output file replaces the version written by the clean-up step.
        t.Save(outputfile);
      }
      //A nucleus_file_name attributumok feldolgozása swx esetén.
      if (System.IO.Path.GetExtension(filename) == ".swx") {
        XElement t = XElement.Load(outputfile);
        if (t != null) {
          XAttribute attr = new XAttribute("nucleus_file_name", "_blank");
          t.Add(attr);
        }
        IEnumerable<XElement> lista =
        from el in t.Elements("KIVINAS")
        select el;
        if (lista != null) {
          foreach (XElement item in lista) {
            // The fb_paramstextvalue attribute goes through the same conversion as .kix FB_PARAMS
            // text, but it has no length filter and its result is inserted as the item's first
            // child.
            XAttribute fb_params = item.Attribute("fb_paramstextvalue");
            if (fb_params != null) {
              String fbparam = fb_params.Value;
              XElement e = XElement.Parse(strproc.Kontirfbparam2xmlparam(fbparam));
              item.AddFirst(e);
            }
            XAttribute ns_file = item.Attribute("ns_file_name");
            if (ns_file != null) {
              String str2 = ns_file.Value;
              // The name is spliced into markup text, so a value containing "<" or "&" makes Parse
              // throw and aborts the rest of the conversion.
              XElement e2 = XElement.Parse("<nucleus_file_name>" + str2.UppercaseFirst() + "</nucleus_file_name>");
              // Because this AddFirst runs after the parameters one, nucleus_file_name ends up
              // ahead of the converted parameter element.
              item.AddFirst(e2);
            }
            // Every attribute on the item is dropped, including ones the code above never read.
            item.RemoveAttributes();
          }
        }
        t.Save(outputfile);
      }
    }

    //IdoszakMuv segédrutinja, a sablon felépítése alapján, létrehozza a megfelelő, időszakhoz tartozó tábla rekordot
    public void IdoszakParamFeldolgoz(kontirdataEntities _wkdc, sablon sb, Int16 id, Int16 eid) {
      // A template named StandardTemplate.xml is not read at all. Instead, three tables are copied
      // from the previous period eid. Any other template file drives raw inserts, or an update of
      // the idoszak row itself, followed by an empty fokonyvi_konyvek row.
      if (sb.filenev != "StandardTemplate.xml") {
        XElement kontir = XElement.Load(sb.filenev);
        if (kontir != null) {
          IEnumerable<XElement> sablonsors =
                    from el in kontir.Elements("SABLONSOR")
                    select el;
          String tablenev = string.Empty;
          String sqlparancs = string.Empty;
          foreach (XElement item in sablonsors) {
            ////Ha a tábla létezik akkor fölveszi az adatot
            tablenev = item.Attribute("tablenev").Value;
            // The table name is concatenated into the SQL text unquoted; the TableExist check
            // means rows are only written for tables it reports as present.
            if (TableExist(_wkdc, tablenev)) {
              // The idoszak row was already saved by IdoszakMuv, so the template updates it, while
              // every other table gets new rows.
              if (tablenev == "idoszak") {
                sqlparancs = "update " + tablenev + " set ";
              }
              else {
                sqlparancs = "insert into " + tablenev + "(";
              }
              IEnumerable<XElement> mezoparams =
                        from el in item.Elements("TABLAMEZO")
                        select el;
              foreach (XElement tablamezo in mezoparams) {
                String fieldname = string.Empty;
                String fieldvalues = string.Empty;
                String fieldcommand = string.Empty;
                // Each TABLAMEZO builds and runs its own command, so parameter names restart at
                // @p0 for each one.
                List<object> parameters = new List<object>();
                IEnumerable<XElement> fields =
                  from el in tablamezo.Elements("FIELD")
                  select el;
                foreach (XElement field in fields) {
                  String tipus = field.Attribute("tipus").Value;
                  String value = field.Value;
                  // The two replacements run in this order, so the second one operates on the
                  // output of the first.
                  value = StringExtensions.MindStringCsere(value, "#", "'");
                  value = StringExtensions.MindStringCsere(value, "'", "&");
                  fieldname = fieldname + SablonMezoNev(tipus) + ",";
                  if (tipus == "hpparam" || tipus == "xmlparam") {
                    // For hpparam and xmlparam the value is the XML text of the field's first
                    // child node rather than its text content. A field with no child node throws
                    // here.
                    fieldvalues = fieldvalues + SablonParameter(parameters, field.FirstNode.ToString()) + ",";
                  }
                  else {
                    if (tipus == "idoszak_azonosito") {
                      // The period id is written as a literal, not a parameter, so whatever the
                      // template holds for this field is ignored.
                      fieldvalues = fieldvalues + id.ToString() + ",";
                    }
                    else {
                      // An empty or missing value becomes the SQL literal NULL, and no parameter
                      // is consumed for it.
                      fieldvalues = fieldvalues + (!string.IsNullOrEmpty(value) ? SablonParameter(parameters, value) : "NULL") + ",";
                    }
                  }
                }
                // This trims the trailing comma. A TABLAMEZO with no FIELD leaves both strings
                // empty, and Substring(0, -1) then throws.
                fieldname = fieldname.Substring(0, fieldname.Length - 1);
                fieldvalues = fieldvalues.Substring(0, fieldvalues.Length - 1);
                if (tablenev != "idoszak") {
                  // For example, fields of type x and idoszak_azonosito with id 5 give "insert
                  // into t([x],[idoszak_azonosito]) values(@p0,5)".
                  fieldcommand = fieldname + ") values(" + fieldvalues + ")";
                }
                else {
                  // With a single field x and id 5 this gives "update idoszak set [x] = @p0 where
                  // idoszak_azonosito = 5".
                  fieldcommand = fieldname + " = " + fieldvalues + " where idoszak_azonosito = " + id.ToString();
                }
                // The command runs on the passed context, so inside IdoszakMuv it belongs to that
                // method's open transaction.
                _wkdc.Database.ExecuteSqlCommand(sqlparancs + fieldcommand, parameters.ToArray());
              }
            }
          }
        }
        // Once all template rows are written, a fokonyvi_konyvek row holding only the new id is
        // added.
        _wkdc.Database.ExecuteSqlCommand("insert into fokonyvi_konyvek (idoszak_azonosito) values(" + id.ToString() + ")");
      }
      else {
        // Copies the previous period's fokonyvi_konyvek row to the new id column by column. If eid
        // has no row in a table, nothing is copied for that table and no error is raised.
        _wkdc.Database.ExecuteSqlCommand("insert into fokonyvi_konyvek (idoszak_azonosito,korrekcio,tk_vagy_atv,kt_adat_export_kell,gyujtoberlet,parameterezveleptek,naplok_szama,lapok_szama,kimutatasok_szamautomatikus,segedkonyvek_folytonossag_ell,fokonyvi_konyvek_lezarva,ev_elso_napja,ev_zarasi_idopontja,pont_tizedes_jele,mertekegység,tizedes_jegyek_szama,ev_20xy,holap_fokonyvi_szamok_formatuma,tulnyomt_kont_kor_bizonylatszam_kotelezo,tulnyomt_kont_kor_szamlazonosito_kotelezo,tulnyomt_tetel_diktaalasi_mod,tulnyomtatott_sablon_filenev,kifolyo_utalvany_sablon_filenev,postak_nem_forintum_sablon_filenev,bejovo_penzforg_kozi_ut_azonositok,kimeno_penzforg_kozi_ut_azonositok,statisztikai_utalvanyok_azonositok,devizautalvanyok_azonositok,fokonyvi_kimutatasok,fokonyvi_naplok,hpparam) select " + id.ToString() + ",korrekcio,tk_vagy_atv,kt_adat_export_kell,gyujtoberlet,parameterezveleptek,naplok_szama,lapok_szama,kimutatasok_szamautomatikus,segedkonyvek_folytonossag_ell,fokonyvi_konyvek_lezarva,ev_elso_napja,ev_zarasi_idopontja,pont_tizedes_jele,mertekegység,tizedes_jegyek_szama,ev_20xy,holap_fokonyvi_szamok_formatuma,tulnyomt_kont_kor_bizonylatszam_kotelezo,tulnyomt_kont_kor_szamlazonosito_kotelezo,tulnyomt_tetel_diktaalasi_mod,tulnyomtatott_sablon_filenev,kifolyo_utalvany_sablon_filenev,postak_nem_forintum_sablon_filenev,bejovo_penzforg_kozi_ut_azonositok,kimeno_penzforg_kozi_ut_azonositok,statisztikai_utalvanyok_azonositok,devizautalvanyok_azonositok,fokonyvi_kimutatasok,fokonyvi_naplok,hpparam from fokonyvi_konyvek where idoszak_azonosito = " + eid.ToString());
        _wkdc.Database.ExecuteSqlCommand("insert into penzkp_mappak (idoszak_azonosito,mukodesi_mod,penztarak_szama,aktualis_penztar,osszesitett_penztar,statuszok,penzkp_azonosito_hossza,osszegek_formatuma,ell_ut_azonosito,penztar_folyo_azonosito,penztar_nemfolyo_azonosito,folyo_kivet_ossz,nemfolyo_kivet_ossz,folyo_bef_ossz,nemfolyo_bef_ossz,hpparam) select " + id.ToString() + ",mukodesi_mod,penztarak_szama,aktualis_penztar,osszesitett_penztar,statuszok,penzkp_azonosito_hossza,osszegek_formatuma,ell_ut_azonosito,penztar_folyo_azonosito,penztar_nemfolyo_azonosito,folyo_kivet_ossz,nemfolyo_kivet_ossz,folyo_bef_ossz,nemfolyo_bef_ossz,hpparam from penzkp_mappak where idoszak_azonosito = " + eid.ToString());
        _wkdc.Database.ExecuteSqlCommand("insert into penzugy_eszk_mappak (idoszak_azonosito,napi_foralt,eszkozkategoriak_szama,peridejelzes,hpparam) select " + id.ToString() + ",napi_foralt,eszkozkategoriak_szama,peridejelzes,hpparam from penzugy_eszk_mappak where idoszak_azonosito = " + eid.ToString());
      }
    }

    private static String SablonParameter(List<object> parameters, String value) {
      String name = "@p" + parameters.Count.ToString();
      parameters.Add(new SqlParameter(name, (object)value));
      return name;
    }

    /// <summary>
    /// Bracket-quotes a column name and doubles any closing bracket inside it, so "a]b" becomes
    /// "[a]]b]".
    /// </summary>
    private static String SablonMezoNev(String name) {
      return "[" + name.Replace("]", "]]") + "]";
    }

    //Idoszak törlésekor törli az időszakhoz tartozó rekordokat a többi táblában
    public void DeleteIdoszakAdatok(kontirdataEntities _wkdc, Int16 id) {
      // Only schemas that hold an idoszak table are taken, and those whose name contains Kitoroltek
      // are skipped. Schema names are concatenated into the delete unquoted.
      String commandtext = "select name from sys.schemas where charindex('Kitoroltek',name)=0 and schema_id in (select schema_id from sys.tables where name = 'idoszak')";
      // The query is run lazily by the foreach, one schema name per row.
      var results = _wkdc.Database.SqlQuery<String>(commandtext);
      foreach (var item in results) {
        // The deletes touch only tables named idoszak, one per selected schema, for example
        // "delete from s.idoszak where idoszak_azonosito = 7".
        String executecommandtext = "delete from " + item + ".idoszak where idoszak_azonosito = " + id.ToString();
        _wkdc.Database.ExecuteSqlCommand(executecommandtext);
      }
    }

    /// <summary>
    /// Collects the object_id of every listed table name that exists in sys.tables and sums them.
    /// The result is true only when that sum is zero, which happens when none of the listed tables
    /// exists, since the union then returns no rows.
    /// </summary>
    public Boolean Idoszaktorolheto(Int16 id) {
      String sqlcommand = "select object_id from sys.tables where name = 'specimen_web'";
      sqlcommand += " Union select object_id from sys.tables where name = 'wki_logok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'beszamitasi_sorok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'penzkp_eszk_mappak'";
      sqlcommand += " Union select object_id from sys.tables where name = 'osszevont_soridosz_penztar_atv_penztar_sorai'";
      sqlcommand += " Union select object_id from sys.tables where name = 'penztar_atv_penztar_sorai'";
      sqlcommand += " Union select object_id from sys.tables where name ='vezetoikolcsonzes_sorok'";
      sqlcommand += " Union select object_id from sys.tables where name ='vezetoikolcson_sorok_ser'";
      sqlcommand += " Union select object_id from sys.tables where name ='penzkp_eredetik'";
      sqlcommand += " Union select object_id from sys.tables where name = 'penzugy_eszk_tetelek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'nyitott_ugyfelek_tomb'";
      sqlcommand += " Union select object_id from sys.tables where name ='eves_mulasztasi_kamat_kart_ker_hatarozatok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'kint_maradekok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'cimtorzs_eredetik'";
      sqlcommand += " Union select object_id from sys.tables where name = 'cimtorzs'";
      sqlcommand += " Union select object_id from sys.tables where name = 'penzugyileg_zart_cimtorzs_sorok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'ugyfel_jovahagyas_adatok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'ugyfelszhazmieves'";
      sqlcommand += " Union select object_id from sys.tables where name = 'mulasztkamatelszam'";
      sqlcommand += " Union select object_id from sys.tables where name = 'mulasztkamatdat'";
      sqlcommand += " Union select object_id from sys.tables where name = 'mulasztkamattetel'";
      sqlcommand += " Union select object_id from sys.tables where name =  'alszamla_nyilvantartasok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'alszamlak_laptetelek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'celeloirasok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'megnyitott_aruhitel_szamlak'";
      sqlcommand += " Union select object_id from sys.tables where name = 'osszevont_pptsk'";
      sqlcommand += " Union select object_id from sys.tables where name = 'aruhitel_szamlak_mennyisegi_osszesitoi'";
      sqlcommand += " Union select object_id from sys.tables where name ='ivek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'ivszamtart'";
      sqlcommand += " Union select object_id from sys.tables where name = 'ivszamtartelojegyzek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'oldaltarto_tetelek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'oldaltarto_lapok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'fokonyvi_kivonat_tombok'";
      sqlcommand += " Union select object_id from sys.tables where name ='fokonyvi_kivonat_periodus_osszegek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'mostev_lezart_segedkonyv_egyenlegek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'lezart_segedkonyv_egyenlegek'";
      sqlcommand += " Union select object_id from sys.tables where name ='lezart_segkonyv_egyenlegek_alrendeltekkel'";
      sqlcommand += " Union select object_id from sys.tables where name = 'szla_utalv_kapcs'";
      sqlcommand += " Union select object_id from sys.tables where name = 'utalv_ldij_felszamitasa'";
      sqlcommand += " Union select object_id from sys.tables where name = 'rogz_ebev'";
      sqlcommand += " Union select object_id from sys.tables where name = 'szlatb_mell_tetelek'";
      sqlcommand += " Union select object_id from sys.tables where name ='szlatbmell'";
      sqlcommand += " Union select object_id from sys.tables where name = 'erted_jutalek_rsz_mas_szlahoz'";
      sqlcommand += " Union select object_id from sys.tables where name = 'erted_jutalek_rsz'";
      sqlcommand += " Union select object_id from sys.tables where name = 'egyjutalekszla'";
      sqlcommand += " Union select object_id from sys.tables where name = 'vegleges_projekt_beol_sorok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'szla_projektszam_tetelek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'projekt_beol_tetelsorok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'kif_kp_felm'";
      sqlcommand += " Union select object_id from sys.tables where name = 'kif_kp_minosegei'";
      sqlcommand += " Union select object_id from sys.tables where name = 'beszed_intezetek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'interbankbeszedekneveseladok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'interbank_beszedek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'interbankbeszedek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'lebonyolitok_utalvany_szamhoz_2002'";
      sqlcommand += " Union select object_id from sys.tables where name ='atutalasminosegei'";
      sqlcommand += " Union select object_id from sys.tables where name = 'atvezfaek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'megbizaskapcsolata'";
      sqlcommand += " Union select object_id from sys.tables where name = 'atvezie'";
      sqlcommand += " Union select object_id from sys.tables where name = 'utalvanyexport'";
      sqlcommand += " Union select object_id from sys.tables where name = 'utalvanyexportminosegei'";
      sqlcommand += " Union select object_id from sys.tables where name =  'utalvanyexport_nk'";
      sqlcommand += " Union select object_id from sys.tables where name =  'statutalv'";
      sqlcommand += " Union select object_id from sys.tables where name =  'statutalvminositesek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'eldijbev_megfizetesek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'utalv_ldij_minded'";
      sqlcommand += " Union select object_id from sys.tables where name =  'postacsekkek_nk'";
      sqlcommand += " Union select object_id from sys.tables where name =  'kieg_minosites_postacsekk_szamhoz'";
      sqlcommand += " Union select object_id from sys.tables where name =  'postacsekkek'";
      sqlcommand += " Union select object_id from sys.tables where name =  'utalvanyok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'utalvanyok_eredetik'";
      sqlcommand += " Union select object_id from sys.tables where name = 'utalvanyok_mas_hh_ban_szurt_szamok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'vhelyvszsz'";
      sqlcommand += " Union select object_id from sys.tables where name = 'hitelezoknevetvltneve'";
      sqlcommand += " Union select object_id from sys.tables where name = 'nyitott_szallitok_tomb'";
      sqlcommand += " Union select object_id from sys.tables where name = 'hitelbizonylatok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'fok_kiv_tetelek_ev_szezons'";
      sqlcommand += " Union select object_id from sys.tables where name =  'uj_fok_2010_megnyitasi_tetelei'";
      sqlcommand += " Union select object_id from sys.tables where name = 'egyedi_alrendeltek'";
      sqlcommand += " Union select object_id from sys.tables where name =  'fok_kiv_tetelek_ev_szezons_alrendeltekkel'";
      sqlcommand += " Union select object_id from sys.tables where name = 'penkp_mappak_nk'";
      sqlcommand += " Union select object_id from sys.tables where name = 'penkp_eredetik_nk'";
      sqlcommand += " Union select object_id from sys.tables where name = 'penkp_eredetiknoktohuf'";
      sqlcommand += " Union select object_id from sys.tables where name =  'penkp_eredetiknoktohuf_feltetelek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'jog_penzkp_mappak'";
      sqlcommand += " Union select object_id from sys.tables where name =  'fok_konyvek_nk'";
      sqlcommand += " Union select object_id from sys.tables where name =  'meghagyo_csoportok_penzkepviselok'";
      sqlcommand += " Union select object_id from sys.tables where name = 'fok_kiv_tetelek'";
      sqlcommand += " Union select object_id from sys.tables where name = 'meghagyo_csoportok_fokonyvi_szamlak'";
      int result = 0;
      // UNION also removes duplicate ids, and each existing table contributes its object_id once
      // to the sum.
      foreach (int item in wkdc.Database.SqlQuery<int>(sqlcommand, id)) {
        result += item;
      }

      return result == 0;
    }

    //Időszak létrehozása tábla műveletek
    public Boolean IdoszakMuv(idoszak adat, sablon sb, Int16 newormodi, ref String err) {
      // The previous period is looked up through the shared wkdc before the new row is added, so
      // its id is the source that IdoszakParamFeldolgoz copies from.
      idoszak ujadat = adat;
      idoszak elozoidoszak = UtolsoIdoszak();

      // A separate context is used so that the idoszak changes and all raw SQL commit or roll back
      // together, without touching the shared wkdc.
      kontirdataEntities _wkdc = new kontirdataEntities(ConnString);
      DbContextTransaction trans = null;
      try {
        // Opening the connection explicitly keeps it open across SaveChanges and the raw commands,
        // so everything runs under the single transaction started next.
        _wkdc.Database.Connection.Open();
        trans = _wkdc.Database.BeginTransaction();
        //1. az új időszak felvétele, majd a sablon alapján a hozzá tartozó rekordok létrehozása
        if (newormodi == (Int16)frmidoszakmuveletek.muvelet.idoszaklevalaszt) {
          _wkdc.idoszak.Add(ujadat);
          // SaveChanges runs before the template step so the new idoszak row exists in the
          // database when the template's raw update of idoszak targets it.
          _wkdc.SaveChanges();
          IdoszakParamFeldolgoz(_wkdc, sb, ujadat.idoszak_azonosito, elozoidoszak.idoszak_azonosito);
        }
        //2. az időszak nevének és végének módosítása
        if (newormodi == (Int16)frmidoszakmuveletek.muvelet.evnyitas) {
          var query =
                    from t in _wkdc.idoszak
                    where t.idoszak_azonosito == adat.idoszak_azonosito
                    select t;
          // These edits are only tracked here; the SaveChanges after the three branches writes
          // them.
          foreach (idoszak sor in query) {
            sor.idoszak_nev = adat.idoszak_nev;
            sor.idoszak_vege = adat.idoszak_vege;
          }
        }
        //3. ha idoszaktorles, akkor az id-ban összes tábla rekordjainak a törlése
        if (newormodi == (Int16)frmidoszakmuveletek.muvelet.idoszaktorles) {
          // The idoszak tables in other schemas are cleared by raw SQL before the tracked row is
          // removed, and all of it stays uncommitted until Commit.
          DeleteIdoszakAdatok(_wkdc, adat.idoszak_azonosito);
          var query =
                    from t in _wkdc.idoszak
                    where t.idoszak_azonosito == adat.idoszak_azonosito
                    select t;
          foreach (idoszak sor in query) {
            _wkdc.idoszak.Remove(sor);
          }
        }
        // The three branches are separate ifs, so a newormodi matching none of them changes
        // nothing and still returns true.
        _wkdc.SaveChanges();
        trans.Commit();
        return true;
      }
      catch (Exception ex) {
        // Rollback undoes both the EF changes and the raw SQL of the helpers, because all of them
        // ran in this transaction.
        if (trans != null) trans.Rollback();
        //Hibaüzenet beállítása
        err = ex.Message + Environment.NewLine + ex.InnerException ?? string.Empty;
        // err now holds the message, a newline and the inner exception's text. A null
        // InnerException adds nothing, so in that case err ends with the newline.
        return false;
      }
      finally {
        // The connection is closed here because it was opened explicitly above, and this runs on
        // both the success and the failure path.
        if (_wkdc.Database.Connection.State == ConnectionState.Open) _wkdc.Database.Connection.Close();
      }
    }


  }
}
