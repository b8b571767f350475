using System;
using System.Runtime.InteropServices;

namespace TwainLib {
    /// <summary>
    /// TW_VERSION of the TWAIN protocol: the version of an application or a source, held inline in
    /// TwIdentity. Info is TW_STR32, a 34-byte ANSI string.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=2, CharSet=CharSet.Ansi)]
    internal struct TwVersion {
        public short MajorNum;							// TW_UINT16: major version number
        public short MinorNum;							// TW_UINT16: minor (incremental) revision
        public short Language;							// TWLG_ constant
        public short Country;							// TWCY_ constant
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
        public string Info;								// TW_STR32: version text
    }
}
