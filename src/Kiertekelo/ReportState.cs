namespace naplodotnet
{
    /// <summary>
    /// The progress state that the monthly summary and the tax listing (naplodataprovider.haviosszesito.cs)
    /// report from their worker; the progress window shows its text (ToString) under the bar.
    /// </summary>
    public class ReportState
    {
        public int OverallProgress { get; set; }
        public string Log { get; set; } = string.Empty;

        public override string ToString()
        {
            return Log;
        }
    }
}
