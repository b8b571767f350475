using System;

namespace naplodotnet
{
    /// <summary>
    /// One account term of a monthly-summary definition (osziparam.o1) as Haviosszlista splits it:
    /// o1 the account definition with its column mode (for example "4111;1d"), ossz its sign.
    /// </summary>
    public class per1
    {
        public string o1 { get; set; }
        public string ossz { get; set; }
    }

    public partial class naplodataprovider
    {
        /// <summary>
        /// Checks an account definition of Haviosszlista: true when an account part stands before
        /// the first ';'. oszlopok is the column mode written after the ';' ("1d": 1 = the months
        /// of the window in one sum, 2 = month by month, 3 = as 1), 1 when none is given.
        /// szcella 0 tells the caller that the definition is used up after this one pass;
        /// ertekcella is the definition's fixed value, 0 for an account.
        /// </summary>
        public bool FokszamOk(string szz, out int szcella, out double ertekcella, out int oszlopok)
        {
            szcella = 0;
            ertekcella = 0;
            oszlopok = 1;
            if (string.IsNullOrWhiteSpace(szz)) return false;
            string[] r = szz.Split(';');
            if (r.Length > 1 && r[1].Length > 0 && r[1][0] >= '1' && r[1][0] <= '3') oszlopok = r[1][0] - '0';
            return r[0].Trim().Length > 0;
        }
    }
}
