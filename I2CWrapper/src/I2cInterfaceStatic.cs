/*
 * Static helpers used beside the per-dock class. NumberOfDocks asks the driver how many devices
 * are connected. If the driver DLL is missing, it shows a message box once, sets
 * ignoreDriverFailure and returns 0, so later calls return 0 without the box. The two formatters
 * write each byte as lowercase two-digit hex: {0x01, 0xAB} gives "01ab" and "01,ab,", the second
 * in the comma-separated form TxString parses.
 */
using System;
using System.Text;
using Microsoft.Win32.SafeHandles;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Net.NetworkInformation;

namespace I2CWrapper
{
    public static class I2cInterface
    {
        static bool ignoreDriverFailure;

        public static int NumberOfDocks()
        {

            try
            {
                return clUSBI2C.DAPI_GetDeviceCount("UsbI2cIo");
            }
            catch (DllNotFoundException e)
            {
                if (ignoreDriverFailure)
                {
                    return 0;
                }
                
                System.Windows.MessageBox.Show(
                    "DeVaSys_UsbI2cIo_Drivers must be installed\nto control a dock\nApplication can only be used to review stored data\nand configure user information\n"
                    + e.Message, "No USB driver found", System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Hand);
                ignoreDriverFailure = true;
                return 0;
            }
        }

        static public string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        static public string ByteArrayToFormattedString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 3);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2},", b);
            return hex.ToString();
        }
    }
}
