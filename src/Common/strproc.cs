using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace naplodotnet
{
    /// <summary>
    /// Text, parameter, property and path helpers. The WPF control helpers are in strproc.wpf.cs,
    /// so the members here need no WPF assembly.
    /// </summary>
    /// <remarks>
    /// Parameter texts (the period's hpparam, the user profile, the list and company parameters)
    /// are one XML element whose children are the parameters: &lt;params&gt;&lt;KTlistakell&gt;True&lt;/KTlistakell&gt;...&lt;/params&gt;.
    /// The same form is read by XElement.Element(name) in the user profile code and comes whole
    /// from the period templates. A name that is not a valid XML name (e.g. "3dbsz01_pvb...") is
    /// stored encoded. Names match in any letter case (the formula variables look up the company
    /// parameters lower-cased: "cegnev" finds CegNev). Empty or non-XML text reads as
    /// "no parameters"; a Set* call on it starts a new &lt;params/&gt; root.
    /// </remarks>
    public static partial class strproc
    {
        private static XElement ParamGyoker(string param)
        {
            if (string.IsNullOrWhiteSpace(param) || param.TrimStart()[0] != '<') return null;
            try { return XElement.Parse(param); }
            catch (XmlException) { return null; }
        }

        private static XName ParamNev(string nev)
        {
            return XmlConvert.EncodeLocalName(nev);
        }

        private static XElement ParamElem(XElement gy, string nev)
        {
            string n = ParamNev(nev).LocalName;
            return gy.Element(n) ?? gy.Elements().FirstOrDefault(x => string.Equals(x.Name.LocalName, n, StringComparison.OrdinalIgnoreCase));
        }

        public static string FindStringParam(string param, string nev, string alap)
        {
            XElement gy = ParamGyoker(param);
            XElement e = gy == null ? null : ParamElem(gy, nev);
            return e == null ? alap : e.Value;
        }

        public static bool FindBooleanParam(string param, string nev, bool alap)
        {
            string s = FindStringParam(param, nev, null);
            bool b;
            if (bool.TryParse(s, out b)) return b;
            if (s == "1") return true;
            if (s == "0") return false;
            return alap;
        }

        public static int FindIntegerParam(string param, string nev, int alap)
        {
            int i;
            return int.TryParse(FindStringParam(param, nev, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : alap;
        }

        /// <summary>
        /// The element stored under nev (the one SetStringParamXml wrote), or null when missing.
        /// </summary>
        public static XElement FindStringParamXml(string param, string nev)
        {
            XElement gy = ParamGyoker(param);
            return gy == null ? null : ParamElem(gy, nev);
        }

        public static void SetStringParam(ref string param, string nev, string ertek)
        {
            XElement gy = ParamGyoker(param) ?? new XElement("params");
            XElement e = ParamElem(gy, nev);
            if (e == null) gy.Add(new XElement(ParamNev(nev), ertek ?? string.Empty));
            else e.Value = ertek ?? string.Empty;
            param = gy.ToString(SaveOptions.DisableFormatting);
        }

        public static void SetBooleanParam(ref string param, string nev, bool ertek)
        {
            SetStringParam(ref param, nev, ertek.ToString());
        }

        public static void SetIntegerParam(ref string param, string nev, int ertek)
        {
            SetStringParam(ref param, nev, ertek.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetDatumParam(ref string param, string nev, DateTime ertek)
        {
            SetStringParam(ref param, nev, ertek.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Stores x under nev: as it is when its name is nev, else wrapped in an element named nev,
        /// so FindStringParamXml(param, nev) gives back the element that holds the data.
        /// </summary>
        public static void SetStringParamXml(ref string param, string nev, XElement x)
        {
            XElement gy = ParamGyoker(param) ?? new XElement("params");
            XElement uj = x.Name == ParamNev(nev) ? new XElement(x) : new XElement(ParamNev(nev), x);
            XElement e = ParamElem(gy, nev);
            if (e == null) gy.Add(uj); else e.ReplaceWith(uj);
            param = gy.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Turns an old "name=value;name=value" (or one pair a line) parameter text into the XML
        /// parameter form above.
        /// </summary>
        public static string Kontirfbparam2xmlparam(string fbparam)
        {
            string res = "<params />";
            foreach (string par in (fbparam ?? string.Empty).Split(new char[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int i = par.IndexOf('=');
                if (i <= 0 || string.IsNullOrWhiteSpace(par.Substring(0, i))) continue;
                SetStringParam(ref res, par.Substring(0, i).Trim(), par.Substring(i + 1).Trim());
            }
            return res;
        }

        public static XmlDocument StrToXmlDocument(string s)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(s);
            return doc;
        }

        /// <summary>
        /// Lower-cases the attribute names inside the start tags; element names, attribute values
        /// and text stay as they are (KixConvert then finds PAGE, FB_PARAMS and KIVINAS by their
        /// own names and reads fb_paramstextvalue, ns_file_name and rules/frame lower-cased).
        /// </summary>
        public static string LowerCaseTags(string xml)
        {
            return Regex.Replace(xml, @"<[A-Za-z_][^\s/>]*(?:\s+[^\s=/>]+\s*=\s*(?:""[^""]*""|'[^']*'))*\s*/?>",
                t => Regex.Replace(t.Value, @"(\s)([^\s=/>]+)(\s*=\s*(?:""[^""]*""|'[^']*'))", m => m.Groups[1].Value + m.Groups[2].Value.ToLowerInvariant() + m.Groups[3].Value));
        }

        /// <summary>
        /// The text of the child element nev, or null when there is none.
        /// </summary>
        public static string GetXElementStringValue(XElement e, string nev)
        {
            XElement x = e.Element(nev);
            return x == null ? null : x.Value;
        }

        /// <summary>Whether ertek is one of lista; also called as an extension (par.tipus.Eleme_e(2, 3)).</summary>
        public static bool Eleme_e(this int ertek, params int[] lista)
        {
            return lista.Contains(ertek);
        }

        public static bool Eleme_e(this short ertek, params int[] lista)
        {
            return lista.Contains(ertek);
        }

        /// <summary>
        /// Whether the account number szam fits the pattern minta: a comma-separated list of
        /// account number beginnings ("381,384" takes 3811 and 3841). A list with no items takes
        /// every account, as Fokonyviszamok2like does.
        /// </summary>
        public static bool SzamMeglel(string minta, string szam)
        {
            if (szam == null) return false;
            string[] elemek = (minta ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            return elemek.Length == 0 || elemek.Any(s => szam.StartsWith(s, StringComparison.Ordinal));
        }

        /// <summary>
        /// Whether the account szamla is among the accounts that the period parameter tipus lists
        /// (comma-separated account beginnings). The parameters are hpparam, or when that is empty,
        /// those of the period iid in prgvar.idoszakok. A parameter that is not set lists no account.
        /// </summary>
        public static bool Penztarvagybank_e(string szamla, string tipus, int iid, string hpparam = "")
        {
            if (string.IsNullOrEmpty(szamla)) return false;
            if (string.IsNullOrEmpty(hpparam))
            {
                idoszakwidthparams ido = prgvar.idoszakok.Find(x => x.idoszak_azonosito == iid);
                hpparam = ido == null ? string.Empty : ido.hpparam;
            }
            string lista = FindStringParam(hpparam, tipus, string.Empty);
            return !string.IsNullOrWhiteSpace(lista.Replace(",", "")) && SzamMeglel(lista, szamla);
        }

        /// <summary>
        /// Whether the VAT collector code is a non-EU import (one that needs a customs decision):
        /// the codes are listed in the period parameter NEMEUIMPORT + year, or else NEMEUIMPORT.
        /// </summary>
        public static bool NemEUimport(string afagyujt, int iid, int ev)
        {
            if (string.IsNullOrEmpty(afagyujt)) return false;
            idoszakwidthparams ido = prgvar.idoszakok.Find(x => x.idoszak_azonosito == iid);
            string hp = ido == null ? string.Empty : ido.hpparam;
            string lista = FindStringParam(hp, "NEMEUIMPORT" + ev.ToString(CultureInfo.InvariantCulture), FindStringParam(hp, "NEMEUIMPORT", string.Empty));
            return lista.Split(',').Any(s => s.Trim() == afagyujt.Trim());
        }

        public static string KonyvtipToString(int konyvtip)
        {
            switch (konyvtip)
            {
                case 21: return "Pénztár";
                case 22: return "Bank";
                case 23: return "Szállító";
                case 24: return "Vevő";
                case 25: return "Vegyes";
                case 26: return "Zárás";
                case 27: return "Zárás utáni";
                case 28: return "Nyitás";
                default: return konyvtip.ToString();
            }
        }

        /// <summary>
        /// The number for the next document from the last one: with novel the last run of digits
        /// grows by one and keeps its width ("PT/0099" gives "PT/0100"; with no digit a "1" is
        /// added), without it the last number is given again (F4: same document).
        /// </summary>
        public static string IncrementBizAzon(string azon, bool novel)
        {
            azon = azon ?? string.Empty;
            if (!novel) return azon;
            Match m = Regex.Match(azon, @"\d+(?=\D*$)");
            if (!m.Success) return azon + "1";
            string szam = (decimal.Parse(m.Value, CultureInfo.InvariantCulture) + 1).ToString(CultureInfo.InvariantCulture).PadLeft(m.Length, '0');
            return azon.Substring(0, m.Index) + szam + azon.Substring(m.Index + m.Length);
        }

        /// <summary>
        /// Rounds to tizedes decimals, halves away from zero.
        /// </summary>
        public static decimal mker(decimal ertek, int tizedes)
        {
            return Math.Round(ertek, tizedes, MidpointRounding.AwayFromZero);
        }

        public static decimal? mker(decimal? ertek, int tizedes)
        {
            return ertek.HasValue ? mker(ertek.Value, tizedes) : (decimal?)null;
        }

        public static double mker(double ertek, int tizedes)
        {
            return Math.Round(ertek, tizedes, MidpointRounding.AwayFromZero);
        }

        public static string ekezettelenito(string s)
        {
            if (s == null) return string.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (char c in s.Normalize(NormalizationForm.FormD))
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) sb.Append(c);
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// An amount in the program's number format, or a percentage with two decimals.
        /// </summary>
        public static string Valutaformatum(double ertek, bool szazalek)
        {
            return szazalek ? string.Format("{0:N2}", ertek) : string.Format(prgvar.numformat, ertek);
        }

        public static string yyyyMMddformat(DateTime? d)
        {
            return d.HasValue ? d.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture) : string.Empty;
        }

        public static string HoviNyelvName(DateTime d)
        {
            return CultureInfo.GetCultureInfo("hu-HU").DateTimeFormat.GetMonthName(d.Month);
        }

        private const BindingFlags Tagok = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;

        /// <summary>
        /// The value of the property or field nev as text; empty when there is none or it is null.
        /// </summary>
        public static string GetProperty(object o, string nev)
        {
            if (o == null || string.IsNullOrEmpty(nev)) return string.Empty;
            PropertyInfo p = o.GetType().GetProperty(nev, Tagok);
            FieldInfo f = p == null ? o.GetType().GetField(nev, Tagok) : null;
            object v = p != null ? p.GetValue(o) : f != null ? f.GetValue(o) : null;
            return Convert.ToString(v, CultureInfo.CurrentCulture) ?? string.Empty;
        }

        /// <summary>
        /// Sets the property or field nev from text, converted to its type (empty text gives null
        /// where null is allowed). An unknown name is skipped; text that does not convert throws.
        /// </summary>
        public static void SetProperty(object o, string nev, string ertek)
        {
            if (o == null || string.IsNullOrEmpty(nev)) return;
            PropertyInfo p = o.GetType().GetProperty(nev, Tagok);
            FieldInfo f = p == null ? o.GetType().GetField(nev, Tagok) : null;
            Type t = p != null ? p.PropertyType : f != null ? f.FieldType : null;
            if (t == null || (p != null && !p.CanWrite)) return;
            Type alap = Nullable.GetUnderlyingType(t) ?? t;
            object v;
            if (alap == typeof(string)) v = ertek;
            else if (string.IsNullOrWhiteSpace(ertek)) v = t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
            else v = Convert.ChangeType(ertek.Trim(), alap, CultureInfo.InvariantCulture);
            if (p != null) p.SetValue(o, v); else f.SetValue(o, v);
        }

        /// <summary>
        /// Copies every public property and field of forras onto the member of cel with the same
        /// name and a type it fits.
        /// </summary>
        public static void CloneObject(object forras, object cel)
        {
            if (forras == null || cel == null) return;
            Type ct = cel.GetType();
            foreach (PropertyInfo p in forras.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0) continue;
                PropertyInfo q = ct.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
                if (q != null && q.CanWrite && q.GetIndexParameters().Length == 0 && q.PropertyType.IsAssignableFrom(p.PropertyType))
                    q.SetValue(cel, p.GetValue(forras));
            }
            foreach (FieldInfo f in forras.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                FieldInfo g = ct.GetField(f.Name, BindingFlags.Public | BindingFlags.Instance);
                if (g != null && !g.IsInitOnly && g.FieldType.IsAssignableFrom(f.FieldType))
                    g.SetValue(cel, f.GetValue(forras));
            }
        }

        /// <summary>
        /// The full form of a folder, ending in a separator, so a file name can be added directly.
        /// </summary>
        public static string Teljesutvonal(string ut)
        {
            string s = Path.GetFullPath(string.IsNullOrEmpty(ut) ? Path.GetTempPath() : ut);
            return s.EndsWith(Path.DirectorySeparatorChar.ToString()) ? s : s + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// The folder the PDF reports take their fonts and helper files from: the program's folder.
        /// </summary>
        public static string PdfDllPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// MD5 (lower-case hex) of s; this build has no secret of the program's to add to it.
        /// </summary>
        public static string Md5AddSecret(string s)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] h = md5.ComputeHash(Encoding.UTF8.GetBytes(s ?? string.Empty));
                return string.Concat(h.Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Deletes every file and subfolder in the folder; the folder itself stays.
        /// </summary>
        public static void ClearFolder(string mappa)
        {
            DirectoryInfo di = new DirectoryInfo(mappa);
            if (!di.Exists) return;
            foreach (FileInfo fi in di.GetFiles()) fi.Delete();
            foreach (DirectoryInfo d in di.GetDirectories()) d.Delete(true);
        }
    }
}
