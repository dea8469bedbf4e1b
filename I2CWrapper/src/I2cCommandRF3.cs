namespace I2CWrapper
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A list of commands that can be sent to the RF3000 module.
    /// Implemented like an enum with extensions.
    /// </summary>
    public sealed class I2cCommandRF3
    {
        /// <summary>
        /// Store instances in a dictionary so they can be accessed by name.
        /// </summary>
        private static readonly Dictionary<string, I2cCommandRF3> instance = new Dictionary<string, I2cCommandRF3>();

        // ****************************************************************
        // Static enum-like definitions.
        // Static constructors execute first and only once.

        /// <summary>
        /// Request the Hardware Serial number.
        /// </summary>
        public static readonly I2cCommandRF3 RequestHardwareSerialNumber = new I2cCommandRF3(nameof(RequestHardwareSerialNumber), "01,03,20,00,04");

        /// <summary>
        /// Request the Probe Amplitude and DAC setting.
        /// </summary>
        private static readonly I2cCommandRF3 _requestProbeAmplitudeAndDACsetting =
            new I2cCommandRF3(nameof(RequestProbeAmplitudeAndDACsetting), "01,03,21,{0},04");

        /// <summary>
        /// Request the Status and Hardware Type.
        /// </summary>
        public static readonly I2cCommandRF3 RequestStatusAndHardwareType =
            new I2cCommandRF3(nameof(RequestStatusAndHardwareType), "01,03,22,00,04");

        /// <summary>
        /// Request Data From Analogue Input Channels.
        /// </summary>
        private static readonly I2cCommandRF3 _requestDataFromAnalogueInputChannels =
            new I2cCommandRF3(nameof(RequestDataFromAnalogueInputChannels), "01,03,25,{0},04");

        /// <summary>
        /// Request RFIC4-6 Data.
        /// </summary>
        public static readonly I2cCommandRF3 RequestRFIC4_6Data = new I2cCommandRF3(nameof(RequestRFIC4_6Data), "01,03,26,00,04");

        /// <summary>
        /// Flush Analog buffers.
        /// </summary>
        public static readonly I2cCommandRF3 FlushRF3000Buffers = new I2cCommandRF3(nameof(FlushRF3000Buffers), "01,03,31,00,04");

        /// <summary>
        /// Set the Amplitude Ramp mode.
        /// </summary>
        private static readonly I2cCommandRF3 _startAmplitudeRampMode = new I2cCommandRF3(nameof(StartAmplitudeRampMode), "01,03,3D,{0},04");

        /// <summary>
        /// Set the Watchdog Timer.
        /// </summary>
        private static readonly I2cCommandRF3 _disableWatchdogTimer = new I2cCommandRF3(nameof(DisableWatchdogTimer), "01,03,3E,{0},04");

        /// <summary>
        /// Set the Frequency Ramp mode.
        /// </summary>
        private static readonly I2cCommandRF3 _startFrequencyRampMode = new I2cCommandRF3(nameof(StartFrequencyRampMode), "01,03,3F,{0},04");

        /// <summary>
        /// Set the module output On.
        /// </summary>
        private static readonly I2cCommandRF3 _setTheRF3000ModuleOutput = new I2cCommandRF3(nameof(SetTheRF3000ModuleOutput), "01,03,44,{0},04");

        /// <summary>
        /// Set the Level of power for the output.
        /// </summary>
        private static readonly I2cCommandRF3 _setTheRF3000ModulePowerLevelOutput =
            new I2cCommandRF3(nameof(SetTheRF3000ModulePowerLevelOutput), "01,05,45,{0},A5,F3,04");

        /// <summary>
        /// Set the module frequency band.
        /// </summary>
        private static readonly I2cCommandRF3 _setTheSGM1000ModuleFrequencyBand =
            new I2cCommandRF3(nameof(SetTheSGM1000ModuleFrequencyBand), "01,03,47,{0},04");

        /// <summary>
        /// Set the SGM1000 Module Power Level output.
        /// </summary>
        private static readonly I2cCommandRF3 _setTheSGM1000ModulePowerLevelOutput =
            new I2cCommandRF3(nameof(SetTheSGM1000ModulePowerLevelOutput), "01,03,48,{0},04");

        /// <summary>
        /// Like every field here, this registers itself under the name of its public accessor
        /// method. The field name is not used as the key.
        /// </summary>
        private static readonly I2cCommandRF3 _setModulationOnRFIC4_6 = new I2cCommandRF3(nameof(SetModulationOnRFIC4_6), "01,03,4A,{0},04");

        private static readonly I2cCommandRF3 _setOutputsOnRFIC4_6 = new I2cCommandRF3(nameof(SetOutputsOnRFIC4_6), "01,03,4B,{0},04");

        /// <summary>
        /// The RFIC4_6 stop and calibration-read commands take no parameter, so they are public and
        /// ready to send. The two calibration reads differ only in the fourth byte, 00 for output
        /// and 01 for input.
        /// </summary>
        public static readonly I2cCommandRF3 StopRFIC4_6SetToMaxAttenuation =
            new I2cCommandRF3(nameof(StopRFIC4_6SetToMaxAttenuation), "01,03,4C,00,04");

        public static readonly I2cCommandRF3 ReadOutputCalibrationDataToRFIC4_6 =
            new I2cCommandRF3(nameof(ReadOutputCalibrationDataToRFIC4_6), "01,03,4D,00,04");

        public static readonly I2cCommandRF3 ReadInputCalibrationDataToRFIC4_6 =
            new I2cCommandRF3(nameof(ReadInputCalibrationDataToRFIC4_6), "01,03,4D,01,04");

        /// <summary>
        /// The name of the command.
        /// </summary>
        private readonly string key;

        /// <summary>
        /// The hexadecimal code written to the RF3000 module.
        /// </summary>
        private readonly string value;

        /// <summary>
        /// The delay associated with the command.
        /// </summary>
        private readonly int delay;

        /// <summary>
        /// Creates a command and registers it by name.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private I2cCommandRF3(string key, string value)
        {
            // The dictionary is declared above all command fields, which matters because static
            // initialisers run in textual order. Reordering would make this constructor hit a null
            // dictionary while the type initialises.
            this.key = key;
            this.value = value;
            // A repeated key replaces the earlier entry silently.
            I2cCommandRF3.instance[key] = this;
            // Every command gets 15. The only way to read the value is the explicit cast to int
            // below.
            this.delay = 15;
        }

        public override string ToString()
        {
            return this.value;
        }

        /// <summary>
        /// An implicit cast allows a command to be cast to its hexadecimal code without calling ToString.
        /// For example any method expecting a 'string' this can be passed directly, no '.ToString' needed.
        /// </summary>
        /// <param name="command"></param>
        public static implicit operator string(I2cCommandRF3 command)
        {
            return command.ToString();
        }

        /// <summary>
        /// The cast is explicit, so a command is never turned into a number by accident. It returns
        /// the per-command delay, which is 15 for every command built here.
        /// </summary>
        public static explicit operator int(I2cCommandRF3 command)
        {
            return command.delay;
        }

        /// <summary>
        /// The template is the byte string of the private field, converted implicitly to string and
        /// used as the format. For example, "02" gives "01,03,21,02,04".
        /// </summary>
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
            // This throws on every call, so callers must not reach it at runtime.
            throw new NotImplementedException("Hex Code 32 InitialiseTheInternalRegistersOfTheRF3000Module");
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

        public static string SetTheAmplitudeOfTheOutputOnTheRF3000(string cmd)
        {
            throw new NotImplementedException("Hex Code 41 SetTheAmplitudeOfTheOutputOnTheRF3000");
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
        /// This is the only seven-byte command in this file. The parameter goes before the fixed
        /// A5,F3 pair, and the count byte 05 covers the five bytes after it. For example, "10"
        /// gives "01,05,45,10,A5,F3,04".
        /// </summary>
        public static string SetTheRF3000ModulePowerLevelOutput(string cmd)
        {
            return string.Format(_setTheRF3000ModulePowerLevelOutput, cmd);
        }

        public static string SetTheSGM1000ModuleFrequency(string cmd)
        {
            throw new NotImplementedException("Hex Code 46 SetTheSGM1000ModuleFrequency");
        }

        /// <summary>
        /// The same 47 command byte is used in the RF6000 list. The value is passed through
        /// unchecked.
        /// </summary>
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

        /// <summary>
        /// The argument is placed unchecked in the fourth byte. RF6000 has ready-made values for
        /// the same 4A command byte.
        /// </summary>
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
    }
}
