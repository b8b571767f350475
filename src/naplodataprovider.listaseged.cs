using System;
using System.Diagnostics;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>The local-database helper of the account list (Folyoszamlalista).</summary>
        public SQLseged_2012v2.SQLseged_2012v2 sqlseged;

        /// <summary>A progress line of a long list run, with the time, to the trace listeners.</summary>
        public void log(string uzenet)
        {
            Trace.WriteLine(DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss") + " " + uzenet, "naplodotnet");
        }

        /// <summary>An error that a list run absorbs: where it happened and the exception, logged.</summary>
        public void Hiba(Exception e, string hol)
        {
            Trace.TraceError(DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss") + " " + hol + ": " + e);
        }

        /// <summary>
        /// The prefix of the work-number group keys (Munkaszamlista2): the open period's
        /// MSZAMELOTAG parameter, empty when the period sets none.
        /// </summary>
        public string GetMSzamParam()
        {
            return strproc.FindStringParam(prgvar.Aktidoszak.hpparam ?? string.Empty, "MSZAMELOTAG", string.Empty);
        }
    }
}
