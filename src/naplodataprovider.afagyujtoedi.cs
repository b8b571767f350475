/*
 * Builds a summary query over the sav ledger table and converts a caret-tagged text file into XML.
 * The query reads period settings for the end date and turns them into account filters and an
 * exclusion switch. It then unions six filtered branches of sav rows and sums them per azonos2
 * into kontirsav rows. The converter splits each line into a nine-character token and a value with
 * Editoken and EdiValue, and builds an ediinvoice element whose groups and rows depend on the
 * order of the lines. Field names for numbered groups come from the column list of the
 * CSOPORTNEVEK table.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Validation;
using System.Xml;
using System.Data.Entity.Infrastructure;
using Ionic.Zip;
using System.Runtime.CompilerServices;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Returns one kontirsav per azonos2 for entries booked between dfrom and dto inclusive.
        /// Each row holds the net total and the S and H sides summed separately. The period
        /// settings found for dto decide which account filters apply and whether accounts starting
        /// 511, 521 or 541 are left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
public List<kontirsav> GetAllAfagyujtossorok(kontirdataEntities _wkdc, DateTime dfrom, DateTime dto)
            {
                // Settings are looked up by dto alone, so dfrom plays no part in choosing them.
                idoszakwidthparams r = GetIdoszak(dto);
                // A missing setting defaults to 0, which turns the 511/521/541 exclusion off; only
                // the value 1 switches it on, since the SQL compares @nemrendszamines to 1.
                int r1 = strproc.FindIntegerParam(r.hpparam, "nemrendszamines", 0);
                string fokonyv = strproc.FindStringParam(r.hpparam, "tf", string.Empty) + "-" + strproc.FindStringParam(r.hpparam, "uf", string.Empty);
                // The returned fragment is concatenated into the SQL text right after the date
                // condition of branches one to three.
                string wherefokonyv = Fokonyviszamok2like(fokonyv, "forrasbizonszamlaszam");
                string fokonyvgyujtve = strproc.FindStringParam(r.hpparam, "tfgyujtve", string.Empty);
                // Used by branches four and five, on forrasbizonszamlaszamgyujtve; the last branch
                // filters the same column with the tf2 setting instead.
                string wherefokonyvgyujtve = Fokonyviszamok2like(fokonyvgyujtve, "forrasbizonszamlaszamgyujtve");
                string fokonyv2 = strproc.FindStringParam(r.hpparam, "tf2", string.Empty);
                string wherefokonyv2 = Fokonyviszamok2like(fokonyv2, "forrasbizonszamlaszamgyujtve");

                // The statement is an outer query over a derived table a, which is the union all
                // of six branches; each branch sums zosszeg per azonos2 and drcr over sav rows in
                // the date range.
                string s = string.Empty;
                s = s + System.Environment.NewLine;
                // The outer level regroups by azonos2 alone: osszeg is the whole sum cast to
                // numeric(16,2), szocosszeg the S side and tarlosszeg the H side. For example,
                // branch rows (X,S,100) and (X,H,40) give osszeg 140, szocosszeg 100 and
                // tarlosszeg 40. The inner forras and tarlosszeg columns are not read at this
                // level.
                s = s + "select   [azonos2],cast(sum(zosszeg) as numeric(16,2)) as osszeg " + System.Environment.NewLine;
                s = s + "   ,sum(case when drcr='S' then zosszeg else 0 end) as szocosszeg " + System.Environment.NewLine;
                s = s + "   ,sum(case when drcr='H' then zosszeg else 0 end) as tarlosszeg " + System.Environment.NewLine;
                s = s + "from ( select [azonos2] " + System.Environment.NewLine;
                s = s + "   ,drcr,sum(zosszeg) as zosszeg " + System.Environment.NewLine;
                s = s + "   ,1 as forras " + System.Environment.NewLine;
                s = s + "   ,sum(case when drcr='H' then zosszeg else 0 end) as tarlosszeg " + System.Environment.NewLine;
                s = s + "from sav " + System.Environment.NewLine;
                // With @nemrendszamines=1 a row is kept only if its forrasbizonszamlaszam does not
                // start with 511, 521 or 541; with any other value every row passes. The same test
                // appears in all six branches.
                s = s + "where (case when @nemrendszamines=1 then case when left(sav.forrasbizonszamlaszam,3) in('511','521','541') then 0 else 1 end else 1 end) =1 " + System.Environment.NewLine;
                // Branch one drops rows whose leiras or megjegyzes contains 'elk.ra thj'.
                s = s + "and (sav.konyvelesdat between @dfrom and @dto)  " + wherefokonyv + " and (case when (leiras like '%elk.ra thj%' " + System.Environment.NewLine;
                s = s + "or megjegyzes like '%elk.ra thj%') then 0 else 1 end ) =1 " + System.Environment.NewLine;
                s = s + "group by [azonos2],drcr " + System.Environment.NewLine;
                s = s + "union all " + System.Environment.NewLine;
                s = s + "select [azonos2] " + System.Environment.NewLine;
                s = s + "   ,drcr " + System.Environment.NewLine;
                s = s + "   ,sum(zosszeg) as zosszeg " + System.Environment.NewLine;
                s = s + "   ,2 as forras " + System.Environment.NewLine;
                s = s + "   ,sum(case when drcr='H' then zosszeg else 0 end) as tarlosszeg " + System.Environment.NewLine;
                s = s + "from sav " + System.Environment.NewLine;
                s = s + "where (case when @nemrendszamines=1 then case when left(sav.forrasbizonszamlaszam,3) in('511','521','541') then 0 else 1 end else 1 end) =1 " + System.Environment.NewLine;
                // Branch two drops rows mentioning 'THJ fordult' or 'THJ -re fordult'. The
                // branches do not exclude each other, so a row's amount enters the outer sums once
                // for every branch whose filters it passes.
                s = s + "and (sav.konyvelesdat between @dfrom and @dto)  " + wherefokonyv + " and (case when (leiras like '%THJ fordult%' or leiras like '%THJ -re fordult%' " + System.Environment.NewLine;
                s = s + "or megjegyzes like '%thj fordult%' or megjegyzes like '%thj -re fordult%' ) then 0 else 1 end ) =1 " + System.Environment.NewLine;
                s = s + "group by [azonos2],drcr " + System.Environment.NewLine;
                s = s + "union all " + System.Environment.NewLine;
                s = s + "select [azonos2] " + System.Environment.NewLine;
                s = s + "   ,drcr " + System.Environment.NewLine;
                s = s + "   ,sum(zosszeg) as zosszeg " + System.Environment.NewLine;
                s = s + "   ,3 as forras " + System.Environment.NewLine;
                s = s + "   ,sum(case when drcr='H' then zosszeg else 0 end) as tarlosszeg " + System.Environment.NewLine;
                s = s + "from sav " + System.Environment.NewLine;
                s = s + "where (case when @nemrendszamines=1 then case when left(sav.forrasbizonszamlaszam,3) in('511','521','541') then 0 else 1 end else 1 end) =1 " + System.Environment.NewLine;
                // Branch three drops every row that mentions THJ in leiras or megjegyzes.
                s = s + "and (sav.konyvelesdat between @dfrom and @dto)  " + wherefokonyv + " and (case when (leiras like '%THJ%' " + System.Environment.NewLine;
                s = s + "or megjegyzes like '%thj%') then 0 else 1 end ) =1 " + System.Environment.NewLine;
                s = s + "group by [azonos2],drcr " + System.Environment.NewLine;
                s = s + "union all " + System.Environment.NewLine;
                s = s + "select [azonos2] " + System.Environment.NewLine;
                s = s + "   ,drcr " + System.Environment.NewLine;
                s = s + "   ,sum(zosszeg) as zosszeg " + System.Environment.NewLine;
                s = s + "   ,4 as forras " + System.Environment.NewLine;
                s = s + "   ,sum(case when drcr='H' then zosszeg else 0 end) as tarlosszeg " + System.Environment.NewLine;
                s = s + "from sav " + System.Environment.NewLine;
                // Branches four to six keep only THJ rows and left join betujelgyujto1. A sav row
                // is paired with every pattern that patindex finds inside its azonos2, so a row
                // matching two patterns appears twice. A row with no match gets one joined row
                // with a null likevalue.
                s = s + "left outer join betujelgyujto1 on (case when patindex(likevalue,azonos2)>0 then 1 else 0 end )=1 " + System.Environment.NewLine;
                s = s + "where (case when (leiras like '%THJ%' or megjegyzes like '%thj%') then 1 else 0 end ) =1 " + System.Environment.NewLine;
                // Branch four takes THJ rows that no pattern matches, keyed by their own azonos2.
                s = s + "and likevalue is null " + System.Environment.NewLine;
                s = s + "and (case when @nemrendszamines=1 then case when left(sav.forrasbizonszamlaszam,3) in('511','521','541') then 0 else 1 end else 1 end) =1 " + System.Environment.NewLine;
                s = s + "and (sav.konyvelesdat between @dfrom and @dto)  " + wherefokonyvgyujtve + System.Environment.NewLine;
                s = s + "group by " + System.Environment.NewLine;
                s = s + "[azonos2],drcr " + System.Environment.NewLine;
                s = s + System.Environment.NewLine;
                s = s + "union all " + System.Environment.NewLine;
                s = s + System.Environment.NewLine;
                // Branch five reports matched rows under the pattern text instead of azonos2, so
                // all codes caught by one likevalue merge into a single output row after the outer
                // grouping. For example, codes A1 and A2 both matched by pattern P give one row
                // with azonos2 P.
                s = s + "select likevalue as [azonos2] " + System.Environment.NewLine;
                s = s + "   ,drcr,sum(zosszeg) as zosszeg " + System.Environment.NewLine;
                s = s + "   ,5 as forras " + System.Environment.NewLine;
                s = s + "   ,sum(case when drcr='H' then zosszeg else 0 end) as tarlosszeg " + System.Environment.NewLine;
                s = s + "from sav " + System.Environment.NewLine;
                s = s + "left outer join betujelgyujto1 on (case when patindex(likevalue,azonos2)>0 then 1 else 0 end )=1 " + System.Environment.NewLine;
                s = s + "where (case when (leiras like '%THJ%' or megjegyzes like '%thj%') then 1 else 0 end ) =1 " + System.Environment.NewLine;
                s = s + "and likevalue is not null " + System.Environment.NewLine;
                s = s + "and (case when @nemrendszamines=1 then case when left(sav.forrasbizonszamlaszam,3) in('511','521','541') then 0 else 1 end else 1 end) =1 " + System.Environment.NewLine;
                s = s + "and (sav.konyvelesdat between @dfrom and @dto)  " + wherefokonyvgyujtve + System.Environment.NewLine;
                s = s + "group by " + System.Environment.NewLine;
                s = s + "likevalue,[azonos2],drcr " + System.Environment.NewLine;
                s = s + System.Environment.NewLine;
                s = s + "union all " + System.Environment.NewLine;
                s = s + System.Environment.NewLine;
                // Branch six takes the same unmatched THJ rows as branch four but filters them by
                // the tf2 accounts. It is also tagged 5, and grouping by likevalue adds nothing
                // here because the where clause forces it to null.
                s = s + "select [azonos2] " + System.Environment.NewLine;
                s = s + "   ,drcr,sum(zosszeg) as zosszeg " + System.Environment.NewLine;
                s = s + "   ,5 as forras " + System.Environment.NewLine;
                s = s + "   ,sum(case when drcr='H' then zosszeg else 0 end) as tarlosszeg " + System.Environment.NewLine;
                s = s + "from sav " + System.Environment.NewLine;
                s = s + "left outer join betujelgyujto1 on (case when patindex(likevalue,azonos2)>0 then 1 else 0 end )=1 " + System.Environment.NewLine;
                s = s + "where (case when (leiras like '%THJ%' or megjegyzes like '%thj%') then 1 else 0 end ) =1 " + System.Environment.NewLine;
                s = s + "and likevalue is null " + System.Environment.NewLine;
                s = s + "and (case when @nemrendszamines=1 then case when left(sav.forrasbizonszamlaszam,3) in('511','521','541') then 0 else 1 end else 1 end) =1 " + System.Environment.NewLine;
                s = s + "and (sav.konyvelesdat between @dfrom and @dto)  " + wherefokonyv2 + System.Environment.NewLine;
                s = s + "group by " + System.Environment.NewLine;
                s = s + "likevalue,[azonos2],drcr " + System.Environment.NewLine;
                s = s + ") a " + System.Environment.NewLine;
                s = s + "group by [azonos2] " + System.Environment.NewLine;
                // For branch five rows, the sort key is the pattern text.
                s = s + "order by [azonos2] " + System.Environment.NewLine;
                // The dates and the switch go in as SqlParameters. SqlQuery maps result columns to
                // kontirsav properties by name, and ToList runs the query and materializes the
                // rows.
                var ss = wkdc.Database.SqlQuery<kontirsav>(s, new SqlParameter("@dfrom", dfrom), new SqlParameter("@dto", dto), new SqlParameter("@nemrendszamines", r1));
                return ss.ToList();

            }
            /// <summary>
            /// Reads the token of a line that starts with '^' followed by a nine-character token
            /// field: up to nine characters after the caret, lowercased and trimmed. For example,
            /// "^R3H      12" gives "r3h". A line that is null, empty or does not start with '^'
            /// gives an empty string, which matches none of the tokens AnyFileConvert tests.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
private string Editoken(string s0)
            {
                string result = string.Empty;
                if (!string.IsNullOrEmpty(s0))
                {
                    if (s0[0] == '^')
                    {
                        return s0.Substring(1, Math.Min(9, s0.Length - 1)).ToLower().Trim();
                    }
                }
                return result;
            }
            /// <summary>
            /// Returns the value part of a caret line: everything from index 10 on, after the caret
            /// and the token field, trimmed. For example, "^R3H      12" gives "12". A line of ten
            /// characters or fewer, or one not starting with '^', gives an empty string.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
private string EdiValue(string s0)
            {
                string result = string.Empty;
                if (!string.IsNullOrEmpty(s0))
                {
                    if (s0[0] == '^' && s0.Length > 10)
                    {
                        return s0.Substring(10).Trim();
                    }
                }
                return result;
            }
            /// <summary>
            /// Splits the value on '|' into positional fields; an empty value still yields one
            /// empty field.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
private string[] EdiValues(string s0)
            {
                return EdiValue(s0).Split('|');
            }
            /// <summary>
            /// Converts a caret-tagged text file, read in code page 1250, into XML saved as the
            /// file name plus ".edi.xml", and returns true on success. Lines are handled in file
            /// order: header tokens set attributes on the ediinvoice root, each r3h line opens a
            /// group and each dsaror line adds a row to the newest group. Any exception from
            /// reading, the database or saving is caught and reported as false.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
public bool AnyFileConvert(string filename)
            {
                string filenameto = filename + ".edi.xml";
                // Holds the field names of the current numbered group; it stays null until the
                // first numbered r3h line, and each later one replaces it.
                List<String> mezonevek = null;
                // Groups in the order they were opened; they are attached to the root only after
                // every line has been read.
                List<XmlNode> dsarors = new List<XmlNode>();
                // Layout of the current group: "num" plus the lowercased r3h value, or
                // "hordozomenny" for the fixed layout.
                string csoporthossz = string.Empty;
                // Suffix for fixed-layout field names, taken from the hosszkar line; rows read
                // before that line get names without it.
                string partnerszam = string.Empty;

            try
                {
                    XmlDocument doc = new XmlDocument();
                    XmlNode docNode = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
                    doc.AppendChild(docNode);

                    string[] rows = File.ReadAllLines(filename, Encoding.GetEncoding(1250));
                    XmlNode r3h;
                    XmlAttribute r3hat;
                    XmlNode r6h;
                    XmlNode r6hChild;
                    XmlAttribute r6hChildAt0;
                    // The context is used only to read column names for numbered groups, and it is
                    // disposed before the document is saved.
                    using (kontirdataEntities kontirDataContext = new kontirdataEntities(prgvar.EFConnectionString))
                    {
                        // The root is built detached and appended to the document after the loop,
                        // so it follows the declaration.
                        XmlNode rh = doc.CreateElement("ediinvoice");
                        foreach (var ss in rows)
                        {
                            // The token field holds nine characters, so the root's
                            // odkharakter line carries it as "odkharakt".
                            if (Editoken(ss) == "odkharakt")
                            {
                                XmlAttribute ro = doc.CreateAttribute("odkharakter");
                                ro.Value = EdiValue(ss);
                                rh.Attributes.Append(ro);
                            }
                            if (Editoken(ss) == "abszchar")
                            {
                                XmlAttribute rabsz = doc.CreateAttribute("abszchar");
                                rabsz.Value = EdiValue(ss);
                                rh.Attributes.Append(rabsz);
                            }
                            if (Editoken(ss) == "hosszkar")
                            {
                                XmlAttribute rhossz = doc.CreateAttribute("hosszkar");
                                rhossz.Value = EdiValue(ss);
                                // The same value also becomes the suffix of every later
                                // fixed-layout field name.
                                partnerszam = rhossz.Value;
                                rh.Attributes.Append(rhossz);
                            }
                            if (Editoken(ss) == "r3h")
                            {

                                r3h = doc.CreateElement("r3h");
                                csoporthossz = EdiValue(ss);
                                // The value "abcd", in any case, selects the fixed layout; any
                                // other value names a numbered layout and reloads the field names.
                                if (csoporthossz.ToLower() != "abcd")
                                {
                                    csoporthossz = "num" + csoporthossz.ToLower();
                                    // Field names are the CSOPORTNEVEK columns matching the LIKE
                                    // pattern, in table order, with every 'n' replaced by 's'. Any
                                    // % or _ in the r3h value acts as a LIKE wildcard.
                                    mezonevek = kontirDataContext.Database.SqlQuery<string>("select replace(column_name,'n','s') from information_schema.COLUMNS where TABLE_NAME ='CSOPORTNEVEK' and  column_name like @csoporthossz order by ORDINAL_POSITION", new SqlParameter("@csoporthossz", csoporthossz)).ToList();
                                }
                                else
                                {
                                    csoporthossz = "hordozomenny";
                                }
                                // The group records its layout in an odkharakter attribute, for
                                // example "num7" or "hordozomenny".
                                r3hat = doc.CreateAttribute("odkharakter");
                                r3hat.Value = csoporthossz;
                                r3h.Attributes.Append(r3hat);
                                // Adding the group to dsarors makes it the one that the following
                                // dsaror lines attach to.
                                dsarors.Add(r3h);
                            }
                            if (Editoken(ss) == "dsaror")
                            {
                                XmlNode r6hParentSor = dsarors.LastOrDefault();
                                string[] s2 = EdiValues(ss);
                                r6h = doc.CreateElement("dsaror");
                                // A dsaror line before any r3h line has no parent group and is
                                // dropped, as is one of a numbered group while no field-name list
                                // has been loaded; the fixed layout needs no names.
                                if (r6hParentSor != null && (mezonevek != null || csoporthossz == "hordozomenny"))
                                {
                                    // In the numbered layout, values are paired with field names
                                    // by position, and values beyond the name count are ignored.
                                    if (csoporthossz != "hordozomenny")
                                    {
                                        for (int i = 0; i < mezonevek.Count(); i++)
                                        {
                                            // The check does not depend on i. Either every name
                                            // gets an adat element, or, when the line has fewer
                                            // values than names, the row stays empty but is still
                                            // attached. For example, three names and two values
                                            // give an empty dsaror.
                                            if (mezonevek.Count() <= s2.Count())
                                            {
                                                r6hChild = doc.CreateElement("adat");
                                                r6hChildAt0 = doc.CreateAttribute("mezonev");
                                                r6hChildAt0.Value = mezonevek[i];
                                                r6hChild.Attributes.Append(r6hChildAt0);
                                                r6hChild.InnerText = s2[i];
                                                if (mezonevek[i] == "snno" && s2[i] == "250")// cink
                                                    r6hChild.InnerText = "cink";
                                                r6h.AppendChild(r6hChild);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // In the fixed layout, each value becomes one adat element
                                        // named by position with the partnerszam suffix. For
                                        // example, partnerszam "2" and values "10|20" give
                                        // suly2=10 and egyar2=20. Positions past 7 match no case,
                                        // so their mezonev attribute keeps its default empty
                                        // value.
                                        for (int i2 = 0; i2 < s2.Count(); i2++)
                                        {
                                            r6hChild = doc.CreateElement("adat");
                                            r6hChildAt0 = doc.CreateAttribute("mezonev");
                                            switch (i2)
                                            {
                                                case 0:
                                                    r6hChildAt0.Value = "suly" + partnerszam;
                                                    break;
                                                case 1:
                                                    r6hChildAt0.Value = "egyar" + partnerszam;
                                                    break;
                                                case 2:
                                                    r6hChildAt0.Value = "hersuly" + partnerszam;
                                                    break;
                                                case 3:
                                                    r6hChildAt0.Value = "petsuly" + partnerszam;
                                                    break;
                                                case 4:
                                                    r6hChildAt0.Value = "koppsuly" + partnerszam;
                                                    break;
                                                case 5:
                                                    r6hChildAt0.Value = "szorsuly" + partnerszam;
                                                    break;
                                                case 6:
                                                    r6hChildAt0.Value = "kacsasuly" + partnerszam;
                                                    break;
                                                case 7:
                                                    r6hChildAt0.Value = "kiscsibesuly" + partnerszam;
                                                    break;


                                            }
                                            r6hChild.Attributes.Append(r6hChildAt0);
                                            r6hChild.InnerText = s2[i2];
                                            r6h.AppendChild(r6hChild);
                                        }
                                    }
                                    // An empty numbered row is appended too, so a group gets one
                                    // dsaror element for each accepted dsaror line.
                                    r6hParentSor.AppendChild(r6h);
                                }
                            }
                        }

                        // Groups are attached with their rows in the order they were opened.
                        foreach (var ss in dsarors)
                        {
                            rh.AppendChild(ss);
                        }
                        doc.AppendChild(rh);
                    }
                    // Saving replaces any existing file of the same name.
                    doc.Save(filenameto);
                    return true;
                }
                catch
                {
                    // The exception itself is discarded; callers see only false.
                    return false;
                }
            }//AnyFileConvert
        }
}
