// Stand-in for the central bank's exchange-rate web service, which cannot be reached from here:
// MnbRequest, as naplodataprovider.mnbuser.cs (MnbSoap) calls it. The rates come from this machine: the
// address is the setting MnbUrl of App.config's appSettings, an http(s) address or a local file path. What it
// serves is a plain list, one rate a line:
//     2024-01-02;EUR;390.15        (date yyyy-MM-dd; currency; rate with a decimal point or comma)
// blank lines and lines starting with # are skipped. MnbRequest picks the lines of the currency
// between d0 and d1 (dates inclusive) and answers in the form the caller parses: <Day> elements
// whose "unit" attribute holds the date and whose <Value> holds the rate in the current culture.
// An unreachable address throws, which the caller treats as a failed import.
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Xml.Linq;

namespace naplodotnet
{
    public static class MNB
    {
        private static readonly HttpClient kliens = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

        public static string MnbRequest(DateTime d0, DateTime d1, string currency)
        {
            string cim = ConfigurationManager.AppSettings["MnbUrl"];
            Uri uri;
            string lista = Uri.TryCreate(cim, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                ? kliens.GetStringAsync(uri).GetAwaiter().GetResult()
                : File.ReadAllText(uri != null && uri.IsFile ? uri.LocalPath : cim);

            XElement valasz = new XElement("MNBExchangeRates");
            foreach (string sor in lista.Split('\n'))
            {
                string s = sor.Trim();
                if (s.Length == 0 || s.StartsWith("#")) continue;
                string[] m = s.Split(';');
                if (m.Length < 3 || !string.Equals(m[1].Trim(), currency, StringComparison.OrdinalIgnoreCase)) continue;
                DateTime nap = DateTime.ParseExact(m[0].Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                if (nap < d0.Date || nap > d1.Date) continue;
                decimal arf = decimal.Parse(m[2].Trim().Replace(',', '.'), NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
                valasz.Add(new XElement("Day", new XAttribute("unit", nap.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                    new XElement("Value", arf.ToString(CultureInfo.CurrentCulture))));
            }
            return valasz.ToString();
        }
    }
}
