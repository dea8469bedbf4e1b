/*
 * Decodes frames from LETIS hardware into the shared HardwareBase properties. HandleMsg first
 * checks the start byte and the end byte at the position given by the length byte. It then
 * dispatches on the command byte to one handler per reply type: serial number, hardware type with
 * firmware version, hardware type with C1CS1 and Range, or status flag. Serial, version, C1CS1,
 * Range and status are written under _locker, the lock the wrapper's startup loop also takes.
 */
using I2CWrapper;
using Utility;
using System;

namespace RFsynth6.Model
{
    public class Letis : HardwareBase
    {
        private byte c1CS1;
        private byte range;


        public Letis() // for compile time definitions only
        {
            Initialised = false;
        }

        public Letis(byte port, I2CInterface i2cWrapper)
        {
            Initialised = true;
        }

        public void Dispose()
        {
            if (Initialised)
            {
                Initialised = false;
            }
        }

        public byte C1CS1
        {
            get { return c1CS1; }
            set
            {
                if (value != c1CS1)
                {
                    c1CS1 = value;
                    RaisePropertyChanged("C1CS1");
                }
            }
        }
        public byte Range
        {
            get { return range; }
            set
            {
                if (value != range)
                {
                    range = value;
                    RaisePropertyChanged("Range");
                }
            }
        }

        /// <summary>
        /// Frame layout as read here: index 0 is the start byte, index 1 a count n with the end
        /// byte at n+1, index 2 the command, and the payload starts at index 3. For example, n = 8
        /// puts the end byte at index 9. Command bytes with no case are ignored without any log.
        /// </summary>
        internal override void HandleMsg(byte[] task)
        {
            if (ReceivedInvalidMessage(task)) return;

            switch (task[2])
            {
                case 0x12:
                    Handle0x12(task);
                    break;
                case 0xc0:
                    Handle0xC0(task);
                    break;
                case 0xc1:
                    Handle0xC1(task);
                    break;
                case 0xc4:
                    Handle0xC4(task);
                    break;
            }
        }
        /// <summary>
        /// Builds the serial from the eight bytes at indices 3 to 10, each cast straight to a char,
        /// so the frame must hold at least 11 bytes. The serial and its update time are set
        /// together under the lock.
        /// </summary>
        private void Handle0x12(byte[] task)      /// SerialNumber
        {
            Console.WriteLine("LETIS: Handle0x12");
            string serial = String.Empty;
            for (int i = 3; i < 11; i++) serial += (Char)task[i];
            lock (_locker)
            {
                SerialNumber = serial;
                SerialUpdateTime = DateTime.Now;
            }
        }
        private void Handle0xC0(byte[] task)    /// HardwareType and SoftwareVersion
        {
            Console.WriteLine("LETIS: Handle0xC0");
            // Logs when the two type bytes share any set bit, but decoding goes on. For example, 1
            // and 2 give 1 & 2 = 0 and pass quietly, while 3 and 1 give 1 and are logged.
            if ((task[3] & task[4]) > 0)
            {
                DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Debug, DebugQueue.DiagSource.Letis, "Handle0xC0", String.Format("Invalid Htyp : {0} , {1} ;", task[3], task[4]) + I2cInterface.ByteArrayToString(task));
            }

            // Type codes 1 to 4 choose the description, and any other code sets Unknown and is
            // logged. Description is written outside _locker.
            switch (task[3])
            {
                case 1: Description = DalrotroHardwareType.LETIS; break;
                case 2: Description = DalrotroHardwareType.RF915B; break;
                case 3: Description = DalrotroHardwareType.RF920B; break;
                case 4: Description = DalrotroHardwareType.RF925B; break;
                default:
                    Description = DalrotroHardwareType.Unknown;
                    DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Debug, DebugQueue.DiagSource.Letis, "Handle0xC0", String.Format("Unknown hytp : {0} , ", task[3]) + I2cInterface.ByteArrayToString(task));
                    break;
            }
            lock (_locker)
            {
                // The version text is the two bytes written as decimal numbers, so 2 and 14 give
                // "2.14". Setting a value here is what ends the wrapper's GetSystemInfo retry
                // loop.
                SoftwareVersion = String.Format("{0}.{1}", task[5], task[6]);
                SoftwareVersionUpdateTime = DateTime.Now;
            }
        }
        /// <summary>
        /// Uses the same type check and mapping as Handle0xC0, then bytes 5 and 6 become C1CS1 and
        /// Range, which notify only when they change.
        /// </summary>
        private void Handle0xC1(byte[] task)    /// HardwareType, C1CS1 and Range
        {
            Console.WriteLine("LETIS: Handle0xC1");
            if ((task[3] & task[4]) > 0)
            {
                DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Debug, DebugQueue.DiagSource.Letis, "Handle0xC1", String.Format("Invalid Htyp : {0} , {1} ;", task[3], task[4]) + I2cInterface.ByteArrayToString(task));
            }

            switch (task[3])
            {
                case 1: Description = DalrotroHardwareType.LETIS; break;
                case 2: Description = DalrotroHardwareType.RF915B; break;
                case 3: Description = DalrotroHardwareType.RF920B; break;
                case 4: Description = DalrotroHardwareType.RF925B; break;
                default:
                    Description = DalrotroHardwareType.Unknown;
                    DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Debug, DebugQueue.DiagSource.Letis, "Handle0xC1", String.Format("Unknown hytp : {0} , ", task[3]) + I2cInterface.ByteArrayToString(task));
                    break;
            }
            lock (_locker)
            {
                C1CS1 = task[5];
                Range = task[6];
            }
        }
        private void Handle0xC4(byte[] task)    /// Status Flag
        {
            Console.WriteLine("LETIS: Handle0xC4");
            lock (_locker) { StatusFlag = task[3]; }
        }

        /// <summary>
        /// Returns true to reject the frame and logs which check failed. The start byte is checked
        /// before the end byte.
        /// </summary>
        private bool ReceivedInvalidMessage(byte[] task)
        {
            if (task[0] != I2CInterface.START_BYTE)
            {
                DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Debug, DebugQueue.DiagSource.Letis, "ReceivedInvalidMessage", "Invalid first byte : " + I2cInterface.ByteArrayToString(task));
                return true;

            }
            // An array too short for index task[1]+1 is rejected too.
            if (task[1] + 1 >= task.Length || task[task[1] + 1] != I2CInterface.END_BYTE)
            {
                DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Debug, DebugQueue.DiagSource.Letis, "ReceivedInvalidMessage", "Invalid stop byte : " + I2cInterface.ByteArrayToString(task));
                return true;
            }
            return false;
        }
    }
}
