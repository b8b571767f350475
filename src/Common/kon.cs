namespace naplodotnet
{
    /// <summary>
    /// The currency the lists show amounts in: the forint (valutanemid 1).
    /// </summary>
    public static class kon
    {
        public static int valutanemid = 1;
        public static string valutanem = "HUF";
    }
}
