using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace naplodotnet.tools
{
    /// <summary>
    /// The Windows shell's icon for a file extension (SHGetFileInfo), as the document tree
    /// (naplodataprovider.dokumentum.cs, GetMainIcon) shows it, small. Null when the shell has no icon for it.
    /// </summary>
    public static class Icons
    {
        public enum SystemIconSize
        {
            Small
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        public static Icon IconFromExtensionShell(string ext, SystemIconSize size)
        {
            SHFILEINFO info = new SHFILEINFO();
            SHGetFileInfo(ext, FILE_ATTRIBUTE_NORMAL, ref info, (uint)Marshal.SizeOf(info), SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | SHGFI_SMALLICON);
            if (info.hIcon == IntPtr.Zero) return null;
            // The shell's handle is copied into a managed icon and then given back.
            Icon ic = (Icon)Icon.FromHandle(info.hIcon).Clone();
            DestroyIcon(info.hIcon);
            return ic;
        }
    }
}
