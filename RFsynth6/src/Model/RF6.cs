/*
 * Decodes received frames for RF3000-family units into the shared HardwareBase readings plus four
 * EUT values. HandleMsg first drops frames with a wrong start or stop byte, then dispatches on the
 * message code in task[2] to one handler. Each handler writes its fields under the inherited
 * _locker, and the byte and double setters notify only when a value changes; HardwareWrapper
 * forwards those events to views. The version handler is what ends HardwareWrapper.GetSystemInfo's
 * retry loop, which polls the raw version field until it is no longer empty.
 */
using I2CWrapper;
using Utility;
using System;

namespace RFsynth6.Model
{
    /// <summary>
    /// Model for RF3000-family units: decodes serial, type and version, converter and probe
    /// readings, status and the EUT values.
    /// </summary>
    public class RF6 : HardwareBase
    {
        private double eutA;
        private double eutB;
        private double eutC;
        private double eutD;
        /// <summary>
        /// Validation runs before dispatch, so no handler sees a frame with a bad start or stop
        /// byte. The handlers then read fixed positions, up to task[17] in 0xC5, without checking
        /// task[1], so they depend on frames being that long.
        /// </summary>
        internal override void HandleMsg(byte[] task)
        {
            if (ReceivedInvalidMessage(task)) return;

            switch (task[2])
            {
                case 0x10:
                    Handle0x10(task);
                    break;
                case 0x11:
                    Handle0x11(task);
                    break;
                case 0x12:
                    Handle0x12(task);
                    break;
                case 0xc0:
                    Handle0xC0(task);
                    break;
                case 0xc1:
                    Handle0xC1(task);
                    break;
                case 0xc3:
                    Handle0xC3(task);
                    break;
                case 0xc4:
                    Handle0xC4(task);
                    break;
                case 0xc5:
                    Handle0xC5(task);
                    break;
                case 0xca:
                    Handle0xCA(task);
                    break;
                // Unknown codes are logged as two lowercase hex digits, e.g. 0x3f, and the frame
                // is then dropped.
                default:
                    DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Debug, DebugQueue.DiagSource.PC, "HandleMsg", "unknown code :"+ string.Format("0x{0:x2} ; ", task[2]) + I2cInterface.ByteArrayToString(task));
                    break;
            }
        }
        private void Handle0x10(byte[] task)
        {
            Console.WriteLine("RF6: Handle0x10");
            int hytp = task[3];
            if (hytp != 0xc3)
            {
            }
            int hydt = task[4];

        }
        private void Handle0x11(byte[] task)
        {
            Console.WriteLine("RF6: Handle0x11");
        }
        /// <summary>
        /// The serial is eight single-byte characters from task[3] to task[10]. SerialNumber and
        /// SerialUpdateTime are set together under the lock, so a reader holding it never sees a
        /// new serial paired with an old time.
        /// </summary>
        private void Handle0x12(byte[] task)
        {
            Console.WriteLine("RF6: Handle0x12");
            string serial = String.Empty;
            for (int i = 3; i < 11; i++) serial += (Char)task[i];
            lock (_locker)
            {
                SerialNumber = serial;
                SerialUpdateTime = DateTime.Now;
            }
        }
        private void Handle0xC0(byte[] task)
        {
            Console.WriteLine("RF6: Handle0xC0");
            // A bit set in both task[3] and task[4] is only logged, and decoding still continues
            // from task[3].
            if ((task[3] & task[4]) > 0)
            {
                DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Debug, DebugQueue.DiagSource.PC, "Handle0xC0", String.Format("Invalid Htyp : {0} , {1} ;", task[3], task[4]) + I2cInterface.ByteArrayToString(task));
            }

            // Codes 1 to 4 map to the four RF types, and any other value sets Unknown and logs the
            // frame. Description is assigned outside the lock and notifies even when it is
            // unchanged.
            switch (task[3])
            {
                case 1:
                    Description = DalrotroHardwareType.RF3000mk1;
                    break;
                case 2:
                    Description = DalrotroHardwareType.RF3000mk2;
                    break;
                case 3:
                    Description = DalrotroHardwareType.RFIC4_6;
                    break;
                case 4:
                    Description = DalrotroHardwareType.RF6000;
                    break;
                default:
                    Description = DalrotroHardwareType.Unknown;
                    DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Debug, DebugQueue.DiagSource.PC, "Handle0xC0", String.Format("Unknown hytp : {0} , ", task[3]) + I2cInterface.ByteArrayToString(task));
                    break;
            }
            // These barriers pair with the ones in GetSystemInfo, which keeps resending its
            // request while the raw volatile version field is still empty.
            System.Threading.Thread.MemoryBarrier();
            lock (_locker)
            {
                // Unlike LETIS, RF6 frames carry the version in bytes 6 and 7.
                SoftwareVersion = String.Format("{0}.{1}", task[6], task[7]);
                SoftwareVersionUpdateTime = DateTime.Now;
            }
            System.Threading.Thread.MemoryBarrier();

        }
        /// <summary>
        /// One frame updates nine readings and a timestamp under a single lock; bytes 5, 9, 10 and
        /// 11 are not read. A fresh timestamp almost always differs from the last, so
        /// LastUpdateTimeDAC notifies even when no byte setter did.
        /// </summary>
        private void Handle0xC1(byte[] task)
        {
            Console.WriteLine("RF6: Handle0xC1");
            lock (_locker)
            {
                // Probe reading is task[13] high and task[14] low, e.g. 0x01, 0x2C gives 300.
                Double measurement = (task[13] << 8) + task[14];
                Ctrl = task[3];
                Attribute = task[4];
                RawModulePower = task[6];
                RawMsbDac = task[7];
                RawLsbDac = task[8];
                Feedback = task[12];
                RawMsbPrb = task[13];
                RawLsbPrb = task[14];
                RawMeasuredFactor = measurement;
                LastUpdateTimeDAC = DateTime.Now;
            }
        }
        /// <summary>
        /// Attribute comes from task[6] here but from task[4] in 0xC1, so whichever frame arrives
        /// last sets it.
        /// </summary>
        private void Handle0xC3(byte[] task)
        {
            Console.WriteLine("RF6: Handle0xC3");
            lock (_locker)
            {
                Attribute = task[6];
                C3CS2 = task[7];
                LastUpdateStatusAndHardwareType = DateTime.Now;
            }
        }
        private void Handle0xC4(byte[] task)
        {
            Console.WriteLine("RF6: Handle0xC4");
            lock (_locker) { StatusFlag = task[3]; }
        }
        /// <summary>
        /// Only the four EUT values are stored. HardwareWrapper forwards their change events, and
        /// its getters for them work only while the model is RF6.
        /// </summary>
        private void Handle0xC5(byte[] task)
        {
            Console.WriteLine("RF6: Handle0xC5");
            lock (_locker)
            {
                Double msb = task[3];
                Double lsb = task[6];
                Double vfactor = task[7];
                Double mdac = task[16];
                Double ldac = task[17];
                // Each EUT value is little-endian in hundredths, e.g. task[8]=0xE8 and
                // task[9]=0x03 give 1000/100 = 10.00.
                EutA = (task[8] + ((task[9] << 8))) / 100.0;
                EutB = (task[10] + ((task[11] << 8))) / 100.0;
                EutC = (task[12] + ((task[13] << 8))) / 100.0;
                EutD = (task[14] + ((task[15] << 8))) / 100.0;
            }
        }
        /// <summary>
        /// The value is computed before the lock because it reads only the frame. For example, 0x01
        /// and 0xF4 give 256 + 244 = 500.
        /// </summary>
        private void Handle0xCA(byte[] task)
        {
            Console.WriteLine("RF6: Handle0xCA");
            // Same big-endian probe value as in 0xC1, but taken from bytes 3 and 4.
            double measurement = (task[3] << 8) + task[4];
            lock (_locker)
            {
                RawMsbPrb = task[3];
                RawLsbPrb = task[4];
                RawMeasuredFactor = measurement;
            }
        }

        /// <summary>
        /// Returns true to drop the frame. task[1] is read before the length check, so at least two
        /// bytes must be present. For example, task[1] = 8 puts the stop byte at index 9, which
        /// needs a frame of ten or more bytes.
        /// </summary>
        private bool ReceivedInvalidMessage(byte[] task)
        {
            if (task[0] != I2CInterface.START_BYTE)
            {
                DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Debug, DebugQueue.DiagSource.PC, "ReceivedInvalidMessage", "Invalid first byte : " + I2cInterface.ByteArrayToString(task));
                return true;

            }
            // The stop byte 0x04 sits at index task[1]+1; a frame too short for it is rejected.
            if (task[1] + 1 >= task.Length || task[task[1] + 1] != I2CInterface.END_BYTE)
            {
                DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Debug, DebugQueue.DiagSource.PC, "ReceivedInvalidMessage", "Invalid stop byte : " + I2cInterface.ByteArrayToString(task));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Leaves Initialised false and sets up nothing else.
        /// </summary>
        public RF6() // for compile time definitions only
        {
            Initialised = false;
        }

        /// <summary>
        /// Neither port nor i2cWrapper is stored; the instance is only marked initialised, and
        /// HardwareWrapper sends requests through its own interface.
        /// </summary>
        public RF6(byte port, I2CInterface i2cWrapper)
        {
            Initialised = true;
        }

        /// <summary>
        /// Only clears Initialised; releasing the bus is left to HardwareWrapper.Dispose.
        /// </summary>
        public void Dispose()
        {
            if (Initialised)
            {
                Initialised = false;
            }
        }
        /// <summary>
        /// The doubles are compared exactly, so any change in the hundredths, e.g. 10.00 to 10.01,
        /// raises a notification.
        /// </summary>
        public double EutA
        {
            get { return eutA; }
            set
            {
                if (value != eutA)
                {
                    eutA = value;
                    RaisePropertyChanged("EutA");
                }
            }
        }
        public double EutB
        {
            get { return eutB; }
            set
            {
                if (value != eutB)
                {
                    eutB = value;
                    RaisePropertyChanged("EutB");
                }
            }
        }
        public double EutC
        {
            get { return eutC; }
            set
            {
                if (value != eutC)
                {
                    eutC = value;
                    RaisePropertyChanged("EutC");
                }
            }
        }
        public double EutD
        {
            get { return eutD; }
            set
            {
                if (value != eutD)
                {
                    eutD = value;
                    RaisePropertyChanged("EutD");
                }
            }
        }
    }
}
