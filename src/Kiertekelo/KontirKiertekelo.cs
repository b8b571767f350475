using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace naplodotnet
{
    /// <summary>
    /// Evaluates the formulas of the tax-return forms (apeh_nyo.keplet after its '@', once
    /// Tobbvaltozoerteke has put the $variables' values in) and of the Excel lists
    /// (kexsor.range_keplet) for the period window Evtol/Hotol .. Evig/Hoig.
    /// Syntax: numbers ('.' or ',' as decimal sign), + - * /, parentheses, unary + and -;
    /// Evtol, Evig, Hotol, Hoig, Eha; FK(account[;type]) = ledger total of the account (pattern)
    /// over the window through naplodataprovider.FokszamErtek (type as there, default 0);
    /// AFA(codes) and AFAALAP(codes) = VAT (s70) and base (s65) of the VAT collector rows
    /// (afagyujtossorok) whose afagyujt is among the comma-separated codes; any other name, with or
    /// without '$', is a form variable (apeh_apv) read through naplodataprovider.Valtertek.
    /// Function arguments are separated by ';'.
    /// </summary>
    public class KontirKiertekelo
    {
        private readonly ValtozoKiertekelesehezseged vseged;
        private naplodataprovider adat;
        private string kif;
        private int pos;

        public int Evtol, Evig, Hotol, Hoig;
        public decimal Eha;
        public double doubleretek;
        public string KifErr = string.Empty;

        public KontirKiertekelo(ValtozoKiertekelesehezseged vseged)
        {
            this.vseged = vseged;
        }

        private naplodataprovider Adat
        {
            get { return adat ?? (adat = new naplodataprovider()); }
        }

        /// <summary>
        /// Evaluates kifejezes. On success doubleretek holds the value and true is returned; on a
        /// malformed formula, an unknown name or a division by zero KifErr says why and false is
        /// returned.
        /// </summary>
        public bool Kiertekeles(string kifejezes)
        {
            KifErr = string.Empty;
            doubleretek = 0;
            kif = kifejezes ?? string.Empty;
            pos = 0;
            try
            {
                if (kif.Trim().Length == 0) throw Hiba("üres kifejezés");
                double d = Osszeg();
                Ures();
                if (pos < kif.Length) throw Hiba("váratlan '" + kif[pos] + "'");
                doubleretek = d;
                return true;
            }
            catch (Exception ex)
            {
                KifErr = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// An Excel cell's formula: the #NAP. names are replaced (kt_valtozokcsere); text that then
        /// starts with '=' or '@' is evaluated to its number, any other text is returned as it is.
        /// A formula that fails gives "#HIBA: " and the reason.
        /// </summary>
        public object f99KepletKiertekeles(string keplet)
        {
            if (string.IsNullOrEmpty(keplet)) return string.Empty;
            string s = Adat.kt_valtozokcsere(keplet, vseged.hpparam, vseged.cegparam, vseged.wkdc);
            if (s.StartsWith("=") || s.StartsWith("@"))
            {
                if (Kiertekeles(s.Substring(1))) return doubleretek;
                return "#HIBA: " + KifErr;
            }
            return s;
        }

        private FormatException Hiba(string szoveg)
        {
            return new FormatException(szoveg + " (" + (pos + 1) + ". karakter)");
        }

        private void Ures()
        {
            while (pos < kif.Length && char.IsWhiteSpace(kif[pos])) pos++;
        }

        private bool Jon(char c)
        {
            Ures();
            if (pos < kif.Length && kif[pos] == c)
            {
                pos++;
                return true;
            }
            return false;
        }

        private double Osszeg()
        {
            double d = Szorzat();
            while (true)
            {
                if (Jon('+')) d += Szorzat();
                else if (Jon('-')) d -= Szorzat();
                else return d;
            }
        }

        private double Szorzat()
        {
            double d = Elojeles();
            while (true)
            {
                if (Jon('*')) d *= Elojeles();
                else if (Jon('/'))
                {
                    double o = Elojeles();
                    if (o == 0) throw Hiba("osztás nullával");
                    d /= o;
                }
                else return d;
            }
        }

        private double Elojeles()
        {
            if (Jon('-')) return -Elojeles();
            if (Jon('+')) return Elojeles();
            return Tenyezo();
        }

        private double Tenyezo()
        {
            Ures();
            if (pos >= kif.Length) throw Hiba("hiányzó tényező");
            char c = kif[pos];
            if (c == '(')
            {
                pos++;
                double d = Osszeg();
                if (!Jon(')')) throw Hiba("hiányzó ')'");
                return d;
            }
            if (char.IsDigit(c) || c == '.' || c == ',')
            {
                int kezd = pos;
                while (pos < kif.Length && (char.IsDigit(kif[pos]) || kif[pos] == '.' || kif[pos] == ',')) pos++;
                return Szam(kif.Substring(kezd, pos - kezd));
            }
            if (c == '$' || c == '_' || char.IsLetter(c))
            {
                if (c == '$') pos++;
                int kezd = pos;
                while (pos < kif.Length && (char.IsLetterOrDigit(kif[pos]) || kif[pos] == '_' || kif[pos] == '.')) pos++;
                string nev = kif.Substring(kezd, pos - kezd);
                if (nev.Length == 0) throw Hiba("hiányzó változónév");
                if (Jon('(')) return Fuggveny(nev.ToUpperInvariant());
                return Valtozo(nev);
            }
            throw Hiba("váratlan '" + c + "'");
        }

        private double Szam(string s)
        {
            double d;
            if (!double.TryParse(s.Replace(',', '.'), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out d))
                throw Hiba("hibás szám: " + s);
            return d;
        }

        /// <summary>Raw text of a function argument up to ';' or ')', without quotes.</summary>
        private string Szoveg()
        {
            Ures();
            int kezd = pos;
            while (pos < kif.Length && kif[pos] != ';' && kif[pos] != ')') pos++;
            return kif.Substring(kezd, pos - kezd).Trim().Trim('"', '\'');
        }

        private double Fuggveny(string nev)
        {
            double d;
            switch (nev)
            {
                case "FK":
                    string fokszam = Szoveg();
                    short tipus = 0;
                    if (Jon(';')) tipus = Convert.ToInt16(Osszeg());
                    if (!Jon(')')) throw Hiba("hiányzó ')'");
                    d = Adat.FokszamErtek(vseged.fokonyvitorzsertekek ?? new List<fokonyvitorzsertek>(), fokszam, tipus, Evtol * 100 + Hotol, Evig * 100 + Hoig);
                    break;
                case "AFA":
                case "AFAALAP":
                    var kodok = Szoveg().Split(',').Select(x => x.Trim()).ToList();
                    if (!Jon(')')) throw Hiba("hiányzó ')'");
                    d = (double)(vseged.afagyujtossorok ?? new List<kontirsav>())
                        .Where(k => k.afagyujt != null && kodok.Contains(k.afagyujt.Trim()))
                        .Sum(k => nev == "AFA" ? k.s70 ?? 0 : k.s65 ?? 0);
                    break;
                default:
                    throw Hiba("ismeretlen függvény: " + nev);
            }
            return d;
        }

        private double Valtozo(string nev)
        {
            switch (nev.ToLowerInvariant())
            {
                case "evtol": return Evtol;
                case "evig": return Evig;
                case "hotol": return Hotol;
                case "hoig": return Hoig;
                case "eha": return (double)Eha;
            }
            string kis = nev.ToLower();
            if (vseged.apeh_apv_ossz == null || !vseged.apeh_apv_ossz.Any(x => x.valt_nev != null && x.valt_nev.ToLower() == kis))
                throw Hiba("ismeretlen változó: " + nev);
            string ertek = (Adat.Valtertek(vseged.wkdc, kis, vseged) ?? string.Empty).Trim();
            if (ertek.Length == 0) return 0;
            double d;
            if (!double.TryParse(ertek.Replace(" ", string.Empty).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw Hiba("nem szám: " + nev + " = " + ertek);
            return d;
        }
    }
}
