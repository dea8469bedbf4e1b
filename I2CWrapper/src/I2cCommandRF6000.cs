namespace I2CWrapper
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    ///     A list of commands that can be sent to the RF3000 module.
    ///     Implemented like an enum with extensions.
    /// </summary>
    public sealed class I2cCommandRF6000
    {
        /// <summary>
        ///     Store instances in a dictionary so they can be accessed by name.
        /// </summary>
        private static readonly Dictionary<string, I2cCommandRF6000> instance = new Dictionary<string, I2cCommandRF6000>();

        // ****************************************************************
        // Static enum-like definitions.
        // Static constructors execute first and only once.
        public static readonly I2cCommandRF6000 RequestNumericDeviceIdentifier =
            new I2cCommandRF6000(nameof(RequestNumericDeviceIdentifier), "01,02,00,04");

        /// <summary>
        /// Identification requests have no parameter byte. The count byte is 02 for the two bytes
        /// that follow, 01 and 04.
        /// </summary>
        public static readonly I2cCommandRF6000 RequestDeviceTextStringIdentifier =
            new I2cCommandRF6000(nameof(RequestDeviceTextStringIdentifier), "01,02,01,04");

        public static readonly I2cCommandRF6000 RequestUnitSerialNumber =
            new I2cCommandRF6000(nameof(RequestUnitSerialNumber), "01,02,02,04");

        /// <summary>
        ///     Request the Probe Amplitude and DAC setting.
        /// </summary>
        private static readonly I2cCommandRF6000 _requestProbeAmplitudeAndDACsetting =
            new I2cCommandRF6000(nameof(RequestProbeAmplitudeAndDACsetting), "01,03,21,{0},04");

        /// <summary>
        ///     Request the Hardware Type and Firmware Version.
        /// </summary>
        public static readonly I2cCommandRF6000 RequestHardwareTypeAndFirmwareVersion =
            new I2cCommandRF6000(nameof(RequestHardwareTypeAndFirmwareVersion), "01,03,20,00,04");

        /// <summary>
        ///     Request the Status and Hardware Type.
        /// </summary>
        public static readonly I2cCommandRF6000 RequestStatusAndHardwareType =
            new I2cCommandRF6000(nameof(RequestStatusAndHardwareType), "01,03,22,00,04");

        /// <summary>
        ///     Request Data From Analogue Input Channels.
        /// </summary>
        private static readonly I2cCommandRF6000 _requestDataFromAnalogueInputChannels =
            new I2cCommandRF6000(nameof(RequestDataFromAnalogueInputChannels), "01,03,25,{0},04");

        /// <summary>
        ///     Request Current Attenuator setting.
        /// </summary>
        public static readonly I2cCommandRF6000 RequestCurrentAttenuatorSettings =
            new I2cCommandRF6000(nameof(RequestCurrentAttenuatorSettings), "01,03,26,00,04");

        /// <summary>
        ///     Flush Analog buffers.
        /// </summary>
        public static readonly I2cCommandRF6000 FlushRF3000Buffers =
            new I2cCommandRF6000(nameof(FlushRF3000Buffers), "01,03,31,00,04");

        /// <summary>
        ///     Write new serial number and hardware options
        /// </summary>
        private static readonly I2cCommandRF6000 _writeNewSerialNumberAndHardwareOptions =
            new I2cCommandRF6000(nameof(WriteNewSerialNumberAndHardwareOptions), "01,0E,3C,A5,78,{0},04");

        /// <summary>
        ///     Set the Amplitude Ramp mode.
        /// </summary>
        private static readonly I2cCommandRF6000 _startAmplitudeRampMode =
            new I2cCommandRF6000(nameof(StartAmplitudeRampMode), "01,03,3D,{0},04");

        /// <summary>
        ///     Set the Watchdog Timer.
        /// </summary>
        private static readonly I2cCommandRF6000 _disableWatchdogTimer =
            new I2cCommandRF6000(nameof(DisableWatchdogTimer), "01,03,3E,{0},04");

        /// <summary>
        ///     Set the Frequency Ramp mode.
        /// </summary>
        private static readonly I2cCommandRF6000 _startFrequencyRampMode =
            new I2cCommandRF6000(nameof(StartFrequencyRampMode), "01,03,3F,{0},04");

        /// <summary>
        ///     Set the output amplitude to max attenuation and measured output to probe only - AA VCNS-9 only
        /// </summary>
        private static readonly I2cCommandRF6000 _setTheOutputAmplitudeProbe = new I2cCommandRF6000(nameof(SetTheOutputAmplitudeProbe),
            "01,0E,41,82,FF,00,00,00,00,00,00,00,00,{0},04");

        /// <summary>
        ///     Set the output amplitude to output and measured output to probe only – VCNS-9 only
        /// </summary>
        private static readonly I2cCommandRF6000 _SetTheOutputAmplitudeDACandProbe =
            new I2cCommandRF6000(nameof(SetTheOutputAmplitudeDACandProbe), "01,0E,41,82,FF,00,{0},00,00,00,00,{1},04");

        /// <summary>
        ///     Set the output amplitude to normal mode – VCNS-9 only
        /// </summary>
        private static readonly I2cCommandRF6000 _setTheOutputAmplitudeDAC =
            new I2cCommandRF6000(nameof(SetTheOutputAmplitudeDAC), "01,0E,41,81,FF,00,{0},00,00,00,00,00,00,04");

        /// <summary>
        ///     Set the module output On.
        /// </summary>
        private static readonly I2cCommandRF6000 _setTheRF3000ModuleOutput =
            new I2cCommandRF6000(nameof(SetTheRF3000ModuleOutput), "01,03,44,{0},04");

        /// <summary>
        ///     Set the Level of power for the output.
        /// </summary>
        private static readonly I2cCommandRF6000 _setTheRF3000ModulePowerLevelOutput =
            new I2cCommandRF6000(nameof(SetTheRF3000ModulePowerLevelOutput), "01,05,45,{0},A5,F3,04");

        /// <summary>
        ///     Set the module frequency band.
        /// </summary>
        private static readonly I2cCommandRF6000 _setTheSGM1000ModuleFrequencyBand =
            new I2cCommandRF6000(nameof(SetTheSGM1000ModuleFrequencyBand), "01,03,47,{0},04");

        /// <summary>
        ///     Set the SGM1000 Module Power Level output.
        /// </summary>
        private static readonly I2cCommandRF6000 _setTheSGM1000ModulePowerLevelOutput =
            new I2cCommandRF6000(nameof(SetTheSGM1000ModulePowerLevelOutput),
                "01,03,48,{0},04");

        /// <summary>
        /// The public SetModulation fields below are this template with a fixed fourth byte already
        /// filled in.
        /// </summary>
        private static readonly I2cCommandRF6000 _setModulationOnRFIC4_6 =
            new I2cCommandRF6000(nameof(SetModulationOnRFIC4_6), "01,03,4A,{0},04");

        /// <summary>
        /// This sends the same bytes as SetModulation20HzNew, "01,03,4A,02,04". The two sets of
        /// modulation names use different numberings for the same command byte, so the one that
        /// matches the device's numbering must be chosen.
        /// </summary>
        public static readonly I2cCommandRF6000 SetModulationAM1kHz = new I2cCommandRF6000(nameof(SetModulationAM1kHz),
            "01,03,4A,02,04");

        public static readonly I2cCommandRF6000 SetModulation200Hz = new I2cCommandRF6000(nameof(SetModulation200Hz),
            "01,03,4A,10,04");

        public static readonly I2cCommandRF6000 SetModulation20Hz = new I2cCommandRF6000(nameof(SetModulation20Hz),
            "01,03,4A,20,04");

        public static readonly I2cCommandRF6000 SetModulation1Hz = new I2cCommandRF6000(nameof(SetModulation1Hz),
            "01,03,4A,40,04");

        public static readonly I2cCommandRF6000 SetModulationOff = new I2cCommandRF6000(nameof(SetModulationOff),
            "01,03,4A,80,04");

        /// <summary>
        /// The New set uses 00 for off, while the older set uses 80. Mixing the two sets changes
        /// what a given byte selects.
        /// </summary>
        public static readonly I2cCommandRF6000 SetModulationOffNew = new I2cCommandRF6000(nameof(SetModulationOffNew),
                    "01,03,4A,00,04");

        public static readonly I2cCommandRF6000 SetModulation1HzNew = new I2cCommandRF6000(nameof(SetModulation1HzNew),
                    "01,03,4A,01,04");

        public static readonly I2cCommandRF6000 SetModulation18HzNew = new I2cCommandRF6000(nameof(SetModulation18HzNew),
                    "01,03,4A,11,04");

        public static readonly I2cCommandRF6000 SetModulation20HzNew = new I2cCommandRF6000(nameof(SetModulation20HzNew),
                    "01,03,4A,02,04");

        public static readonly I2cCommandRF6000 SetModulation200HzNew = new I2cCommandRF6000(nameof(SetModulation200HzNew),
                    "01,03,4A,03,04");

        public static readonly I2cCommandRF6000 SetModulation217HzNew = new I2cCommandRF6000(nameof(SetModulation217HzNew),
                    "01,03,4A,12,04");

        public static readonly I2cCommandRF6000 SetModulationAM1kHz50New = new I2cCommandRF6000(nameof(SetModulationAM1kHz50New),
            "01,03,4A,21,04");

        public static readonly I2cCommandRF6000 SetModulationAM1kHz80New = new I2cCommandRF6000(nameof(SetModulationAM1kHz80New),
            "01,03,4A,22,04");

        private static readonly I2cCommandRF6000 _setOutputsOnRFIC4_6 =
            new I2cCommandRF6000(nameof(SetOutputsOnRFIC4_6), "01,03,4B,{0},04");

        public static readonly I2cCommandRF6000 StopRFIC4_6SetToMaxAttenuation =
            new I2cCommandRF6000(nameof(StopRFIC4_6SetToMaxAttenuation), "01,03,4C,00,04");

        public static readonly I2cCommandRF6000 ReadOutputCalibrationDataToRFIC4_6 =
            new I2cCommandRF6000(nameof(ReadOutputCalibrationDataToRFIC4_6), "01,03,4D,00,04");

        public static readonly I2cCommandRF6000 ReadInputCalibrationDataToRFIC4_6 =
            new I2cCommandRF6000(nameof(ReadInputCalibrationDataToRFIC4_6), "01,03,4D,01,04");

        /// <summary>
        /// Set frequency through 1 byte command.
        /// </summary>
        private static readonly I2cCommandRF6000 _setFrequency =
            new I2cCommandRF6000(nameof(SetFrequency), "01,06,4E,{0},04");

        /// <summary>
        /// Send a zero probe command to Holladay, in case the buffer is full (OV error)
        /// </summary>
        public static readonly I2cCommandRF6000 SendZeroProbeCommandToHoladay = new I2cCommandRF6000(nameof(SendZeroProbeCommandToHoladay), "01,03,50,00,04");

        /// <summary>
        /// This is a six-byte frame: the parameter goes in the fourth byte, followed by a fixed 00.
        /// For example, "01" gives "01,04,52,01,00,04".
        /// </summary>
        private static readonly I2cCommandRF6000 _setFeedbackSource =
            new I2cCommandRF6000(nameof(SetFeedbackSource), "01,04,52,{0},00,04");

        /// <summary>
        ///     The name of the command.
        /// </summary>
        private readonly string key;

        /// <summary>
        ///     The hexadecimal code written to the RF3000 module.
        /// </summary>
        private readonly string value;

        /// <summary>
        ///     The delay associated with the command.
        /// </summary>
        private readonly int delay;

        /// <summary>
        ///     Creates a command and registers it by name.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private I2cCommandRF6000(string key, string value)
        {
            // The dictionary field comes first in the file, so it exists before these initialisers
            // call the constructor. Moving it below any command field would cause a
            // NullReferenceException at type load.
            this.key = key;
            this.value = value;
            // The registration is keyed by name, and a repeated name overwrites the earlier one
            // without error.
            instance[key] = this;
            this.delay = 15;
        }

        public override string ToString()
        {
            return value;
        }

        /// <summary>
        ///     An implicit cast allows a command to be cast to its hexadecimal code without calling ToString.
        ///     For example any method expecting a 'string' this can be passed directly, no '.ToString' needed.
        /// </summary>
        /// <param name="command"></param>
        public static implicit operator string(I2cCommandRF6000 command)
        {
            // With the implicit cast, each command field can be passed directly as the format to
            // string.Format in the methods below.
            return command.ToString();
        }

        /// <summary>
        /// This returns the delay, which is 15 for every command built by this constructor.
        /// </summary>
        public static explicit operator int(I2cCommandRF6000 command)
        {
            return command.delay;
        }

        public static string RequestProbeAmplitudeAndDACsetting(string averaging)
        {
            return string.Format(_requestProbeAmplitudeAndDACsetting, averaging);
        }

        public static string RequestDataFromAnalogueInputChannels(string cmd)
        {
            return string.Format(_requestDataFromAnalogueInputChannels, cmd);
        }

        public static string InitialiseTheInternalRegistersOfTheRF3000Module(string cmd)
        {
            throw new NotImplementedException("Hex Code 32 InitialiseTheInternalRegistersOfTheRF3000Module");
        }

        /// <summary>
        /// The count byte 0E means 14 bytes follow it. Only 3C, A5, 78, {0} and 04 are written out,
        /// so under the count rule of the fixed commands the argument has to supply 11
        /// comma-separated bytes itself. For example, it should begin "xx,xx,..." without a leading
        /// comma.
        /// </summary>
        public static string WriteNewSerialNumberAndHardwareOptions(string cmd)
        {
            return string.Format(_writeNewSerialNumberAndHardwareOptions, cmd);
        }

        public static string StartAmplitudeRampMode(string cmd)
        {
            return string.Format(_startAmplitudeRampMode, cmd);
        }

        public static string DisableWatchdogTimer(string cmd)
        {
            return string.Format(_disableWatchdogTimer, cmd);
        }

        public static string StartFrequencyRampMode(string cmd)
        {
            return string.Format(_startFrequencyRampMode, cmd);
        }

        public static string SetTheOutputAmplitudeProbe(string cmd)
        {
            // The template has 13 fixed bytes plus {0}. With one byte in {0}, the frame has 16
            // bytes, which matches 0E plus the leading 01 and the count byte.
            return string.Format(_setTheOutputAmplitudeProbe, cmd);
        }

        /// <summary>
        /// The DAC value goes after the first 00 and the probe value goes before the closing 04.
        /// With only 11 fixed bytes, dac and probe together must supply five bytes to reach the 0E
        /// count.
        /// </summary>
        public static string SetTheOutputAmplitudeDACandProbe(string dac, string probe)
        {
            return string.Format(_SetTheOutputAmplitudeDACandProbe, dac, probe);
        }

        /// <summary>
        /// The mode byte is 81 here, compared with 82 in the probe variants. Eleven bytes are fixed
        /// apart from {0}, so the argument must span three comma-separated bytes to match the 0E
        /// count.
        /// </summary>
        public static string SetTheOutputAmplitudeDAC(string cmd)
        {
            return string.Format(_setTheOutputAmplitudeDAC, cmd);
        }

        public static string SetTheRF3000ModuleFrequency(string cmd)
        {
            throw new NotImplementedException("Hex Code 43 SetTheRF3000ModuleFrequency");
        }

        public static string SetTheRF3000ModuleOutput(string cmd)
        {
            return string.Format(_setTheRF3000ModuleOutput, cmd);
        }

        /// <summary>
        /// The frame is the same as in the RF3000 list: the parameter is followed by the fixed
        /// A5,F3 pair.
        /// </summary>
        public static string SetTheRF3000ModulePowerLevelOutput(string cmd)
        {
            return string.Format(_setTheRF3000ModulePowerLevelOutput, cmd);
        }

        public static string SetTheSGM1000ModuleFrequency(string cmd)
        {
            throw new NotImplementedException("Hex Code 46 SetTheSGM1000ModuleFrequency");
        }

        public static string SetTheSGM1000ModuleFrequencyBand(string cmd)
        {
            return string.Format(_setTheSGM1000ModuleFrequencyBand, cmd);
        }

        public static string SetTheSGM1000ModulePowerLevelOutput(string cmd)
        {
            return string.Format(_setTheSGM1000ModulePowerLevelOutput, cmd);
        }

        public static string SetAmplitudeRFIC4_6(string cmd)
        {
            throw new NotImplementedException("Hex Code 49 SetAmplitudeRFIC4_6");
        }

        public static string SetModulationOnRFIC4_6(string cmd)
        {
            return string.Format(_setModulationOnRFIC4_6, cmd);
        }

        public static string SetOutputsOnRFIC4_6(string cmd)
        {
            return string.Format(_setOutputsOnRFIC4_6, cmd);
        }

        public static string WriteOutputCalibrationDataToRFIC4_6(string cmd)
        {
            throw new NotImplementedException("Hex Code 4D WriteOutputCalibrationDataToRFIC4_6");
        }

        public static string WriteInputCalibrationDataToRFIC4_6(string cmd)
        {
            throw new NotImplementedException("Hex Code 4D WriteInputCalibrationDataToRFIC4_6");
        }

        /// <summary>
        /// The count byte 06 with only 4E and 04 written out means the argument must contain four
        /// comma-separated bytes. For example, "12,34,56,78" gives "01,06,4E,12,34,56,78,04".
        /// </summary>
        public static string SetFrequency(string cmd)
        {
            return string.Format(_setFrequency, cmd);
        }

        public static string SaveValuesToEEPROM(string cmd)
        {
            throw new NotImplementedException("Hex Code 51 SaveValuesToEEPROM");
        }

        /// <summary>
        /// The argument fills only the fourth byte, and the 00 after it is always sent.
        /// </summary>
        public static string SetFeedbackSource(string cmd)
        {
            return string.Format(_setFeedbackSource, cmd);
        }
    }
}
