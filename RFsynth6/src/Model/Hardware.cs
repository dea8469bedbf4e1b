/*
 * Holds the last values read from an attached synthesiser board and republishes them for data
 * binding. HardwareBase stores the decoded bytes and raises change notifications. A subclass,
 * chosen by hardware type, overrides HandleMsg to fill those properties from received frames.
 * HardwareWrapper builds that subclass and hands it to a ProducerConsumerQueue and a PollSerial
 * poller, then forwards the subclass's change events under its own property names. Its constructor
 * blocks until a hardware-type and firmware-version request has been answered or has run out of
 * retries, and HardwareBase._locker is the lock the decoding side and that startup loop share.
 */
using I2CWrapper;
using MvvmHelper;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Threading;

namespace RFsynth6.Model
{

    /// <summary>
    /// Base state store for one board. The byte, double and DAC/status time properties notify only
    /// when the value really changes. Description, SerialNumber, SerialUpdateTime, SoftwareVersion
    /// and SoftwareVersionUpdateTime notify on every set, so a repeated identical reply still
    /// reaches listeners.
    /// </summary>
    public class HardwareBase : ObservableObject
    {
        private bool initialised;
        private int handle;
        /// <summary>
        /// Public so the wrapper's startup loop and the subclass decoders serialise on the same
        /// object; decoders write serial, version and data bytes while holding it.
        /// </summary>
        public readonly Object _locker = new Object();

        private DalrotroHardwareType description;
        private string serialNumber;
        private DateTime serialUpdateTime;
        private DateTime softwareVersionUpdateTime;
        /// <summary>
        /// Public and volatile so GetSystemInfo can read the field directly under _locker and see a
        /// value written on another thread; the SoftwareVersion property writes this same field.
        /// </summary>
        public volatile string softwareVersion;
        private byte ctrl;
        private byte c3CS2;
        private byte statusFlag;
        private byte attribute;
        private byte rawModulePower;
        private byte rawMsbDac;
        private byte rawLsbDac;
        private byte feedback;
        private byte rawMsbPrb;
        private byte rawLsbPrb;
        private DateTime lastUpdateTimeDAC;
        private DateTime lastUpdateStatusAndHardwareType;
        private double rawMeasuredFactor;

        public DalrotroHardwareType Description
        {
            get { return description; }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }
        public string SerialNumber
        {
            get { return serialNumber; }
            set
            {
                serialNumber = value;
                RaisePropertyChanged("SerialNumber");
            }
        }
        public DateTime SerialUpdateTime
        {
            get { return serialUpdateTime; }
            set
            {
                serialUpdateTime = value;
                RaisePropertyChanged("SerialUpdateTime");
            }
        }
        public string SoftwareVersion
        {
            get { return softwareVersion; }
            set
            {
                softwareVersion = value;
                Utility.DebugQueue.Instance.Add(Utility.DebugQueue.DiagDebugType.Debug, Utility.DebugQueue.DiagSource.Model, "HardwareBase", "Raise SoftwareVersion");
                RaisePropertyChanged("SoftwareVersion");
            }
        }
        public DateTime SoftwareVersionUpdateTime
        {
            get { return softwareVersionUpdateTime; }
            set
            {
                softwareVersionUpdateTime = value;
                RaisePropertyChanged("SoftwareVersionUpdateTime");
            }
        }

        /// <summary>
        /// Handle and Initialised are plain fields with no change notification, so bindings do not
        /// see updates to them.
        /// </summary>
        public int Handle
        {
            get { return handle; }
            set { handle = value; }
        }
        public bool Initialised
        {
            get { return initialised; }
            set { initialised = value; }
        }

        public byte Ctrl
        {
            get { return ctrl; }
            set
            {
                if (value != ctrl)
                {
                    ctrl = value;
                    RaisePropertyChanged("Ctrl");
                }
            }
        }
        public byte C3CS2
        {
            get { return c3CS2; }
            set
            {
                if (value != c3CS2)
                {
                    c3CS2 = value;
                    RaisePropertyChanged("C3CS2");
                }
            }
        }
        public byte StatusFlag
        {
            get { return statusFlag; }
            set
            {
                if (value != statusFlag)
                {
                    statusFlag = value;
                    RaisePropertyChanged("StatusFlag");
                }
            }
        }
        public byte Attribute
        {
            get { return attribute; }
            set
            {
                if (value != attribute)
                {
                    attribute = value;
                    RaisePropertyChanged("Attribute");
                }
            }
        }
        public byte RawModulePower
        {
            get { return rawModulePower; }
            set
            {
                if (value != rawModulePower)
                {
                    rawModulePower = value;
                    RaisePropertyChanged("RawModulePower");
                }
            }
        }
        public byte RawMsbDac
        {
            get { return rawMsbDac; }
            set
            {
                if (value != rawMsbDac)
                {
                    rawMsbDac = value;
                    RaisePropertyChanged("RawMsbDac");
                }
            }
        }
        public byte RawLsbDac
        {
            get { return rawLsbDac; }
            set
            {
                if (value != rawLsbDac)
                {
                    rawLsbDac = value;
                    RaisePropertyChanged("RawLsbDac");
                }
            }
        }
        public DateTime LastUpdateTimeDAC
        {
            get { return lastUpdateTimeDAC; }
            set
            {
                if (value != lastUpdateTimeDAC)
                {
                    lastUpdateTimeDAC = value;
                    RaisePropertyChanged("LastUpdateTimeDAC");
                }
            }
        }
        public DateTime LastUpdateStatusAndHardwareType
        {
            get { return lastUpdateStatusAndHardwareType; }
            set
            {
                if (value != lastUpdateStatusAndHardwareType)
                {
                    lastUpdateStatusAndHardwareType = value;
                    RaisePropertyChanged("LastUpdateStatusAndHardwareType");
                }
            }
        }
        public byte Feedback
        {
            get { return feedback; }
            set
            {
                if (value != feedback)
                {
                    feedback = value;
                    RaisePropertyChanged("Feedback");
                }
            }
        }
        public byte RawMsbPrb
        {
            get { return rawMsbPrb; }
            set
            {
                if (value != rawMsbPrb)
                {
                    rawMsbPrb = value;
                    RaisePropertyChanged("RawMsbPrb");
                }
            }
        }
        public byte RawLsbPrb
        {
            get { return rawLsbPrb; }
            set
            {
                if (value != rawLsbPrb)
                {
                    rawLsbPrb = value;
                    RaisePropertyChanged("RawLsbPrb");
                }
            }
        }
        public double RawMeasuredFactor
        {
            get { return rawMeasuredFactor; }
            set
            {
                if (value != rawMeasuredFactor)
                {
                    rawMeasuredFactor = value;
                    RaisePropertyChanged("RawMeasuredFactor");
                }
            }
        }
        /// <summary>
        /// Entry point for one received frame, which a subclass must override to decode the bytes
        /// into the properties above; calling it on HardwareBase itself throws.
        /// </summary>
        internal virtual void HandleMsg(byte[] task)
        {
            throw (new NotImplementedException("HandleMsg must override in derived class"));
        }
    }

    public class HardwareWrapper :
        ObservableObject
    {
        private bool initialised;
        private DalrotroHardwareType hwType;
        private HardwareBase hwData;
        /// <summary>
        /// Protected so derived wrappers can reach the queue and poller; both stay null when the
        /// parameterless constructor is used.
        /// </summary>
        protected ProducerConsumer.ProducerConsumerQueue receivedMsgQueue;
        protected PollSerial pollSerial;
        /// <summary>
        /// The same queue instance is handed to PollSerial in the constructor, so the wrapper and
        /// the poller share it.
        /// </summary>
        private ConcurrentQueue<string> _messagesInDebug = new ConcurrentQueue<string>();

        private I2CInterface i2cWrapper;
        private byte port;

        public HardwareWrapper(byte port, I2CInterface pI2cWrapper, DalrotroHardwareType pHwType)
        {
            this.port = port;
            hwType = pHwType;
            i2cWrapper = pI2cWrapper;

            // Picks the decoder by hardware type: both RF3000 versions share RF6, and LETIS uses
            // Letis. Any other type, e.g. RF915B, is refused with an exception before any queue or
            // poller is created.
            switch (hwType)
            {
                case DalrotroHardwareType.RF3000mk1:
                case DalrotroHardwareType.RF3000mk2:
                    hwData = new RF6(port, pI2cWrapper);
                    break;
                case DalrotroHardwareType.LETIS:
                    hwData = new Letis(port, pI2cWrapper);
                    break;
                default:
                    throw new RFsynth6Exception("Error: trying to connect unsupported hardware: " + System.Enum.GetName(typeof(DalrotroHardwareType), pHwType));
            }

            // Subscribed before the queue and poller are built, so changes the decoder makes once
            // frames start flowing are already relayed.
            hwData.PropertyChanged += HwData_PropertyChanged;

            receivedMsgQueue = new ProducerConsumer.ProducerConsumerQueue(hwData);
            pollSerial = new PollSerial(port, i2cWrapper, receivedMsgQueue, _messagesInDebug);

            // GetSystemInfo runs on its own named thread, and the constructor waits for it to
            // finish. The object is returned only after the version request has succeeded or run
            // out of retries, and initialised becomes true in both cases.
            Thread t1 = new Thread(GetSystemInfo) { Name = "GetSystemInfo" };
            t1.Start();
            t1.Join(); // Do not allow to continue
            initialised = true; // mark the hw as initilised once the serial and description are available;
        }

        /// <summary>
        /// Relays the decoder's change events under the wrapper's names. C1CS1 and Range are
        /// renamed to LetisC1CS1 and LetisRange to match the wrapper properties. Names with no
        /// case, such as SerialNumber, SerialUpdateTime and SoftwareVersionUpdateTime, are dropped,
        /// so bindings on the wrapper never hear about them.
        /// </summary>
        private void HwData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Ctrl":
                    RaisePropertyChanged("Ctrl");
                    break;
                case "Attribute":
                    RaisePropertyChanged("Attribute");
                    break;
                case "RawModulePower":
                    RaisePropertyChanged("RawModulePower");
                    break;
                case "RawMsbDac":
                    RaisePropertyChanged("RawMsbDac");
                    break;
                case "RawLsbDac":
                    RaisePropertyChanged("RawLsbDac");
                    break;
                case "LastUpdateTimeDAC":
                    RaisePropertyChanged("LastUpdateTimeDAC");
                    break;
                case "LastUpdateStatusAndHardwareType":
                    RaisePropertyChanged("LastUpdateStatusAndHardwareType");
                    break;
                case "Feedback":
                    RaisePropertyChanged("Feedback");
                    break;
                case "RawMsbPrb":
                    RaisePropertyChanged("RawMsbPrb");
                    break;
                case "RawLsbPrb":
                    RaisePropertyChanged("RawLsbPrb");
                    break;
                case "RawMeasuredFactor":
                    RaisePropertyChanged("RawMeasuredFactor");
                    break;
                case "C3CS2":
                    RaisePropertyChanged("C3CS2");
                    break;
                case "StatusFlag":
                    RaisePropertyChanged("StatusFlag");
                    break;
                case "EutA":
                    RaisePropertyChanged("EutA");
                    break;
                case "EutB":
                    RaisePropertyChanged("EutB");
                    break;
                case "EutC":
                    RaisePropertyChanged("EutC");
                    break;
                case "EutD":
                    RaisePropertyChanged("EutD");
                    break;
                case "C1CS1":
                    RaisePropertyChanged("LetisC1CS1");
                    break;
                case "Range":
                    RaisePropertyChanged("LetisRange");
                    break;
                case "Description":
                    RaisePropertyChanged("Description");
                    break;
                case "SoftwareVersion":
                    Utility.DebugQueue.Instance.Add(Utility.DebugQueue.DiagDebugType.Debug, Utility.DebugQueue.DiagSource.Model, "HwData_PropertyChanged", "Raise SoftwareVersion");
                    RaisePropertyChanged("SoftwareVersion");
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Leaves initialised false and pollSerial, receivedMsgQueue and i2cWrapper null, so
        /// Dispose does nothing for an object built this way.
        /// </summary>
        public HardwareWrapper() // for compile time definitions only
        {
            hwData = new HardwareBase();
        }

        /// <summary>
        /// Works only once, because the Initialised check and reset make a second call a no-op. The
        /// poller is disposed before the queue it feeds, and the I2C instance is closed last.
        /// </summary>
        public void Dispose()
        {
            if (Initialised)
            {
                pollSerial.Dispose();
                receivedMsgQueue.Dispose();

                Initialised = false;
                i2cWrapper.CloseInstance();
            }
        }

        public bool Initialised
        {
            get { return initialised; }
            protected set { initialised = value; }
        }
        public ConcurrentQueue<string> MessagesInDebug
        {
            get { return _messagesInDebug; }
            set { _messagesInDebug = value; }
        }
        public HardwareBase HwData
        {
            get { return hwData; }
            set { hwData = value; }
        }

        /// <summary>
        /// Sends the hardware-type and firmware-version request repeatedly until the decoder stores
        /// a non-empty version or the RETRY_LIMIT rounds run out. Each round costs one request and
        /// a 500 ms sleep, so a limit of 5 gives at most 5 requests and about 2.5 s of waiting.
        /// </summary>
        private void GetSystemInfo()
        {
            // Cleared first so that a version left from an earlier connection cannot end the loop
            // at once; the loop test relies on String.Empty meaning no reply yet.
            receivedMsgQueue.Owner.SoftwareVersion = String.Empty;
            Thread.MemoryBarrier();

            int timeOut = RFsynth6Constants.RETRY_LIMIT;
            string softwareVersion = receivedMsgQueue.Owner.SoftwareVersion;
            while ((string.Empty == softwareVersion) && (timeOut > 0))
            {
                // The request is sent while holding _locker, so it cannot interleave with a
                // decoder that is in the middle of writing version data.
                lock (receivedMsgQueue.Owner._locker)
                {
                    TxString(I2cCommandRF6000.RequestHardwareTypeAndFirmwareVersion);
                    Thread.MemoryBarrier();
                    Console.WriteLine("GetSystemInfo: Sleep");
                }
                // The sleep is outside the lock so the decoding side can take _locker and write
                // the reply during the wait.
                Thread.Sleep(500);
                Console.WriteLine("GetSystemInfo: Resume");
                Thread.MemoryBarrier();
                timeOut--;
                // Reads the volatile field under the same lock the decoder writes it with, so a
                // half-finished update is not seen.
                lock (receivedMsgQueue.Owner._locker) softwareVersion = receivedMsgQueue.Owner.softwareVersion;
                Console.WriteLine("GetSystemInfo: after lock");
            }
            // A version still empty means all five tries passed with none; the caller is not told
            // beyond the log.
            if (string.Empty == softwareVersion)
            {
                Utility.DebugQueue.Instance.Add(Utility.DebugQueue.DiagDebugType.Debug, Utility.DebugQueue.DiagSource.Model, nameof(GetSystemInfo), "Timedout");
                Console.WriteLine(string.Format("GetSystemInfo : retry error {0},{1},{2}-{3}-", port, hwType, timeOut, softwareVersion));
            }
            else
            {
                Console.WriteLine(string.Format("GetSystemInfo : success {0},{1},{2}-{3}-", port, hwType, timeOut, softwareVersion));
            }
        }

        /// <summary>
        /// Sends the text through the same I2CInterface instance that was handed to PollSerial.
        /// </summary>
        public void TxString(string rope)
        {
            i2cWrapper.TxString(rope);
        }
        /// <summary>
        /// Read-only pass-throughs to hwData. Their change notifications come from
        /// HwData_PropertyChanged, not from these getters.
        /// </summary>
        public byte Ctrl
        {
            get { return hwData.Ctrl; }
        }
        public byte Attribute
        {
            get { return hwData.Attribute; }
        }
        public byte RawModulePower
        {
            get { return hwData.RawModulePower; }
        }
        public byte RawMsbDac
        {
            get { return hwData.RawMsbDac; }
        }
        public byte RawLsbDac
        {
            get { return hwData.RawLsbDac; }
        }
        public DateTime LastUpdateTimeDAC
        {
            get { return hwData.LastUpdateTimeDAC; }
        }
        public DateTime LastUpdateStatusAndHardwareType
        {
            get { return hwData.LastUpdateStatusAndHardwareType; }
        }
        public byte Feedback
        {
            get { return hwData.Feedback; }
        }
        public byte RawMsbPrb
        {
            get { return hwData.RawMsbPrb; }
        }
        public byte RawLsbPrb
        {
            get { return hwData.RawLsbPrb; }
        }
        public double RawMeasuredFactor
        {
            get { return hwData.RawMeasuredFactor; }
        }
        public byte C3CS2
        {
            get { return hwData.C3CS2; }
        }
        public byte StatusFlag
        {
            get { return hwData.StatusFlag; }
        }
        public DalrotroHardwareType Description
        {
            get { return hwData.Description; }
        }
        public string SoftwareVersion
        {
            get { return hwData.SoftwareVersion; }
        }
        /// <summary>
        /// The Eut getters cast hwData to RF6, so they only give a value when HwType is RF3000mk1
        /// or RF3000mk2, the types the constructor maps to RF6.
        /// </summary>
        public double EutA
        {
            get { return (hwData as RF6).EutA; }
        }
        public double EutB
        {
            get { return (hwData as RF6).EutB; }
        }
        public double EutC
        {
            get { return (hwData as RF6).EutC; }
        }
        public double EutD
        {
            get { return (hwData as RF6).EutD; }
        }

        /// <summary>
        /// The Letis getters cast hwData to Letis, so they only give a value when HwType is LETIS.
        /// </summary>
        public byte LetisC1CS1
        {
            get { return (hwData as Letis).C1CS1; }
        }
        public byte LetisRange
        {
            get { return (hwData as Letis).Range; }
        }
        public DalrotroHardwareType HwType
        {
            get { return hwType; }
        }
    }
}
