// Stand-in for the string store that hides the program's own text (SQL, labels, defaults) behind
// numbers: fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(int) in naplodataprovider.cs and naplodataprovider.afaanalsql.cs.
// The hidden text is not decoded or replaced: every number gives an empty string, so the code
// around the calls runs, and the jobs built only from this text do nothing useful.
namespace naplodotnet
{
    public static class fSxStKlmqHyEdGRUYu
    {
        public static class m4bpguG5abU260W8Ln
        {
            public static string iAGT7PZUW(int id)
            {
                return string.Empty;
            }
        }
    }
}
