/*
 * Builds the text of a multi-line SQL query from a Listaparams object and returns it without
 * running it. The period identifier is resolved to one parameter string. Several named values are
 * read out of that string and joined around a literal "1". Those values, along with
 * par.fokonyviszamtol, go through Fokonyviszamok2like to become filter text. par.vevok then picks
 * one of three fixed sequences of fragments, fetched by numeric key from
 * fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW, and the filter text is spliced between them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;

using System.Xml.Schema;

using Microsoft.Win32;
using Ionic.Zip;


using System.Security.Policy;
using System.Xml.XPath;
using System.Collections.ObjectModel;
using System.Xml.Xsl;
using System.Dynamic;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Windows.Controls.Primitives;



using Ionic.Zlib;

using Path = System.IO.Path;



namespace naplodotnet
{
    public partial class naplodataprovider
    {

        #region SQL lekerdezesek
        /// <summary>
        /// par is read on the first line, so a null par throws there. The method keeps no fields of
        /// its own, so repeated calls with equal arguments build their text independently of each
        /// other. It builds the result by plain string concatenation, so each append creates a new
        /// string.
        /// </summary>
        public string afaanallistasqlosszeallit(Listaparams par)
        {
            // s1 is spliced into the vevok 0 and vevok 1 branches, each time after the same fixed
            // prefix.
            string s1 = Fokonyviszamok2like(par.fokonyviszamtol, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(100586));
            // This is looked up once and reused for all four values s3 to s6. It may be null,
            // which is why every use below is coalesced to an empty string before the lookup.
            string idoszaksql = GetIdoszakParam((int)par.idoszak_azonosito);

            // Each of s3 to s6 is the value found under one key, then "1", then the value found
            // under a second key. If the lookups yield "A" and "B", s3 becomes "A1B". If both
            // return empty strings, s3 is just "1".
            string s3 = (strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(61708), "") + "1" + strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(61796), ""));
            // s4, s5 and s6 take their trailing part from the same key, so they can differ only in
            // their leading value.
            string s4 = (strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(61750), "") + "1" + strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(61832), ""));
            string s5 = (strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49896), "") + "1" + strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(61832), ""));
            string s6 = (strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49864), "") + "1" + strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(61832), ""));
            // sf1 goes into each of the three sub-blocks of the vevok 0 branch. sf2, built from s4
            // on the next line, goes only into the vevok 2 branch.
            string sf1 = Fokonyviszamok2like(s3, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(100572));
            string sf2 = Fokonyviszamok2like(s4, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116274));
            string sf5 = Fokonyviszamok2like(s5, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(100586));
            string sf6 = Fokonyviszamok2like(s6, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(100586));
            // Because sql starts empty, a vevok value other than 0, 1 or 2 appends nothing, and
            // the method returns an empty string instead of throwing.
            string sql = string.Empty;
            // The three blocks test distinct values of par.vevok in separate ifs, so at most one
            // of them runs. Within a block, the order of the appends is the order of the final SQL
            // text, so reordering lines changes the query.
            if (par.vevok == 0)
            {
                // The fragment fetched with key 64962, appended twice here, also comes before each
                // of the first two sub-blocks that follow. Editing that key's text changes every
                // one of those places.
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116288) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(74634) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(64962) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116492) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(64962) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116792) + Environment.NewLine;
                // Three sub-blocks follow, all with the same shape. Each has two shared opening
                // lines, then a line with sf1 between a shared prefix and a block-specific suffix.
                // After that come a block-specific line, five shared lines and a block-specific
                // closing line. A change to any shared key alters all three sub-blocks at once.
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(82798) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101134) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(83800) + sf1 + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101294) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101322) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(99874) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101374) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101432) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101466) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101500) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101578) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(64962) + Environment.NewLine;
                // The second sub-block uses the same filter sf1. It differs from the first only in
                // its suffix after sf1, the line after that, and its closing fragment.
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(82798) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101134) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(83800) + sf1 + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101600) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101628) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(99874) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101374) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101432) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101466) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101500) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101680) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(64962) + Environment.NewLine;
                // The third sub-block repeats the pattern once more, with its own three
                // block-specific fragments.
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(82798) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101134) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(83800) + sf1 + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101702) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101730) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(99874) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101374) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101432) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101466) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101500) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101782) + Environment.NewLine;
                // A tail section follows the sub-blocks. It reuses the fragment for key 116982 and
                // the key-93096 prefix that the second section and the vevok 1 branch also place
                // before s1.
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116874) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116982) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(102414) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(102460) + Environment.NewLine;
                // s1 is inserted between the prefix fragment and the line break as-is, so the text
                // that Fokonyviszamok2like returns becomes part of the query verbatim.
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(93096) + s1 + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(102612) + Environment.NewLine;
                // The two bare line breaks only add empty lines around the single fragment between
                // them. That fragment sits between the first and second sections of the vevok 0
                // output.
                sql += Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(79912) + Environment.NewLine;
                sql += Environment.NewLine;
                // The second section applies s1 again through the same key-93096 prefix.
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117112) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117372) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116982) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(103268) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(102460) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(93096) + s1 + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(103326) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(79802) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117510) + Environment.NewLine;
                // From here to the end of the block, the eleven fragments are the same, key for
                // key, as the last eleven of the vevok 1 branch. To keep the two outputs
                // consistent, a change to this shared ending has to be made in both branches.
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117542) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117562) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117624) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117656) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117726) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117782) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117856) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117884) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117966) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118002) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118060) + Environment.NewLine;
            }
            if (par.vevok == 1)
            {
                // The vevok 1 branch is a single section shaped like the second vevok 0 section,
                // with s1 as its only inserted value and no sf filter. Its opening fragments and
                // the one right after s1 differ from that section's. The key-116982 line and the
                // key-93096 prefix are shared with it.
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118074) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118200) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116982) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(103434) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(103498) + Environment.NewLine;
                // This is the same prefix-plus-s1 line used twice in the vevok 0 branch, so all
                // three placements of s1 share one prefix.
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(93096) + s1 + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(111248) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117542) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117562) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117624) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117656) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117726) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117782) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117856) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117884) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117966) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118002) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118060) + Environment.NewLine;
            }
            // The vevok 2 branch inserts sf2 as its only value and never uses s1 or sf1. Apart
            // from the key-83800 prefix before sf2, which also precedes sf1 in the vevok 0 branch,
            // and the repeated key-119354 fragment, its fragments are not used by the other
            // branches.
            if (par.vevok == 2)
            {
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118538) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118582) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118666) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118780) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118914) + Environment.NewLine;
                // sf2 comes from s4, so this part of the query depends on the two period-parameter
                // lookups made for s4.
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(83800) + sf2 + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118982) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119004) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119052) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(110588) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119080) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(83892) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119104) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119198) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119258) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(84084) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(57106) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(84110) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(84136) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(85022) + Environment.NewLine;
                // The fragment for key 119354 is appended here and again a few lines below, so the
                // same text occurs twice in this query.
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119354) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(84284) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(84320) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(57246) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119440) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119484) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119568) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119732) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119772) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(85174) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119354) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119796) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119856) + Environment.NewLine;
            }

            // This returns the accumulated text without executing it. Every fragment was followed
            // by Environment.NewLine, so a non-empty result always ends with a line break.
            return sql;

        }

        #endregion
    }
}
