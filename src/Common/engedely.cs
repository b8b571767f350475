namespace naplodotnet
{
    /// <summary>
    /// Yes/no flags of the chart of accounts (konyvelheto, afalehete) as stored: 0 no, 1 yes.
    /// </summary>
    public enum engedely
    {
        Nem = 0,
        Igen = 1
    }
}
