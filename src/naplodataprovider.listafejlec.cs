/*
 * Builds the header of a PDF list report from a Listaparams object, and also lists the XML report
 * templates and the accounting periods. pdflistafejlecekkitolt first fills the fields every list
 * shares: output file name, company names, program name and version, page type and font. It then
 * runs one block for each list code where strproc.Eleme_e(par.listakod, code) returns true; each
 * block sets the title, can replace the table list and adds filter lines. It calls FoFejlecPrint
 * last. GetAllSablon scans the template folder for XML files whose root has an "oldalnev"
 * attribute, and GetAllIdoszak returns the periods with the latest start first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.IO;
using Microsoft.Win32;
using System.Xml.Linq;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
      

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void pdflistafejlecekkitolt(kontirdataEntities _wkdc, ref TPDFReport PDFReport, Listaparams par, string altpar)
      {
          int iserid = Convert.ToInt32(prgvar.Aktuseradat.kruserid);

          // The path is built by joining strings, so no separator is added after PdfListDir. For
          // list code 114 and user id 7 the file name is "userlijs114_7.pdf". A later run of the
          // same list by the same user gets the same name.
          PDFReport.fname = prgvar.PdfListDir + 
                                                          "userlijs" + par.listakod.ToString() + "_" + prgvar.Aktuseradat.kruserid.ToString() + ".pdf";
          PDFReport.cegnev = prgvar.Listarakerulocegnev;
          PDFReport.regfelh = prgvar.Regisztracio.Reg_ceg;
          PDFReport.PRGNEV = prgvar.programnev;
          PDFReport.PRGVER = prgvar.prgver;
          // This is the default table list. The blocks for 201, 103, 102 and 104 replace it, and
          // every other code keeps "KONTIRDATA".
          PDFReport.FoFejlec.tablak = "KONTIRDATA";
          PDFReport.Oldaltipus = par.pdfoldaltip;
          PDFReport.Fonttipus = par.pdffont;

          // The blocks are separate if statements, not an else-if chain. If more than one code
          // matches, the last matching block sets listanev and tablak, and the filter lines from
          // every matching block build up in the order of the code.
          if (strproc.Eleme_e(par.listakod, 201))
          {
              // A table list for several tables is written as number;name; pairs, ending with a
              // semicolon.
              PDFReport.FoFejlec.tablak = "1;ERTEKADATA;2;EVETADATA;";
              PDFReport.FoFejlec.listanev = "Számmutató érték lista";
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.idoszak_nev);
              PDFReport.FoFejlec.SzuroAdd("Előző év: " + (par.magyar ? "igen" : "nem"));
              PDFReport.FoFejlec.SzuroAdd("Fokonyviszamok: " + par.fokonyviszamtol + " - " + par.fokonyviszamig);
          }

          if (strproc.Eleme_e(par.listakod, 103))
          {
              PDFReport.FoFejlec.tablak = "WKNSZ_SAZON";
              // A tipus value outside 0 to 2 matches no case, so listanev is left unchanged by
              // this block.
              switch (par.tipus)
              {
                  case 0: PDFReport.FoFejlec.listanev = "Adott időszak, aruk bevételezési szerkezete, főkönyvi számlák szerint";
                      break;
                  case 1: PDFReport.FoFejlec.listanev = "Adott intervallum, aruk bevételezési szerkezete, főkönyvi számlák szerint";
                      break;
                  case 2: PDFReport.FoFejlec.listanev = "Adott időszak, aruk értékesítési szerkezete, főkönyvi számlák szerint";
                      break;
              }
          }

          if (strproc.Eleme_e(par.listakod, 102))
          {
              // This list names six numbered tables, in the same number;name; form as list 201.
              PDFReport.FoFejlec.tablak = "1;WKNSZ_BFEL;2;WKNSZ_BFELL;3;WKNSZ_BFELLC;4;WKNSZ_EFEL;5;WKNSZ_EFELL;6;WKNSZ_EFELLC;";
              string fejszov= "Összesítő főkönyvi számlák szerinti felvevőpénztárak és elszámolók tárjainak felvezészett és mozgatott pénzösszegei";
              // A tipus value outside 0 to 4 leaves listanev unset here. The period filter line
              // below is added whatever the tipus is.
              switch (par.tipus)
              {
                  case 0:
                      PDFReport.FoFejlec.listanev = "Adott időszak, bevétel, " + fejszov;
                      break;
                  case 1:
                      PDFReport.FoFejlec.listanev = "Adott időszak, kiadás, " + fejszov;
                      break;
                  case 2:
                      PDFReport.FoFejlec.listanev = "Tartozások" + fejszov;
                      break;
                  case 3:
                      PDFReport.FoFejlec.listanev = "Követelések" + fejszov;
                      break;
                  case 4:
                      PDFReport.FoFejlec.listanev = "Adott időszak, kimenő devizás vásárlás, " + fejszov;
                      break;
              }

              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.idoszak_nev);
          }

          if (strproc.Eleme_e(par.listakod, 104))
          {
              // For list 104 the table list is set to an empty string, not left at the default.
              PDFReport.FoFejlec.tablak = "";
              PDFReport.FoFejlec.listanev = "Főkönyvi számlák teljes listája";
          }

          if (strproc.Eleme_e(par.listakod, 105))
          {
              // A vevok value of 0 gives the "vevői" wording, and any other value gives
              // "beszállítói".
              PDFReport.FoFejlec.listanev = "Nyomtatványok listája " + (par.vevok == 0 ? "vevői" : "beszállítói");
              PDFReport.FoFejlec.SzuroAdd("Dátum: " + par.datumtol.ToShortDateString() + " - " + par.datumig.ToShortDateString());
              // In this list fokonyviszamtol fills the partner line and fokonyviszamig fills the
              // account line, each on its own line with no range.
              PDFReport.FoFejlec.SzuroAdd("Partner: " + par.fokonyviszamtol);
              PDFReport.FoFejlec.SzuroAdd("Fokonyviszamok: " + par.fokonyviszamig);
          }

          if (strproc.Eleme_e(par.listakod, 106))
          {
              PDFReport.FoFejlec.listanev = "Nyomtatványok listája cikkenként";
              PDFReport.FoFejlec.SzuroAdd("Nyomtatvány azonosítója: " + par.nyomtip_azon);
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToShortDateString() + " - " + par.datumig.ToShortDateString());
              // Joining with a space and then calling Trim drops the space when only one flag is
              // set. With only beszerzes set, " beszerzések" becomes "beszerzések". With neither
              // set, an empty filter line is still added.
              PDFReport.FoFejlec.SzuroAdd(((par.ertekesites ? "értékesítések" : string.Empty)
                  + (" ")
                  + (par.beszerzes ? "beszerzések" : string.Empty)).Trim());
          }

          if (strproc.Eleme_e(par.listakod, 107))
          {
              PDFReport.FoFejlec.listanev = "Számviteli szempontból áfa visszaigénylés nélkül bevételezett készletek";
              // A tipus of 0 prints the full date range, 1 prints only the end date, and any other
              // value adds no date line. Both use the fixed "yyyy. MM. dd." pattern instead of the
              // culture's short date.
              if (par.tipus == 0) PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToString("yyyy. MM. dd.") + " - " + par.datumig.ToString("yyyy. MM. dd."));
              if (par.tipus == 1) PDFReport.FoFejlec.SzuroAdd("Miután: " + par.datumig.ToString("yyyy. MM. dd."));
          }

          if (strproc.Eleme_e(par.listakod, 108))
          {
              PDFReport.FoFejlec.listanev = "Havi áfa nyilatkozat (KATA)";
              PDFReport.FoFejlec.SzuroAdd(par.datumtol.ToString("yyyy. MM. dd."));
          }

          if (strproc.Eleme_e(par.listakod, 109))
          {
              string[] mtip = { "Analitikus", "Koltségnem összesítő", "Költséghely összesítő", "Költségviselő összesítő", "Könyvelési napló", "Megrendelés összesítő" };
              // The title is the display text of par.csoportszempont run through UppercaseFirst,
              // then " szerinti ", then the mtip entry chosen by tipus, in lower case. For
              // example, tipus 4 gives "... szerinti könyvelési napló". A tipus outside 0 to 5
              // throws IndexOutOfRangeException.
              PDFReport.FoFejlec.listanev = par.csoportszempont.display.UppercaseFirst() +" szerinti " + mtip[(int)par.tipus].ToLower();
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToShortDateString() + " - " + par.datumig.ToShortDateString());
              PDFReport.FoFejlec.SzuroAdd("Fokonyviszamok: " + par.fokonyviszamtol + " - " + par.fokonyviszamig);
              // The project, cost-centre and cost-bearer filters work the same way: 1 adds the
              // from–to range, 2 adds an "open only" line, and any other value adds nothing.
              if (par.mtipus == 1) PDFReport.FoFejlec.SzuroAdd("Munkaszámok: " + par.munkszamtol + " - " + par.munkszamig);
              if (par.mtipus == 2) PDFReport.FoFejlec.SzuroAdd("Nyitott projektek: igen");
              if (par.khtipus == 1) PDFReport.FoFejlec.SzuroAdd("Költséghelyek: " + par.koltseghelytol + " - " + par.koltseghelyig);
              if (par.khtipus == 2) PDFReport.FoFejlec.SzuroAdd("Nyitott költséghelyek: igen");
              if (par.kvtipus == 1) PDFReport.FoFejlec.SzuroAdd("Költségviselők: " + par.koltsegviselotol + " - " + par.koltsegviseloig);
              if (par.kvtipus == 2) PDFReport.FoFejlec.SzuroAdd("Nyitott költségviselők: igen");
          }

          if (strproc.Eleme_e(par.listakod, 110))
          {
              // The title comes straight from par.tag1. The account range is split into two filter
              // lines, with the lower bound first and " - " plus the upper bound on the next line.
              PDFReport.FoFejlec.listanev = par.tag1;
              PDFReport.FoFejlec.SzuroAdd("Fokonyviszamok: " + par.fokonyviszamtol);
              PDFReport.FoFejlec.SzuroAdd(" - " + par.fokonyviszamig);
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToString("yyyy. MM. dd.") + " - " + par.datumig.ToString("yyyy. MM. dd."));
          }


          if (strproc.Eleme_e(par.listakod, 111))
              {
              PDFReport.FoFejlec.listanev = "UCTN számlaforgalmi jelentés";
              PDFReport.FoFejlec.SzuroAdd("Fokonyviszamok: " + par.fokonyviszamtol);
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToShortDateString() + " - " + par.datumig.ToShortDateString());
          }

          if (strproc.Eleme_e(par.listakod, 112))
          {
              PDFReport.FoFejlec.listanev = "Készletmozgás (olvasószolgálatos) nyomtatványok " + (par.vevok == 0 ? "tartozásként" : "követelésként");
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToShortDateString() + " - " + par.datumig.ToShortDateString());
              // The price-basis line is added only for teteltipus 0, 1 or 2. Other values add no
              // price line.
              if (par.teteltipus == 0) PDFReport.FoFejlec.SzuroAdd("eladási árak");
              if (par.teteltipus == 1) PDFReport.FoFejlec.SzuroAdd("bruttó beszerzési árak");
              if (par.teteltipus == 2) PDFReport.FoFejlec.SzuroAdd("beszerzési árak");
          }

          if (strproc.Eleme_e(par.listakod, 113))
          {
              PDFReport.FoFejlec.listanev = (par.vevok == 0 ? "Tartozások" : "Követelések") + " vevőnként, cikkenként, iktatókönyvenként";
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToShortDateString() + " - " + par.datumig.ToShortDateString());
              PDFReport.FoFejlec.SzuroAdd("Fokonyviszamok: " + par.fokonyviszamtol);
          }

          if (strproc.Eleme_e(par.listakod, 114))
          {
              PDFReport.FoFejlec.listanev = "Könyvelési napló";
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToShortDateString() + " - " + par.datumig.ToShortDateString());
              PDFReport.FoFejlec.SzuroAdd("Fokonyviszamok: " + par.fokonyviszamtol + " - " + par.fokonyviszamig);

              // The names of the checked booking types are joined, each followed by "; ". For
              // checked entries A and C, cs1 becomes "A; C; " and the Substring below trims it to
              // "A; C".
              string cs1 = string.Empty;
              foreach (konyvelesinaplocheck check in par.konyvelesinaplochecks)
              {
                  if (check.ischeck) cs1 = cs1 + check.nev + "; ";
              }
              // Math.Max keeps the length at zero when nothing is checked, so Substring gets 0 and
              // not -2. The line then shows the label with an empty list.
              cs1 = cs1.Substring(0, Math.Max(cs1.Length - 2, 0));
              PDFReport.FoFejlec.SzuroAdd("Könyvelési típusok: " + cs1);
          }

          if (strproc.Eleme_e(par.listakod, 115))
          {
              PDFReport.FoFejlec.listanev = "Bizonylatok listája";
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToShortDateString() + " - " + par.datumig.ToShortDateString());
              PDFReport.FoFejlec.SzuroAdd("Fokonyviszamok: " + par.fokonyviszamtol);

              // The deadline line from halaszt is added only when vevok is 0.
              if (par.vevok == 0)
              {
                  PDFReport.FoFejlec.SzuroAdd("Határidőtől: " + par.halaszt.ToString());
              }
          }

          if (strproc.Eleme_e(par.listakod, 116))
          {
              PDFReport.FoFejlec.listanev = (par.vevok == 0 ? "Tartozások" : "Követelések") + " lejárat szerint";
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToShortDateString() + " - " + par.datumig.ToShortDateString());
              PDFReport.FoFejlec.SzuroAdd("Fokonyviszamok: " + par.fokonyviszamtol);
          }

          if (strproc.Eleme_e(par.listakod, 117))
          {
              PDFReport.FoFejlec.listanev = par.devrovnev + " analitikus nyilvántartás";
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToShortDateString() + " - " + par.datumig.ToShortDateString());
              PDFReport.FoFejlec.SzuroAdd("Fokonyviszamok: " + par.fokonyviszamtol);
          }

          if (strproc.Eleme_e(par.listakod, 118))
          {
              PDFReport.FoFejlec.listanev = "Vásárlás, eladás, szállítóanyag nyilvántartás listája";
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToShortDateString() + " - " + par.datumig.ToShortDateString());
              PDFReport.FoFejlec.SzuroAdd("Fokonyviszamok: " + par.fokonyviszamtol);
              // The start and end dates of the delivery-material range are added as two separate
              // lines with the same label.
              PDFReport.FoFejlec.SzuroAdd("Szállítóanyag dátuma: " + par.datumszallitoanaltol.ToShortDateString());
              PDFReport.FoFejlec.SzuroAdd("Szállítóanyag dátuma: " + par.datumszallitoanalig.ToShortDateString());
          }

          if (strproc.Eleme_e(par.listakod, 119))
          {
              PDFReport.FoFejlec.listanev = "DIMENZIÓ szerinti összesítő";
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToShortDateString() + " - " + par.datumig.ToShortDateString());
              PDFReport.FoFejlec.SzuroAdd("Fokonyviszamok: " + par.fokonyviszamtol);
          }

          if (strproc.Eleme_e(par.listakod, 120))
          {
              PDFReport.FoFejlec.listanev = "MÉRŐHELY szerinti összesítő";
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToShortDateString() + " - " + par.datumig.ToShortDateString());
          }

          if (strproc.Eleme_e(par.listakod, 121))
          {
          }

          if (strproc.Eleme_e(par.listakod, 122))
          {
          }

          if (strproc.Eleme_e(par.listakod, 123))
          {
              PDFReport.FoFejlec.listanev = "Csoportos visszáru";
              PDFReport.FoFejlec.SzuroAdd("Értési dátum: " + par.datumig.ToShortDateString());
          }

          if (strproc.Eleme_e(par.listakod, 124))
          {
              PDFReport.FoFejlec.listanev = "Eltelt idő jelentés";
              PDFReport.FoFejlec.SzuroAdd("Értési dátum: " + par.datumig.ToShortDateString());
              // A sorrend of 0 or 1 picks its own wording, and any other value falls through to
              // the financial completion date wording.
              PDFReport.FoFejlec.SzuroAdd("Sorrend: " + (par.sorrend == 0 ? "bizonylatszám szerint" : (par.sorrend == 1 ? "partner szerint" : "pénzügyi teljesítés dátuma szerint")));
          }

          if (strproc.Eleme_e(par.listakod, 125))
          {
              PDFReport.FoFejlec.listanev = "Megrendelések";
              PDFReport.FoFejlec.SzuroAdd("Időszak: " + par.datumtol.ToShortDateString() + " - " + par.datumig.ToShortDateString());
              // Values 0 to 3 each have their own wording, and any other sorrend value gives
              // "Háttérszínezés szerint".
              PDFReport.FoFejlec.SzuroAdd("Sorrend: " + (par.sorrend == 0 ? "bizonylatszám szerint" : (par.sorrend == 1 ? "partner szerint" : (par.sorrend == 2 ? "pénzügyi teljesítés dátuma szerint" : par.sorrend == 3 ? "kötelezően teljesítendő dátuma szerint" : "Háttérszínezés szerint"))));
          }


          if (strproc.Eleme_e(par.listakod, 126))
          {
              PDFReport.FoFejlec.listanev = "Új könyvv devizás UTÁNSZÁMÍTÁS";
              PDFReport.FoFejlec.SzuroAdd("Értési dátum: " + par.datumig.ToShortDateString());
          }

          // This runs once, after every block, so it uses the final title, table list and all the
          // filter lines added above.
          PDFReport.FoFejlecPrint();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public List<sablon> GetAllSablon(short tipus)
      {
          List<sablon> vissza = new List<sablon>();

          // Every file under the template path is listed, in all subfolders and with any
          // extension. This call is outside the try below, so if the folder is missing or cannot
          // be read the exception reaches the caller.
          string[] files = Directory.GetFiles(prgvar.TemplatePath(), "*.*", SearchOption.AllDirectories);

          foreach (string file in files)
          {
              // A file that cannot be loaded as XML is skipped without notice, so non-template
              // files in the folder do not stop the scan.
              try
              {
                  XElement webElement = XElement.Load(file);

                  // Only the attribute on the root element is checked. The display name is taken
                  // from it, and filenev keeps the full path returned by GetFiles.
                  if (webElement.Attribute("oldalnev") != null)
                  {
                      vissza.Add(new sablon() { displnev = webElement.Attribute("oldalnev").Value, filenev = file });
                  }    
              }
              catch
              {
              }               
          }

          return vissza;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public List<idoszak> GetAllIdoszak()
      {
          // The query runs against the wkdc field, not a passed context. It is sorted by
          // idoszak_kezdete in descending order, so the period that starts last comes first.
          // ToList runs the query at once and returns a separate list.
          return wkdc.idoszak.OrderByDescending(c => c.idoszak_kezdete).ToList();
      }

    }
}
