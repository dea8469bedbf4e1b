/*
 * Keeps the settings the screens bind to and the link to the connected unit. Connect reads the
 * dock's identity pins, picks a hardware type (or OverrideHwType) and builds a HardwareWrapper. It
 * then listens to that wrapper, so the unit's later Description and SoftwareVersion reports come
 * back out as RfDescription and RfSoftwareVersion and re-apply the FreqRangeMax cap.
 * EstimatedTotalTime is derived from the run type, scan range, set-point count and Dwell, but only
 * UpdateScanSettings and the Dwell setter recompute it. The notifying setters raise
 * PropertyChanged even when the value is unchanged; the channel limit methods, OverrideHwType and
 * the two plain flags raise nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using I2CWrapper;
using MvvmHelper;

namespace RFsynth6.Model
{
    /// <summary>
    /// The one model the screens share (Instance): scan settings, EUT channel limits, system
    /// settings and the connected unit (Rf6). Setters raise their own property names.
    /// </summary>
    public class TopLevelModel : ObservableObject
    {
        /// <summary>
        /// Built at type initialisation; the tests build their own models through the internal
        /// constructor instead.
        /// </summary>
        private static readonly TopLevelModel instance = new TopLevelModel();

        /// <summary>
        /// Connect swaps in a new wrapper object: code that kept a reference from before a connect
        /// still holds the old wrapper, and Connect attaches its handler only to the new one.
        /// </summary>
        private HardwareWrapper rf6 = new HardwareWrapper();
        private SystemSettingsClass systemSettings = new SystemSettingsClass();
        private ActiveRunType activeRunType = ActiveRunType.StandardScan;
        private SystemModelState systemModelState = SystemModelState.Idle;
        private bool validPrescan;
        private DalrotroHardwareType overrideHwType = DalrotroHardwareType.Unknown;
        private byte? dockPort;             // the dock Connect opened or tried; null before
        /// <summary>
        /// Plain flags: their setters raise no PropertyChanged, so a view bound to them does not
        /// refresh by itself.
        /// </summary>
        private bool ignoreIdleStatusUpdate;
        private bool debugDisplay;

        private double freqRangeMin = RFsynth6Constants.MIN_FREQ;
        /// <summary>
        /// Starts uncapped; Connect and each Description change from the unit pass it back through
        /// the FreqRangeMax setter, so the unit's cap applies.
        /// </summary>
        private double freqRangeMax = RFsynth6Constants.MAX_FREQ;
        private double fieldRangeMin = RFsynth6Constants.MIN_FIELD;
        private double fieldRangeMax = RFsynth6Constants.MAX_FIELD;
        /// <summary>
        /// With these defaults, the constructor's first estimate is a standard scan from
        /// startFrequency to endFrequency in stepSize steps at the default dwell.
        /// </summary>
        private double startFrequency = RFsynth6Constants.MIN_FREQ;
        private double endFrequency = RFsynth6Constants.MAX_FREQ;
        private double stepSize = RFsynth6Constants.MAX_STEP;
        private double fieldStrength = RFsynth6Constants.MIN_FIELD;
        private double frequencySetPoint = RFsynth6Constants.MIN_FREQ;
        private double frequencyStep = RFsynth6Constants.MIN_STEP;
        private double fieldSetPoint = RFsynth6Constants.MIN_FIELD;
        private double fieldStep = 1;
        private double dwell = 1;           // seconds at each point
        private TimeSpan estimatedTotalTime;
        private ModulationTypes selectedModulation = ModulationTypes.None;
        private EutPrompt eutPromptState = EutPrompt.Off;
        private EutStatus eutStatusState = EutStatus.Ignore;
        /// <summary>
        /// Its Count sets a custom scan's point total, but adding or removing points does not
        /// recompute EstimatedTotalTime; that waits for UpdateScanSettings or a Dwell change.
        /// </summary>
        private ObservableCollection<SetPoint> customScanSetPoints = new ObservableCollection<SetPoint>();

        // Per channel, indexed by Channel (A = 0 to D = 3).
        private readonly double[] lowerLimits = new double[4];
        private readonly double[] upperLimits = new double[4];
        private readonly string[] descriptions = new string[4];

        /// <summary>
        /// Calls UpdateScanSettings so EstimatedTotalTime holds a value from the start; no handler
        /// can be attached yet, so the PropertyChanged it raises reaches nobody.
        /// </summary>
        internal TopLevelModel()
        {
            // IssueManager writes its reports into this folder.
            systemSettings.ProgramDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "RFsynth6");
            UpdateScanSettings(activeRunType);
        }

        public static TopLevelModel Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The connected unit; before any connection an empty wrapper that the screens can poll.
        /// </summary>
        public HardwareWrapper Rf6
        {
            get { return rf6; }
        }

        public SystemSettingsClass SystemSettings
        {
            get { return systemSettings; }
        }

        /// <summary>
        /// Read through rf6 each time, so after Connect these follow the new wrapper;
        /// Rf6_PropertyChanged announces their changes.
        /// </summary>
        public DalrotroHardwareType RfDescription
        {
            get { return rf6.Description; }
        }

        public string RfSoftwareVersion
        {
            get { return rf6.SoftwareVersion; }
        }

        /// <summary>
        /// An RF6000 with firmware 0.29 or later, which has the newer modulation set. The version
        /// is major.minor, so "0.5" is 0.05.
        /// </summary>
        public bool IsNew6000
        {
            get
            {
                // A null version becomes empty, which splits into one part and so gives false, as
                // does any version without exactly two numeric parts.
                string[] version = (rf6.SoftwareVersion ?? string.Empty).Split('.');
                int major;
                int minor;
                if (rf6.Description != DalrotroHardwareType.RF6000 || version.Length != 2
                    || !int.TryParse(version[0], out major) || !int.TryParse(version[1], out minor))
                {
                    return false;
                }
                // The minor part counts hundredths: "0.29" gives 0 + 29 / 100.0 = 0.29 and "1.5"
                // gives 1.05, each compared with FIRMWARE_VERSION_0_29.
                return major + minor / 100.0 >= RFsynth6Constants.FIRMWARE_VERSION_0_29;
            }
        }

        public ActiveRunType ActiveRunType
        {
            get { return activeRunType; }
        }

        public SystemModelState SystemModelState
        {
            get { return systemModelState; }
        }

        public bool ValidPrescan
        {
            get { return validPrescan; }
        }

        /// <summary>
        /// Unknown means no override: Connect then takes the type the unit's pins give. Once a
        /// dock has been connected or tried, a new value disposes Rf6 and connects that dock again,
        /// throwing Connect's exception when that fails.
        /// </summary>
        public DalrotroHardwareType OverrideHwType
        {
            get { return overrideHwType; }
            set
            {
                // Stored before the reconnect so that Connect reads it. Once a dock is known, any
                // assignment reconnects, even of the current value; before that, as in an object
                // initializer, it only stores. If Connect throws, the new value stays and Rf6 is
                // the old wrapper, already disposed.
                overrideHwType = value;
                if (dockPort.HasValue)
                {
                    rf6.Dispose();
                    Connect(dockPort.Value);
                }
            }
        }

        public bool IgnoreIdleStatusUpdate
        {
            get { return ignoreIdleStatusUpdate; }
            set { ignoreIdleStatusUpdate = value; }
        }

        public bool DebugDisplay
        {
            get { return debugDisplay; }
            set { debugDisplay = value; }
        }

        public double FreqRangeMin
        {
            get { return freqRangeMin; }
            set
            {
                freqRangeMin = value;
                RaisePropertyChanged("FreqRangeMin");
            }
        }

        /// <summary>
        /// Never above the connected unit's maximum frequency.
        /// </summary>
        public double FreqRangeMax
        {
            get { return freqRangeMax; }
            set
            {
                // Only lowers: with an RF3000 described, setting 5000 stores RF3000_MAX_FREQ, as
                // the tests check. Nothing compares it with FreqRangeMin.
                freqRangeMax = Math.Min(value, UnitMaxFrequency());
                RaisePropertyChanged("FreqRangeMax");
            }
        }

        public double FieldRangeMin
        {
            get { return fieldRangeMin; }
            set
            {
                fieldRangeMin = value;
                RaisePropertyChanged("FieldRangeMin");
            }
        }

        public double FieldRangeMax
        {
            get { return fieldRangeMax; }
            set
            {
                fieldRangeMax = value;
                RaisePropertyChanged("FieldRangeMax");
            }
        }

        public double StartFrequency
        {
            get { return startFrequency; }
            set
            {
                // Changing the range or step does not recompute EstimatedTotalTime; only Dwell and
                // UpdateScanSettings do.
                startFrequency = value;
                RaisePropertyChanged("StartFrequency");
            }
        }

        public double EndFrequency
        {
            get { return endFrequency; }
            set
            {
                endFrequency = value;
                RaisePropertyChanged("EndFrequency");
            }
        }

        public double StepSize
        {
            get { return stepSize; }
            set
            {
                stepSize = value;
                RaisePropertyChanged("StepSize");
            }
        }

        public double FieldStrength
        {
            get { return fieldStrength; }
            set
            {
                fieldStrength = value;
                RaisePropertyChanged("FieldStrength");
            }
        }

        public double FrequencySetPoint
        {
            get { return frequencySetPoint; }
            set
            {
                frequencySetPoint = value;
                RaisePropertyChanged("FrequencySetPoint");
            }
        }

        public double FrequencyStep
        {
            get { return frequencyStep; }
            set
            {
                frequencyStep = value;
                RaisePropertyChanged("FrequencyStep");
            }
        }

        public double FieldSetPoint
        {
            get { return fieldSetPoint; }
            set
            {
                fieldSetPoint = value;
                RaisePropertyChanged("FieldSetPoint");
            }
        }

        public double FieldStep
        {
            get { return fieldStep; }
            set
            {
                fieldStep = value;
                RaisePropertyChanged("FieldStep");
            }
        }

        /// <summary>
        /// Seconds at each point; a change recomputes EstimatedTotalTime.
        /// </summary>
        public double Dwell
        {
            get { return dwell; }
            set
            {
                dwell = value;
                RaisePropertyChanged("Dwell");
                // Runs after the Dwell notification, so listeners see Dwell change first and
                // EstimatedTotalTime next.
                UpdateEstimatedTotalTime();
            }
        }

        public TimeSpan EstimatedTotalTime
        {
            get { return estimatedTotalTime; }
        }

        public ModulationTypes SelectedModulation
        {
            get { return selectedModulation; }
            set
            {
                selectedModulation = value;
                RaisePropertyChanged("SelectedModulation");
            }
        }

        public EutPrompt EutPromptState
        {
            get { return eutPromptState; }
            set
            {
                eutPromptState = value;
                RaisePropertyChanged("EutPromptState");
                // IsEutPrompt is derived from this state, so its name is raised with it.
                RaisePropertyChanged("IsEutPrompt");
            }
        }

        public bool IsEutPrompt
        {
            get { return eutPromptState != EutPrompt.Off; }
        }

        public void SetEutPrompt(bool on)
        {
            // Goes through the setter, so both names are raised; On is written, though any state
            // other than Off counts as a prompt.
            EutPromptState = on ? EutPrompt.On : EutPrompt.Off;
        }

        public EutStatus EutStatusState
        {
            get { return eutStatusState; }
            set
            {
                eutStatusState = value;
                RaisePropertyChanged("EutStatusState");
            }
        }

        public ObservableCollection<SetPoint> CustomScanSetPoints
        {
            get { return customScanSetPoints; }
            set
            {
                customScanSetPoints = value;
                RaisePropertyChanged("CustomScanSetPoints");
            }
        }

        /// <summary>
        /// Channel is cast to an index into a four-element array: a value outside 0 to 3 throws
        /// IndexOutOfRangeException, and a limit never set reads 0.
        /// </summary>
        public double GetLowerLimit(Channel channel)
        {
            return lowerLimits[(int)channel];
        }

        public void SetLowerLimit(Channel channel, double value)
        {
            // Stores without raising PropertyChanged, so a bound view must read the limits again
            // itself.
            lowerLimits[(int)channel] = value;
        }

        public double GetUpperLimit(Channel channel)
        {
            return upperLimits[(int)channel];
        }

        public void SetUpperLimit(Channel channel, double value)
        {
            upperLimits[(int)channel] = value;
        }

        public string GetDescription(Channel channel)
        {
            // Null until SetDescription is called for that channel.
            return descriptions[(int)channel];
        }

        public void SetDescription(Channel channel, string value)
        {
            descriptions[(int)channel] = value;
        }

        /// <summary>
        /// Makes runType the active run, marks any pre-scan invalid and recomputes the estimated
        /// time of that run.
        /// </summary>
        public void UpdateScanSettings(ActiveRunType runType)
        {
            // MainWindow passes the run-type tab's SelectedIndex cast to ActiveRunType, so the
            // enum order must follow the tab order.
            activeRunType = runType;
            // No PropertyChanged is raised for ValidPrescan here.
            validPrescan = false;
            RaisePropertyChanged("ActiveRunType");
            UpdateEstimatedTotalTime();
        }

        /// <summary>
        /// Each point takes Dwell plus the settle time. A standard scan has a point at the start
        /// frequency and at every StepSize after it up to the end frequency; a custom scan has its
        /// set points; a single point run has one.
        /// </summary>
        private void UpdateEstimatedTotalTime()
        {
            double points;
            switch (activeRunType)
            {
                case ActiveRunType.StandardScan:
                    // Example: start 100, end 950, step 100 gives Floor(8.5) + 1 = 9 points, the
                    // last at 900. A zero step divides to infinity, or to NaN when start equals
                    // end, and TimeSpan.FromSeconds rejects that with an exception. An end below
                    // the start can give zero or a negative count.
                    points = Math.Floor((endFrequency - startFrequency) / stepSize) + 1;
                    break;
                case ActiveRunType.CustomScan:
                    // An empty list gives zero points and a zero estimate.
                    points = customScanSetPoints.Count;
                    break;
                default:
                    // SinglePoint and any other run type count as one point.
                    points = 1;
                    break;
            }
            // Worked: 9 points, Dwell 1 and settle time S give 9 × (1 + S) seconds.
            estimatedTotalTime = TimeSpan.FromSeconds(points * (dwell + RFsynth6Constants.ESTIMATED_SETTLE_TIME));
            RaisePropertyChanged("EstimatedTotalTime");
        }

        /// <summary>
        /// Opens the dock on port, takes the unit's type from its pins (or OverrideHwType when set)
        /// and makes it Rf6. A unit that the program cannot drive throws the wrapper's
        /// RFsynth6Exception, the dock is closed again and Rf6 stays as it was.
        /// </summary>
        public void Connect(byte port)
        {
            // Recorded before the dock is opened, so a Connect that throws still leaves a port for
            // OverrideHwType to retry.
            dockPort = port;
            I2CInterface i2c = new I2CInterface(I2CPointer.Instance.Pointer, port);
            ulong identifier;
            // Read even when an override is set; the override only replaces the type derived from
            // these pins.
            i2c.ReadIoPorts(out identifier);
            DalrotroHardwareType hwType = HardwareTypeOf((Ident)identifier);
            if (overrideHwType != DalrotroHardwareType.Unknown)
            {
                hwType = overrideHwType;
            }
            HardwareWrapper wrapper;
            try
            {
                // The tests note that the constructor can wait through several tries for the
                // unit's first answer, so Connect may block its caller for seconds. An Unknown
                // type, as from the tests' pins 0x28, makes the constructor throw
                // RFsynth6Exception.
                wrapper = new HardwareWrapper(port, i2c, hwType);
            }
            catch (RFsynth6Exception)
            {
                // Only this exception type closes the dock here; any other propagates with i2c as
                // it is.
                i2c.CloseInstance();
                throw;
            }
            // The previous wrapper is not disposed here; OverrideHwType disposes it before
            // calling.
            rf6 = wrapper;
            // From here on, the unit's Description and SoftwareVersion reports reach
            // Rf6_PropertyChanged.
            rf6.PropertyChanged += Rf6_PropertyChanged;
            // The type and version may have come inside the wrapper's constructor.
            FreqRangeMax = freqRangeMax;
            RaisePropertyChanged("RfDescription");
            RaisePropertyChanged("RfSoftwareVersion");
        }

        /// <summary>
        /// No pins value maps to RF6000: that unit shares RF3000_RF6000_MK2 and starts as
        /// RF3000mk2. The wrapper's Description becomes RF6000 only when the unit reports it, as
        /// the tests' 0xC0 frames show.
        /// </summary>
        private static DalrotroHardwareType HardwareTypeOf(Ident ident)
        {
            switch (ident)
            {
                case Ident.RF3000:
                    return DalrotroHardwareType.RF3000mk1;
                case Ident.RF3000_RF6000_MK2:
                    return DalrotroHardwareType.RF3000mk2;
                case Ident.LETIS:
                    return DalrotroHardwareType.LETIS;
                default:
                    return DalrotroHardwareType.Unknown;
            }
        }

        private double UnitMaxFrequency()
        {
            // Keyed on the unit's reported Description, not the pins' HwType, so the general
            // MAX_FREQ applies until the unit answers; LETIS and Unknown get it too.
            switch (rf6.Description)
            {
                case DalrotroHardwareType.RF3000mk1:
                case DalrotroHardwareType.RF3000mk2:
                    return RFsynth6Constants.RF3000_MAX_FREQ;
                case DalrotroHardwareType.RF6000:
                    return RFsynth6Constants.RF6000_MAX_FREQ;
                default:
                    return RFsynth6Constants.MAX_FREQ;
            }
        }

        private void Rf6_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Called on whichever thread the wrapper raises its event; names other than these two
            // are ignored.
            switch (e.PropertyName)
            {
                case "Description":
                    FreqRangeMax = freqRangeMax;
                    RaisePropertyChanged("RfDescription");
                    break;
                case "SoftwareVersion":
                    RaisePropertyChanged("RfSoftwareVersion");
                    break;
            }
        }
    }
}
