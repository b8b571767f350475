using System;
using System.Collections.Generic;

namespace naplodotnet
{
    /// <summary>
    /// A signed-in user and the rights that come with the user and the user's group.
    /// </summary>
    public class UserParams
    {
        public kruser User = new kruser();
        public List<UserJog> userjogok = new List<UserJog>();
    }

    /// <summary>
    /// One right of ujogok.Jogok, marked (van) when the user or group holds it.
    /// </summary>
    public class UserJog
    {
        public string jognev { get; set; }
        public short jogkod { get; set; }
        public short pager { get; set; }
        public bool van { get; set; }
        public DateTime ervkezd { get; set; }
        public DateTime ervveg { get; set; }
    }
}
