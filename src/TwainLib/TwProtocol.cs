using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Windows.Forms;


namespace TwainLib {
    /// <summary>
    /// Twain protocol version
    /// </summary>
    public class TwProtocol {
        public const short Major = 1; 
        public const short Minor = 9;
    }

    /// <summary>
    /// Identifies source, application, and the messages that software exchanges
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=2)]
    internal class TwIdentity {
        public IntPtr Id;								// unique number (handle) or 0 if unavailable
        public TwVersion Version;						// Major&Minor version, language, country, info
        public short ProtocolMajor;						// APP_PROTOCOLMAJOR, DS_PROTOCOLMAJOR
        public short ProtocolMinor;						// APP_PROTOCOLMINOR, DS_PROTOCOLMINOR
        public int SupportedGroups;						// DF_DG flags
        /// <summary>
        /// Fixed 34-character inline buffers, so longer names are cut off during marshaling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
        public string Manufacturer;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
        public string ProductFamily;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 34)]
        public string ProductName;
    }

    /// <summary>
    /// Display the source's user interface, or hide it
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=2)]
    internal class TwUserInterface {
        public short ShowUI;							// TRUE to show UI rather than just displaying it
        public short ModalUI;							// Machine is modal while displaying its UI
        public IntPtr ParentHand;						// HWND of application's window
    }

    /// <summary>
    /// Provides the result of the last operation
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=2)]
    internal class TwStatus {
        /// <summary>
        /// Read after a call fails, to see why it failed.
        /// </summary>
        public short ConditionCode;						// Some TWON code
        public short Reserved;							// Must be zero
    }

    /// <summary>
    /// Image information is used to describe the physical attributes (height, width, bits per pixel, etc) of the image being transferred.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=2)]
    internal class TwImageInfo {
        public int XResolution;
        public int YResolution;
        public int ImageWidth;							// -1 if unknown
        public int ImageLength;							// -1 if unknown
        public short SamplesPerPixel;
        /// <summary>
        /// Always eight entries, one per possible sample, whatever SamplesPerPixel says.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
        public short[] BitsPerSample;
        public short BitsPerPixel;
        public short Planar;
        public short PixelType;
        public short Compression;
    }

}
