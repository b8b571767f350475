using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace naplodotnet.tools
{
    /// <summary>
    /// The Windows shell's icon for a file extension (SHGetFileInfo), as the document tree
    /// (naplodataprovider.12.cs, GetMainIcon) shows it. Null when the shell has no icon for it or
    /// the shell is not there.
    /// </summary>
    public static class Icons
    {
        public enum SystemIconSize
        {
            Large,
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
        private const uint SHGFI_LARGEICON = 0x0;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        public static Icon IconFromExtensionShell(string ext, SystemIconSize size)
        {
            if (string.IsNullOrWhiteSpace(ext)) return null;
            string nev = ext.StartsWith(".") ? ext : "." + ext;
            SHFILEINFO info = new SHFILEINFO();
            uint flags = SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | (size == SystemIconSize.Small ? SHGFI_SMALLICON : SHGFI_LARGEICON);
            try
            {
                SHGetFileInfo(nev, FILE_ATTRIBUTE_NORMAL, ref info, (uint)Marshal.SizeOf(info), flags);
            }
            catch (DllNotFoundException)
            {
                return null;
            }
            catch (EntryPointNotFoundException)
            {
                return null;
            }
            if (info.hIcon == IntPtr.Zero) return null;
            // The shell's handle is copied into a managed icon and then given back.
            Icon ic = (Icon)Icon.FromHandle(info.hIcon).Clone();
            DestroyIcon(info.hIcon);
            return ic;
        }
    }
}
