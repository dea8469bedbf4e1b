/*
 * Enums and constants shared by the RF model and view model: modulation choices, scan and run
 * states, channels, probe types and fixed limits. Description attributes hold a readable label for
 * each member. The constants bound frequency, step and field values, mark the notes and results
 * sections of saved output, and give bit masks for a hardware status byte.
 */
using System.ComponentModel;
using System.Windows;
using RFsynth6.ViewModel;
namespace RFsynth6.Model {
    /// <summary>
    /// Older modulation set, lacking the 18 Hz, 217 Hz and 50% AM choices found in ModulationTypes.
    /// </summary>
    public enum ModulationTypes_Old
    {
        [Description("None")]
        None = 0,
        [Description("1Hz Pulse")]
        Pulse_1Hz = 1,
        [Description("20Hz Pulse")]
        Pulse_20Hz = 20,
        [Description("200Hz Pulse")]
        Pulse_200Hz = 200,
        [Description("1kHz AM")]
        AM_1kHz_80 = 1080
    }

    /// <summary>
    /// Pulse members have values equal to their pulse rate in Hz, as their descriptions show; the
    /// AM members differ only in the last two digits, matching their 50% and 80% labels.
    /// </summary>
    public enum ModulationTypes
    {
        [Description("None")]
        None = 0,
        [Description("1Hz Pulse")]
        Pulse_1Hz = 1,
        [Description("18Hz Pulse")]
        Pulse_18Hz = 18,
        [Description("20Hz Pulse")]
        Pulse_20Hz = 20,
        [Description("200Hz Pulse")]
        Pulse_200Hz = 200,
        [Description("217Hz Pulse")]
        Pulse_217Hz = 217,
        [Description("1kHz AM 50%")]
        AM_1kHz_50 = 1050,       
        [Description("1kHz AM 80%")]
        AM_1kHz_80 = 1080
    }

    public enum GraphRange {
		_30MHz,
		_1GHz,
		_3GHz,
		_6GHz
	}
	public enum ActiveRunType {
		StandardScan =0,
		CustomScan,
		SinglePoint
	}

	public enum Channel {
		A = 0,
		B,
		C,
		D
	}

	/// <summary>
	/// Begins with the same three scan kinds as ActiveRunType, at the same values, followed by the
	/// run phases.
	/// </summary>
	public enum SystemDisplayState : int
    {
		StandardScan = 0,
		CustomScan,
		SinglePoint,
		PreScan,
		Dwell,
		Run,
		ReportResults,
        Stopping
	}

	public enum SystemModelState :int
    {
		Idle = 0,
		PreScanning,
		Running,
		Settling,
        Dwell,
		ReportResults,
		Stopping
	}

	public enum EutStatus {
		Ignore = 0,
		Halt = 1,
		Dwell = 2
	}

	public enum EutPrompt {
		Off,
		Pulse,
		On
	}

	public enum PlotLimits {
		[Description("None")]
		None =0,
		[Description("Channel A")]
		A =1,
		[Description("Channel B")]
		B =2,
		[Description("Channel C")]
		C =3,
		[Description("Channel D")]
		D =4
	}

	public enum ProbeType {
		[Description("Analogue Voltage on the SollaNo connection")]
		SollaNo = 0,
		[Description("Radisense probe feedback via RS232")]
		Radisense = 1,
        [Description("Narda EP600 probe feedback via RS232")]
		Narda = 2,
		[Description("Holaday HI-4413P probe feedback via RS232")]
		Hi4413P = 3,
        [Description("Holaday HI-6005/6001 probe feedback via RS232")]
        Hi600x = 4
	}

	public static class RFsynth6Constants {
		// -  Constants -
		public const double FIRMWARE_VERSION_0_29 = 0.29;
		public const double MIN_FREQ = 30;
		public const double MAX_FREQ = 6000;

		public const double RF3000_MAX_FREQ = 3000;
        public const double RF6000_MAX_FREQ = 6000;

        public const double MIN_STEP = 0.1;
		public const double MAX_STEP = 30.0;

		public const double MIN_FIELD = 0;
		public const double MAX_FIELD = 40.0;

		public const double ESTIMATED_SETTLE_TIME = 5;

		public const ushort MAX_FACTOR_FOR_0X41 = 0xFF00;

		/// <summary>
		/// Each pair of markers opens and closes an HTML comment, so the notes and results table
		/// stay hidden when the output is viewed as a page.
		/// </summary>
		public const string START_NOTES_FLAG = @"<!-- Notes";
		public const string END_NOTES_FLAG = @"End of Notes -->";
		public const string START_DATA_FLAG = @"<!-- Results Table";
		public const string END_DATA_FLAG = @"End of Results Table -->";

		public const int NUM_DATA_COLUMNS = 21;
		public const int NUM_PRESCAN_COLUMNS = 6;
		public const int NUM_CAL_COLUMNS = 5;

		public const int RETRY_LIMIT = 5;

		public const double CALIBRATION_FACTOR_DC_OFFSET = 0.4;

        /// <summary>
        /// Single-bit masks tested against one status byte; for example a status of 0x21 has the
        /// door bit and the frequency-locked bit set. Bits 0x04 and 0x08 have no mask here.
        /// </summary>
        public const byte DOOR_STATUS_BIT = 0x01;
        public const byte PA_STATUS_BIT = 0x02;
        public const byte LOOP_RUNNING_BIT = 0x10;
        public const byte FREQ_LOCKED_BIT = 0x20;
        public const byte HI_FREQ_CELL_BIT = 0x40;
        public const byte LO_FREQ_CELL_BIT = 0x80;
    }
}
