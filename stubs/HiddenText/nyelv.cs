// Stand-in for the message dictionary nyelv.Dictionary (torzsek/*.xaml.cs), whose texts are hidden.
// The dictionary is empty: TryGetValue(int) gives an empty string for every number.
using System.Collections.Generic;

namespace naplodotnet
{
    public static class nyelv
    {
        public static readonly nyelvszotar Dictionary = new nyelvszotar();
    }

    public class nyelvszotar : Dictionary<int, string>
    {
        public string TryGetValue(int key)
        {
            string s;
            return TryGetValue(key, out s) ? s : string.Empty;
        }
    }
}
