/*
 * Declares the native entry points of a USB-to-I2C adapter library, a few kernel32 and user32
 * calls and raw port I/O, plus plain structs for docks, users, traces and dosimeter records.
 * Devices are listed by filling an LPDEVINFOGDI through DAPI_GetDeviceInfo, then opened by
 * instance index or serial ID. The Int32 those open calls return is the handle type that the
 * detect, digital I/O, I2C, debug and close calls take. I2C transfers travel in a Ti2ctrans passed
 * by reference, so its inline buffer is read and written in place. None of the structs hold logic,
 * and their array fields start out null.
 */
using System;
using System.IO;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security;
using System.Text;


namespace I2CWrapper
{
    /// <summary>
    /// The three axis values are unsigned 64-bit and cannot go negative; the four byte fields range
    /// 0 to 255, and nothing here limits the percentage fields to 100.
    /// </summary>
    public struct dosidatavalues
    {
        public UInt64 xval;
        public UInt64 yval;
        public UInt64 zval;
        public byte overloadpct;
        public byte overXpct;
        public byte overYpct;
        public byte overZpct;
    }


    /// <summary>
    /// Because data is a fixed buffer, its 64 bytes sit inline and the whole struct is blittable,
    /// so DAPI_ReadI2c and DAPI_WriteI2c can work on the caller's copy in place; reading or writing
    /// data needs an unsafe context.
    /// </summary>
    public struct Ti2ctrans
    {
        public Byte transtype;
        public Byte slvdevaddr;
        public UInt16 wmemory;
        /// <summary>
        /// The struct carries at most 64 payload bytes, so a wcount above 64 describes more data
        /// than this buffer holds.
        /// </summary>
        public UInt16 wcount;
        unsafe public fixed Byte data[64];   // fixed array allows unsafe prt arith
    }


    /// <summary>
    /// Sequential layout with a 9-byte inline array gives 10 bytes per entry; the marshaller copies
    /// exactly SizeConst bytes, so a managed SerialID shorter than 9 elements makes marshalling
    /// throw.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LPDEVINFO
    {
        public byte byInstance;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public Byte[] SerialID; //0-7 are device ID, 8 just becomes null to create a readable string
    };
    /// <summary>
    /// Eight instance and serial pairs in sequence, 80 bytes in total, filled by DAPI_GetDeviceInfo
    /// through a ref parameter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LPDEVINFOGDI
    {
        public byte byInstance1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public Byte[] SerialID1;
        public byte byInstance2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public Byte[] SerialID2;
        public byte byInstance3;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public Byte[] SerialID3;
        public byte byInstance4;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public Byte[] SerialID4;
        public byte byInstance5;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public Byte[] SerialID5;
        public byte byInstance6;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public Byte[] SerialID6;
        public byte byInstance7;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public Byte[] SerialID7;
        public byte byInstance8;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public Byte[] SerialID8;
    };

    /// <summary>
    /// Being abstract with only internal static externs, the class is used through its type name
    /// from this assembly. SuppressUnmanagedCodeSecurity skips the per-call permission stack walk,
    /// and the InheritanceDemand requires any subclass to hold unmanaged-code permission; these
    /// code access security attributes only matter on runtimes that enforce them.
    /// </summary>
    [SuppressUnmanagedCodeSecurity,
    SecurityPermission(SecurityAction.InheritanceDemand, UnmanagedCode = true),
    SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
    public abstract class clUSBI2C
    {

        #region | DLL Import |

        // get version information
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern Int16 DAPI_GetDllVersion();
        /// <summary>
        /// SetLastError on every import here lets callers read the native error with
        /// Marshal.GetLastWin32Error right after a failing call, before another interop call
        /// overwrites it.
        /// </summary>
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern Int16 DAPI_GetDriverVersion();

        // Direct and Indirect Acces I/O: device list, device binding, port config
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern Byte DAPI_GetDeviceCount(String str);
        /// <summary>
        /// A bool return uses default marshalling as a 4-byte Win32 BOOL, so any non-zero native
        /// result reads as true.
        /// </summary>
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        unsafe internal static extern bool DAPI_DetectDevice(Int32 handle);
        /// <summary>
        /// The struct is marshalled in and back out, so the eight pairs land in the caller's
        /// variable; the Byte result comes back separately.
        /// </summary>
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        unsafe internal static extern Byte DAPI_GetDeviceInfo(String str,
            ref LPDEVINFOGDI pDevInfoGdi);
        /// <summary>
        /// pDevInstance goes across as a raw pointer, so the memory behind it belongs to the
        /// caller; InstanceIndex is one byte, 0 to 255.
        /// </summary>
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern Int32 DAPI_OpenDeviceInstance(IntPtr pDevInstance, Byte InstanceIndex);

        /// <summary>
        /// Both strings are marshalled with CharSet.Auto, which is Unicode on current Windows.
        /// </summary>
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern Int32 DAPI_OpenDeviceBySerialId(String str, String serialID);
        /// <summary>
        /// The DLL writes the serial ID into memory the caller supplies through pSerialId; nothing
        /// here sizes, allocates or frees that buffer.
        /// </summary>
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        unsafe internal static extern bool DAPI_GetSerialId(Int32 handle, IntPtr pSerialId);

        /// <summary>
        /// Takes the Int32 handle produced by DAPI_OpenDeviceInstance or DAPI_OpenDeviceBySerialId.
        /// </summary>
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool DAPI_CloseDeviceInstance(int iHandle);

        // digital I/O
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool DAPI_ConfigIoPorts(int iHandle, int iState);
        /// <summary>
        /// Unlike DAPI_WriteIoPorts, which receives its values directly, this call writes the port
        /// state through a caller-owned pointer.
        /// </summary>
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool DAPI_ReadIoPorts(int iHandle, IntPtr byState);
        /// <summary>
        /// iState and iOutMask are both passed by value as separate unsigned 32-bit values.
        /// </summary>
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        unsafe internal static extern bool DAPI_WriteIoPorts(int iHandle, uint iState, uint iOutMask);

        //i2c
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern Int32 DAPI_ReadI2c(int iHandle, ref Ti2ctrans COMMAND);
        /// <summary>
        /// Takes the same ref Ti2ctrans as DAPI_ReadI2c; since the blittable struct is passed by
        /// reference, any field the DLL changes is visible to the caller afterwards.
        /// </summary>
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern Int32 DAPI_WriteI2c(int iHandle, ref Ti2ctrans COMMAND);

        /// <summary>
        /// The configuration is written through state, a pointer the caller must own for the
        /// duration of the call.
        /// </summary>
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        unsafe internal static extern Boolean DAPI_GetIoConfig(Int32 handle, IntPtr state);

        // utility function
        [DllImport("usbi2cio.dll", CharSet = CharSet.Auto, SetLastError = true)]
        unsafe internal static extern Int32 DAPI_ReadDebugBuffer(StringBuilder str,
            Int32 handle, Int32 length);




        #endregion | DLL Import

    }





///================================================================================================

    /// <summary>
    ///     Wraps some methods in kernel32.dll and user32.dll
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class NativeMethods
    {
        /// <summary>
        /// 0x80000000 is above int.MaxValue, so unchecked wraps it to int.MinValue, -2147483648,
        /// which keeps the same 32-bit pattern the Win32 flag uses.
        /// </summary>
        internal const int GENERIC_READ = unchecked((int)0x80000000);

        /// <summary>
        ///     Provides a <see cref="SafeHandle"/> for the newly opened file.
        /// </summary>
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern MySafeFileHandle CreateFile(
            string fileName, int dwDesiredAccess,
            FileShare dwShareMode, IntPtr securityAttrs_MustBeZero,
            FileMode dwCreationDisposition, int dwFlagsAndAttributes,
            IntPtr hTemplateFile_MustBeZero);

        /// <summary>
        /// The int result is a Win32 BOOL, where zero means failure; bytes must hold at least
        /// numBytesToRead bytes, and numBytesRead can come back smaller than requested.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        internal static extern int ReadFile(
            MySafeFileHandle handle, byte[] bytes,
            int numBytesToRead, out int numBytesRead,
            IntPtr overlapped_MustBeZero);

        /// <summary>
        /// The reliability contract lets this run inside a constrained execution region such as a
        /// SafeHandle release routine; it takes the raw IntPtr rather than a MySafeFileHandle.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        internal static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        ///     We call this function to tell Windows the application provides its own high DPI awareness, rather than letting
        ///     the OS manage. We do this because the OS doesn't get it right.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern bool SetProcessDPIAware();
    }

    //-------------
    //| Time structs |
    //-------------
    public struct QPCCast
    {
        public UInt64 LowPart;
        public UInt64 HighPart;
    };

    /// <summary>
    /// The three byte arrays are references, so copying a TDock shares the same IPAddress,
    /// SubNetMask and DefaultGateway arrays; handle is Int32, matching what the DAPI open calls
    /// return.
    /// </summary>
    public struct TDock
    {
        public Byte connection;
        public String DevaID;
        public string localname;
        public string serial;
        public String numericID;
        public string stringID;
        public string IPA;
        public string notes;
        public Int32 handle;
        public byte[] IPAddress;
        public byte[] SubNetMask;
        public byte[] DefaultGateway;
    }

}

/// <summary>
/// ===========================================================================
/// PortAccess
/// ===========================================================================
/// </summary>
/// 
namespace I2CWrapper
{
    /// <summary>
    /// Output and Input are managed names bound through EntryPoint to Out32 and Inp32; the ushort
    /// address spans ports 0 to 65535 and each call moves one byte. Without SetLastError,
    /// GetLastWin32Error says nothing about these calls.
    /// </summary>
    public class PortAccess
    {
        [DllImport("inpout32.dll", EntryPoint = "Out32")]
        public static extern void Output(ushort adress, byte value);

        [DllImport("inpout32.dll", EntryPoint = "Inp32")]
        public static extern Byte Input(ushort adress);
    }
}

/// <summary>
/// ===========================================================================
/// I2CWrapper - general
/// ===========================================================================
/// </summary>
/// 
namespace I2CWrapper
{
    /// <summary>
    /// ===========================================================================
    /// device interface - general data structures
    /// ===========================================================================
    /// </summary>
    /// 



    public struct tsinglering
    {
        /// <summary>
        /// The same three bytes open Tdosidata, where they are declared in the order dock, stem,
        /// port.
        /// </summary>
        public byte port;
        public byte stem;
        public byte dock;
    }




    /// <summary>
    /// id is a single byte, so at most 256 distinct values.
    /// </summary>
    public struct Tusb
    {
        public byte id;
        public string name;
    }

}

namespace I2CWrapper
{
    /// <summary>
    /// whdosageactionlevel and fcdosageactionlevel share their names and double type with fields in
    /// dosirecord; in a default instance every string here is null, not empty.
    /// </summary>
    public struct TUsertype
    {
        public string firstname;
        public string department;
        public string notes;
        public string pin;
        public string lastname;
        public string shortid;
        public string fullname;
        public string serialnumber;
        public string telno;
        public string preferredcolour;
        public string preferredstemsize;
        public byte stem;
        public byte dataspec;
        public bool usingb;
        public bool activated;
        public bool activatecurrent;
        public string completename;
        public double whdosageactionlevel;
        public double fcdosageactionlevel;
        public int uploadretries;
    }
    /// <summary>
    /// In a default instance all four DateTime fields hold DateTime.MinValue and the strings are
    /// null.
    /// </summary>
    public struct UserHSE
    {
        public string name;
        public System.DateTime startdate;
        public System.DateTime enddate;
        public System.DateTime uploaddate;
        public double hse;
        public double cdvmsec2;
        public string datafile;
        public string usernote;
        public string dosifileheader;
        public int ctr;
        public System.DateTime durationtime;
    }

    public struct UserHSEDayReport
    {
        public double hsetotal;
        public double cdvmsec2total;
        public System.DateTime datereport;
    }

    /// <summary>
    /// Every value, the cumulative one included, is held as a string, so any arithmetic needs
    /// parsing first.
    /// </summary>
    public struct Tview
    {
        public string Batstatus;
        public string Serialnumber;
        public string Name;
        public string CumulativeValue;
        public string Upload;
        public string HAVstatus;
    }
}

namespace I2CWrapper
{
    /// <summary>
    /// data, hsepoint, cumo, oload and seconds are separate arrays; noofrecords sits beside them
    /// but nothing here ties it to their lengths, so indexing must respect both.
    /// </summary>
    public struct Tarchtrace
    {
        public string shortID;
        public string text;
        public string caption;
        public TDateTime starto;
        public float[] data;
        public float[] hsepoint;
        public float[] cumo;
        public byte[] oload;
        public UInt32[] seconds;
        public float a8result;
        public float checka8result;
        public int noofrecords;
    }
}

namespace I2CWrapper
{
    /// <summary>
    /// Same parallel-array shape as Tarchtrace, with load in place of oload and no seconds array;
    /// noofrecords is likewise not tied to the array lengths.
    /// </summary>
    public struct ttrace
    {
        public float[] data;
        public float[] cumo;
        public float[] hsepoint;
        public byte[] load;
        public TDateTime starto;
        public int noofrecords;
        public float a8result;
    }
}



namespace I2CWrapper
{
    /// <summary>
    /// OvldX to OvldXYZ are UInt16, up to 65535, wider than the byte overload fields of
    /// dosidatavalues; num1secresults, numptspacket and datamaxtime are UInt64 and cannot go
    /// negative.
    /// </summary>
    public struct dosirecord
    {
        public byte stem;
        public byte status;
        public byte battery;
        public byte dataflag;
        public byte dataspec;
        public string serialnumber;
        public string shortID;
        public string text;
        public string longtext;
        public string softwareversion;
        public string colour;
        public bool locked;
        public double cumulative;
        public double CDV;
        public double HSE;
        public double cumX;
        public double cumY;
        public double cumZ;
        public System.UInt64 num1secresults;
        public System.UInt64 numptspacket;
        public System.UInt64 datamaxtime;
        public System.DateTime starttime;
        public System.DateTime currenttime;
        public System.DateTime stoptime;
        public System.DateTime calibdate;
        public System.DateTime dockinserttime;
        public System.DateTime trickleswitchtime;
        public bool MDchX;
        public bool MDchY;
        public bool MDchZ;
        public bool MDStoreRawData;
        public bool MDStraightthroughFilter;
        public bool MDWHFilter;
        public bool MDWBFilter;
        public bool MDxyzcombined;
        public bool MDxyzseperately;
        public System.UInt16 OvldX;
        public System.UInt16 OvldY;
        public System.UInt16 OvldZ;
        public System.UInt16 OvldXYZ;
        public bool recentlycharged;
        public double whdosageactionlevel;
        public double fcdosageactionlevel;
        public string serialrefnumber;
        public string lastserialnumber;
        public int serialreffaults;
        public bool deviceok;
        public bool devicefault;
        public bool tricklecharge;
        public bool fastcharge;
        public bool logging;
        public bool justinserted;
        public bool alreadydisplayed;
        public int longtextfaults;
        public int dferrors;
        public byte lastbatteryvalue;
        public System.DateTime epsdate;
        public int ebs;
    }

    /// <summary>
    /// dockinserttime and trickleswitchtime share their names and DateTime type with fields in
    /// dosirecord.
    /// </summary>
    public struct dosiserialidvalues
    {
        public string serialid;
        public System.DateTime dockinserttime;
        public System.DateTime trickleswitchtime;
    }

    public struct dosifirstreadvalues
    {
        public string serialnumber;
        public System.DateTime firstregistereddate;
    }

    public struct dositransitionvalues
    {
        public string serialnumber;
        public byte batterystatus;
        public System.DateTime transitiontime;
        public byte port;
        public string dockserialnumber;
        public int eventtype;
    }

    /// <summary>
    /// Sequential layout applies, but data is an array reference with no MarshalAs size, so only
    /// dock, stem and port have fixed size; copying the struct shares one data array.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Tdosidata
    {
        public Byte dock;
        public Byte stem;
        public Byte port;
        public byte[] data;
    };
}
