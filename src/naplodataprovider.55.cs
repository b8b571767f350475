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

using AxAcroPDFLibObject;
using dNetConnections;
using KifejezesKiertekeloLib;
using Microsoft.Win32;
using naplodotnet.Codes;
using naplodotnet.dataset1TableAdapters;
using naplodotnet.EgyszerusitettNapló;
using naplodotnet.EgyszerusitettNapló_2016;
using naplodotnet.EgyszerusitettNapló_2019;
using naplodotnet.NAVSoapService;
using naplodotnet.NAV_3_0_SoapService;
using naplodotnet.NAV_37T_SoapService;
using naplodotnet.NAVXMLsoapService;
using naplodotnet.ServiceReference1;
using naplodotnet.SzamlaDataXML;
using naplodotnet.XSD.invoiceData_3_0;
using naplodotnet.XSD.invoiceExchange_3_0;
using naplodotnet.XSD.invoiceOpenData_3_0;
using Spire.licence;
using Spire.XLS;
using Ionic.Zip;

using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using SecureBlackbox.XMLSecurity;

using naplodotnet.Classes.FileTransfer;
using System.Security.Policy;
using System.Xml.XPath;
using System.Collections.ObjectModel;
using VirLib_11;
using System.Xml.Xsl;
using System.Dynamic;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Windows.Controls.Primitives;


using static naplodotnet.HttpHandlerLib;
using NAPLO01;
using naplodotnet.Base;
using JalrobexOnline;
using JalrobexOnline.Classes.Procedures;

using ClassNAV_online_invoice_srv = naplodotnet.NAV_online_invoice_srv.ClassNAV_online_invoice_srv;
using Ionic.Zlib;

using DiagTexts = naplodotnet.diagnostics.Texts;
using DiagLogger = naplodotnet.diagnostics.Logger;
using DiagEventKind = naplodotnet.diagnostics.EventKind;
using Path = System.IO.Path;
using DigitalSignature;
using JalrobexOnline.Classes.NAVOnlineSzamlaAPIv3;
using JalrobexOnline.Classes.Szamlak;



namespace naplodotnet
{
    public partial class naplodataprovider
    {

        #region SQL lekerdezesek
        /// <summary>
        /// Builds the query text for one VAT analysis list. Which list is chosen by par.vevok: 0, 1
        /// or 2. Any other value gets no branch and returns an empty string, so the caller must
        /// handle that case.
        /// </summary>
        public string afaanallistasqlosszeallit(Listaparams par)
        {
            // The lower account number from the parameters becomes a pattern. It is inserted into
            // the vevok 0 and 1 queries wherever the account range is filtered.
            string s1 = Fokonyviszamok2like(par.fokonyviszamtol, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(100586));
            // Period parameters are looked up by the period id. If none is found, idoszaksql is
            // null and every lookup below falls back to the empty string.
            string idoszaksql = GetIdoszakParam((int)par.idoszak_azonosito);

            // Each bound is built as the first parameter, then "1", then the second parameter.
            // When both are missing the bound is just "1". s4, s5 and s6 reuse the same second
            // parameter and differ only in the first one.
            string s3 = (strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(61708), "") + "1" + strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(61796), ""));
            string s4 = (strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(61750), "") + "1" + strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(61832), ""));
            string s5 = (strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49896), "") + "1" + strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(61832), ""));
            string s6 = (strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49864), "") + "1" + strproc.FindStringParam(idoszaksql ?? string.Empty, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(61832), ""));
            // The bounds are turned into LIKE patterns before they are inserted into the query.
            // sf1 is used by the vevok == 0 list and sf2 by the vevok == 2 list.
            string sf1 = Fokonyviszamok2like(s3, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(100572));
            string sf2 = Fokonyviszamok2like(s4, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116274));
            // sf5 and sf6 are built but used by none of the three lists.
            string sf5 = Fokonyviszamok2like(s5, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(100586));
            string sf6 = Fokonyviszamok2like(s6, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(100586));
            string sql = string.Empty;
            // The three list branches are separate ifs rather than else-ifs. Each one starts from
            // the empty sql, so only one branch ever contributes text.
            if (par.vevok == 0)
            {
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116288) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(74634) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(64962) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116492) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(64962) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116792) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(82798) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101134) + Environment.NewLine;
                // sf1 is placed between fixed text pieces. The same filter appears in three blocks
                // of this list, and each block ends with different text.
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(83800) + sf1 + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101294) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101322) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(99874) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101374) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101432) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101466) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101500) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(101578) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(64962) + Environment.NewLine;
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
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116874) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116982) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(102414) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(102460) + Environment.NewLine;
                // s1 is added at the end of this fragment, so the fragment must end where the
                // pattern value begins.
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(93096) + s1 + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(102612) + Environment.NewLine;
                // These blank lines only separate the parts of the query text; the query does not
                // depend on them.
                sql += Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(79912) + Environment.NewLine;
                sql += Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117112) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117372) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116982) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(103268) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(102460) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(93096) + s1 + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(103326) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(79802) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(117510) + Environment.NewLine;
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
            // This list reuses the closing fragments of the vevok == 0 list, so editing one of
            // those shared pieces changes both lists.
            if (par.vevok == 1)
            {
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118074) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118200) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116982) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(103434) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(103498) + Environment.NewLine;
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
            if (par.vevok == 2)
            {
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118538) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118582) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118666) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118780) + Environment.NewLine;
                sql = sql + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(118914) + Environment.NewLine;
                // In this list only sf2 limits the accounts. s1 is not used here, so the lower
                // account parameter has no effect on this list.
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

            return sql;

        }

        /// <summary>
        /// Draws into table 2 of the report the detail rows of the analysis items that share
        /// aktsor's source. The rows are filtered by item type and sorted as par asks.
        /// </summary>
        public void afaanallistareszletes(TPDFReport PDFReport, ObservableCollection<afaanalclass> colafaanal, Listaparams par, afaanalclass aktsor)
        {
            // Multiplier in the net amount formula; it treats s55 as a percentage.
            int el = 100;

            // If teteltipus is neither 0 nor 1, this list stays empty and no rows are drawn.
            List<afaanalclass> colresz = new List<afaanalclass>();
            //szűrés
            if (par.teteltipus == 0)
            {
                // Only rows of the same eredet as aktsor are kept, so each call prints the detail
                // of one source.
                colresz = colafaanal.Where(q => q.tip == 0 && q.eredet == aktsor.eredet).ToList();
            }
            else if (par.teteltipus == 1)
            {
                colresz = colafaanal.Where(q => q.tip == 1 && q.eredet == aktsor.eredet).ToList();
            }

            //sorrendezés
            if (par.sorrend == 0)
                colresz = colresz.OrderBy(q => q.teljdat).ThenBy(q => q.s35).ToList();
            // These branches are independent ifs. A sorrend outside 0 to 2 leaves the filtered
            // order unchanged.
            if (par.sorrend == 1)
                colresz = colresz.OrderBy(q => q.teljdat).ThenBy(q => q.s14).ToList();
            // Sorts by s35 alone, with no date key, unlike orders 0 and 1.
            if (par.sorrend == 2)
                colresz = colresz.OrderBy(q => q.s35).ToList();



            // The table layout is set up only while the table has no columns yet. Later calls
            // reuse the first call's headers and widths, so changing them here has no effect after
            // the first detail block.
            if (PDFReport.r[2].oszlopokszama == 0)
            {
                PDFReport.r[2].fejfontsize = 8;
                PDFReport.r[2].fontsize = 8;
                PDFReport.r[2].fejfontstyle = 0;
                PDFReport.r[2].fontstyle = 0;
                PDFReport.r[2].balmargo = 0;
                // The column widths 5+8+18+25+2+12+6+12+12 add up to 100, matching this table
                // width. Keep that sum when adding or resizing columns.
                PDFReport.r[2].tablaszelesseg = 100;
                // Must match the number of fejlecadat, szelesseg and adat slots filled below,
                // indices 0 to 8.
                PDFReport.r[2].oszlopokszama = 9;
                PDFReport.r[2].fejlecadat[0] = ""; PDFReport.r[2].szelesseg[0] = 5;
                PDFReport.r[2].fejlecadat[1] = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49306); PDFReport.r[2].szelesseg[1] = 8;
                PDFReport.r[2].fejlecadat[2] = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49320); PDFReport.r[2].szelesseg[2] = 18;
                PDFReport.r[2].fejlecadat[3] = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49350); PDFReport.r[2].szelesseg[3] = 25;
                PDFReport.r[2].fejlecadat[4] = ""; PDFReport.r[2].szelesseg[4] = 2;
                PDFReport.r[2].fejlecadat[5] = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49400); PDFReport.r[2].szelesseg[5] = 12;
                PDFReport.r[2].fejlecadat[6] = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49420); PDFReport.r[2].szelesseg[6] = 6;
                PDFReport.r[2].fejlecadat[7] = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49434); PDFReport.r[2].szelesseg[7] = 12;
                PDFReport.r[2].fejlecadat[8] = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49444); PDFReport.r[2].szelesseg[8] = 12;
                // Columns 5 to 8 hold amounts and the rate, and are all given alignment 2. The
                // text columns keep their default alignment.
                PDFReport.r[2].igazitas[5] = 2;
                PDFReport.r[2].igazitas[6] = 2;
                PDFReport.r[2].igazitas[7] = 2;
                PDFReport.r[2].igazitas[8] = 2;
            }
            // Only the first drawn row is passed true. Every later row in this call is drawn with
            // false.
            bool next = true;

            foreach (afaanalclass item in colresz)
            {
                // The first column is filled only for tip == 1 rows and is empty otherwise. In the
                // vevok == 0 list its text carries the par.halaszt value; in the other lists it
                // shows a fixed label.
                PDFReport.r[2].adat[0] = (par.vevok == 0 ? item.tip == 1 ? fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(54874) + par.halaszt.ToString() : string.Empty : item.tip == 1 ? fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(119894) : string.Empty);
                PDFReport.r[2].adat[1] = Convert.ToDateTime(item.teljdat).ToString(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(45560));
                PDFReport.r[2].adat[2] = item.s35;
                PDFReport.r[2].adat[3] = item.megnev;
                PDFReport.r[2].adat[4] = "";
                if ((item.s65 == 0 && item.s55 != 0))
                {
                    // Fill in a missing net amount from the VAT amount and rate, as net = el * s70
                    // / s55 rounded by mker to 0 places. For example, s70 = 270 and s55 = 27 give
                    // 100 * 270 / 27 = 1000. The s55 != 0 check keeps the division from failing,
                    // so a zero-rate row keeps its zero net amount. The value is written back into
                    // the item, which is shared with colafaanal, so the filled amount persists
                    // after this report.
                    item.s65 = strproc.mker(el * item.s70 / item.s55, 0);
                    // Column 4 marks rows whose net amount was computed here rather than read from
                    // the data, so the reader can tell them apart from booked amounts.
                    PDFReport.r[2].adat[4] = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(116182);
                }

                PDFReport.r[2].adat[5] = String.Format(prgvar.numformat, item.s65);
                PDFReport.r[2].adat[6] = String.Format(prgvar.numformat, item.s55);
                PDFReport.r[2].adat[7] = String.Format(prgvar.numformat, item.s70);
                // The gross amount is always printed as net plus VAT. A net amount filled in above
                // is rounded, so gross can differ from the source by the rounding.
                PDFReport.r[2].adat[8] = String.Format(prgvar.numformat, item.s65 + item.s70);

                PDFReport.TablazatSorRajzol(2, next);
                next = false;
            }
        }


        #endregion
    }
}
