/*
 * Holds the dock's command frames as comma-separated hex byte strings that TxString can send: 01,
 * a count byte, the command and its arguments, then 04. Fixed frames are public fields. Frames
 * with arguments are private templates with {n} holes, which a static method fills through
 * string.Format; the template reaches string.Format through the implicit string conversion. Each
 * instance registers itself by key in a static dictionary when constructed, and carries a delay
 * that an explicit int cast reads. Callers pass argument bytes already written as hex text, such
 * as a port of "02".
 */
using System.Collections.Generic;

namespace I2CWrapper
{
    /// <summary>
    /// This class contains definitions for all the I2C commands that pass information to the
    /// compact HAVS docking station
    /// </summary>
    public sealed class I2cCommand
    {
        /// <summary>
        /// Maps each command's key to its instance; the constructor fills it as the static fields
        /// initialize.
        /// </summary>
        private static readonly Dictionary<string, I2cCommand> instance = new Dictionary<string, I2cCommand>();

        /// <summary>
        /// Public fields are complete frames with no arguments and convert straight to their
        /// string. The private templates below are reached only through the formatting methods.
        /// </summary>
        public static readonly I2cCommand RequestDalrotroNumericDeviceIdentifier = new I2cCommand
            ("RequestDalrotroNumericDeviceIdentifier", "01,02,00,04");

        public static readonly I2cCommand RequestDalrotroTextStringDeviceIdentifier = new I2cCommand
            ("RequestDalrotroTextStringDeviceIdentifier", "01,02,01,04");

        public static readonly I2cCommand RequestDalrotroUnitSerialNumber = new I2cCommand
            ("RequestDalrotroUnitSerialNumber", "01,02,02,04");

        public static readonly I2cCommand RequestDalrotroActivePortList = new I2cCommand
            ("RequestDalrotroActivePortList", "01,02,20,04");

        private static readonly I2cCommand _requestHAVSensCurrentStatus = new I2cCommand
            ("_requestHAVSensCurrentStatus", "01,03,21,{0},04");

        private static readonly I2cCommand _requestHAVSensSoftwareVersion = new I2cCommand
            ("_requestHAVSensSoftwareVersion", "01,03,22,{0},04");

        private static readonly I2cCommand _requesti2cSerialNumber = new I2cCommand
            ("_requesti2cSerialNumber", "01,03,23,{0},04");

        private static readonly I2cCommand _requesti2cStartTimeDate = new I2cCommand
            ("_requesti2cStartTimeDate", "01,03,24,{0},04");

        private static readonly I2cCommand _requesti2cStopTimeDate = new I2cCommand
            ("_requesti2cStopTimeDate", "01,03,25,{0},04");

        private static readonly I2cCommand _requesti2cCurrentTimeDate = new I2cCommand
            ("_requesti2cCurrentTimeDate", "01,03,26,{0},04");

        private static readonly I2cCommand _requesti2cCumulativeDose = new I2cCommand
            ("_requesti2cCumulativeDose", "01,03,27,{0},04");

        private static readonly I2cCommand _requesti2cCalibrationData = new I2cCommand
            ("_requesti2cCalibrationData", "01,03,28,{0},04");

        private static readonly I2cCommand _requestHAVSensTextStringId = new I2cCommand
            ("_requestHAVSensTextStringId", "01,03,29,{0},04");

        private static readonly I2cCommand _requesti2cLoggingMode = new I2cCommand
            ("_requesti2cLoggingMode", "01,03,2A,{0},04");

        private static readonly I2cCommand _requestHAVSensNumResults = new I2cCommand
            ("_requestHAVSensNumResults", "01,03,2B,{0},04");

        public static readonly I2cCommand RequestDalrotroHAVSCalUserTextString = new I2cCommand
            ("RequestDalrotroHAVSCalUserTextString", "01,02,2C,04");

        private static readonly I2cCommand _configureHAVSensHseThreshold = new I2cCommand
            ("_configureHAVSensHseThreshold", "01,0C,30,{0},04");

        /// <summary>
        /// Port plus four further bytes: 01,07,31, five bytes and 04 make nine bytes. That matches
        /// count 07 under RxString's rule that 04 sits at index count + 1.
        /// </summary>
        private static readonly I2cCommand _seti2cTimeDate = new I2cCommand
            ("_seti2cTimeDate", "01,07,31,{0},{1},{2},{3},{4},04");

        private static readonly I2cCommand _enableHAVSensLogging = new I2cCommand
            ("_enableHAVSensLogging", "01,08,32,{0},{1},{2},{3},{4},{5},04");

        //For the compact need 4 bytes for the period so 32 bit Seconds time period
        //enable logging 01,08,32,{0}<ch>,{1}<ch1>,{2}<ch2>,{3}<chtimeperiod1>,{4}<chtimeperiod2>,{5}<chtimeperiod3>,{6}<chtimeperiod4>,$
        private static readonly I2cCommand _enableHAVSensLogging3param = new I2cCommand
            ("_enableHAVSensLogging", "01,08,32,{0},{1},{2},04");

        private static readonly I2cCommand _stopHAVSensLoggingData = new I2cCommand
            ("_stopHAVSensLoggingData", "01,03,33,{0},04");

        /// <summary>
        /// Under the same rule, count 23 puts 04 at index 36, so a matching frame needs idString to
        /// expand to 32 comma-separated bytes after the port.
        /// </summary>
        private static readonly I2cCommand _seti2cSetStringId = new I2cCommand
            ("_seti2cSetStringId", "01,23,36,{0},{1},04");

        /// <summary>
        /// No comma before 04, because the argument brings its own trailing comma as
        /// WriteDalrotroSerialNumber builds it. Eight bytes after A5,78 put 04 at index 13,
        /// matching count 0c.
        /// </summary>
        private static readonly I2cCommand _writeDalrotroSerialNumber = new I2cCommand
            ("_writeDalrotroSerialNumber", "01,0c,37,A5,78,{0}04");

        /// <summary>
        /// Same shape with 21 text bytes: 04 lands at index 26, matching count 19 (25).
        /// </summary>
        private static readonly I2cCommand _writeDalrotroUserString = new I2cCommand
            ("_writeDalrotroUserString", "01,19,3C,A5,78,{0}04");

        private static readonly I2cCommand _startHAVSensDataRetrieval = new I2cCommand
            ("_startHAVSensDataRetrieval", "01,08,40,{0},01,00,00,00,01,04");

        private static readonly I2cCommand _stopHAVSensDataRetrieval = new I2cCommand
            ("_stopHAVSensDataRetrieval", "01,03,41,{0},04");

        private static readonly I2cCommand _resetHAVSensData = new I2cCommand
            ("_resetHAVSensData", "01,05,53,A5,76,{0},04");

        private static readonly I2cCommand _requesti2cLimit = new I2cCommand
            ("_requesti2cLimit", "01,04,58,{0},{1},04");

        public static readonly I2cCommand RequestIpAddress = new I2cCommand
            ("RequestIpAddress", "01,02,70,04");

        /// <summary>
        /// {3} is 21 text bytes, each followed by a comma, then 00 and 04: 29 bytes in all, with
        /// count 1B (27) putting 04 at index 28.
        /// </summary>
        private static readonly I2cCommand _writeDalrotroDisplay = new I2cCommand
            ("_writeDalrotroDisplay", "01,1B,90,{0},{1},{2},{3}00,04");

        private static readonly I2cCommand _clearHAVDocScreen = new I2cCommand
            ("_clearHAVDocScreen", "01,04,93,{0},{1},04");

        /// <summary>
        /// This template and the next reuse the key "_clearHAVDocScreen", so the dictionary entry
        /// under that key ends up pointing at the last of the three constructed.
        /// </summary>
        private static readonly I2cCommand _setHAVDocContrastToEprom = new I2cCommand
            ("_clearHAVDocScreen", "01,05,94,{0},A5,78,04");

        private static readonly I2cCommand _setHAVDocContrastToVolatileOnly = new I2cCommand
            ("_clearHAVDocScreen", "01,05,94,{0},00,00,04");

        public static readonly I2cCommand ResetToPowerOnDefault = new I2cCommand
            ("ResetToPowerOnDefault", "01,05,FE,A5,BF,01,04");

        /// <summary>
        /// key and value are fixed at construction and returned unchanged; delay is the same for
        /// every instance.
        /// </summary>
        private readonly string key;
        private readonly string value;
        private readonly int delay;

        /// <summary>
        /// string.Format receives the template through the implicit string conversion; e.g. "02"
        /// gives "01,03,21,02,04".
        /// </summary>
        public static string RequestHAVSensCurrentStatus(string portNumber)
        {
            return string.Format(_requestHAVSensCurrentStatus, portNumber);
        }

        public static string RequestHAVSensSoftwareVersion(string portNumber)
        {
            return string.Format(_requestHAVSensSoftwareVersion, portNumber);
        }

        public static string Requesti2cSerialNumber(string portNumber)
        {
            return string.Format(_requesti2cSerialNumber, portNumber);
        }

        public static string Requesti2cStartTimeDate(string portNumber)
        {
            return string.Format(_requesti2cStartTimeDate, portNumber);
        }

        public static string Requesti2cStopTimeDate(string portNumber)
        {
            return string.Format(_requesti2cStopTimeDate, portNumber);
        }

        public static string Requesti2cCurrentTimeDate(string portNumber)
        {
            return string.Format(_requesti2cCurrentTimeDate, portNumber);
        }

        public static string Requesti2cCumulativeDose(string portNumber)
        {
            return string.Format(_requesti2cCumulativeDose, portNumber);
        }

        public static string Requesti2cCalibrationData(string portNumber)
        {
            return string.Format(_requesti2cCalibrationData, portNumber);
        }

        public static string RequestHAVSensTextStringId(string portNumber)
        {
            return string.Format(_requestHAVSensTextStringId, portNumber);
        }

        public static string Requesti2cLoggingMode(string portNumber)
        {
            return string.Format(_requesti2cLoggingMode, portNumber);
        }

        public static string RequestHAVSensNumResults(string portNumber)
        {
            return string.Format(_requestHAVSensNumResults, portNumber);
        }

        public static string ConfigureHAVSensHseThreshold(string portNumber)
        {
            throw new System.NotImplementedException();
        }

        public static string Seti2cTimeDate(string portNumber, string TimeDate1, string TimeDate2, string TimeDate3, string TimeDate4)
        {
            return string.Format(_seti2cTimeDate, portNumber, TimeDate1, TimeDate2, TimeDate3, TimeDate4);
        }

        public static string EnableHAVSensLogging(string portNumber, string Channels, string MaxLoggingTime1, string MaxLoggingTime2, string MaxLoggingTime3,
            string MaxLoggingTime4)
        {
            return string.Format(_enableHAVSensLogging, portNumber, Channels, MaxLoggingTime1, MaxLoggingTime2, MaxLoggingTime3, MaxLoggingTime4); 
        }

        /// <summary>
        /// Uses the template with only three placeholders before 04. With count 08, a frame in
        /// RxString's shape needs MaxLoggingTime4bytes to expand to four comma-separated bytes,
        /// which the six-argument overload passes separately.
        /// </summary>
        public static string EnableHAVSensLogging(string portNumber, string Channels, string MaxLoggingTime4bytes)
        {
            return string.Format(_enableHAVSensLogging3param, portNumber, Channels, MaxLoggingTime4bytes);
        }

        public static string StopHAVSensLoggingData(string portNumber)
        {
            return string.Format(_stopHAVSensLoggingData, portNumber);
        }

        public static string Writei2cCalibration(string cal)
        {
            throw new System.NotImplementedException();
        }

        public static string Seti2cSetStringId(string portNumber, string idString)
        {
            return string.Format(_seti2cSetStringId, portNumber, idString);
        }

        public static string WriteDalrotroSerialNumber(string serialNumber)
        {
            string converted = string.Empty;
            // Text is cut or space-padded to 8 characters, and each character becomes its code in
            // hex, padded to two digits, plus a comma. "AB12" gives
            // "01,0c,37,A5,78,41,42,31,32,20,20,20,20,04".
            if (serialNumber.Length > 8)
            {
                serialNumber = serialNumber.Substring(0, 8);
            }

            serialNumber = serialNumber.PadRight(8, ' ');

            for (int i = 0; i < serialNumber.Length; i++)
            {
                converted = converted + System.Convert.ToString((int)serialNumber[i], 16 ).PadLeft(2, '0') + ",";
            }
            return string.Format(_writeDalrotroSerialNumber, converted);
        }

        public static string Writei2cSerialNumber(string cal)
        {
            throw new System.NotImplementedException();
        }

        public static string WriteDalrotroUserString(string userString)
        {
            string converted = string.Empty;
            // Text longer than 21 characters is cut to 21; shorter text is padded with spaces.
            if (userString.Length > 21)
            {
                userString = userString.Substring(0, 21);
            }

            userString = userString.PadRight(21, ' ');

            for (int i = 0; i < userString.Length; i++)
            {
                // Hex digits come out lowercase here, e.g. 'z' gives "7a,"; TxString's parsing
                // accepts either case.
                converted = converted + System.Convert.ToString((int)userString[i], 16).PadLeft(2, '0') + ",";
            }
            return string.Format(_writeDalrotroUserString, converted);
        }

        public static string StartHAVSensDataRetrieval(string portNumber)
        {
            return string.Format(_startHAVSensDataRetrieval, portNumber);
        }

        public static string StopHAVSensDataRetrieval(string portNumber)
        {
            return string.Format(_stopHAVSensDataRetrieval, portNumber);
        }

        public static string ResetHAVSensData(string portNumber)
        {
            return string.Format(_resetHAVSensData, portNumber);
        }

        public static string Requesti2cLimit(string portNumber, string RG)
        {
            return string.Format(_requesti2cLimit, portNumber, RG);
        }

        public static string WriteIpAddress(string address)
        {
            throw new System.NotImplementedException();
        }
        public static string WriteDalrotroDisplay(string Line, string Offset, string Style, string userString)
        {
            string converted = string.Empty;
            // Same 21-character padding and hex conversion as WriteDalrotroUserString. Line,
            // Offset and Style go in as given, so each must already be two hex digits.
            if (userString.Length > 21)
            {
                userString = userString.Substring(0, 21);
            }

            userString = userString.PadRight(21, ' ');

            for (int i = 0; i < userString.Length; i++)
            {
                converted = converted + System.Convert.ToString((int)userString[i], 16).PadLeft(2, '0') + ",";
            }
            return string.Format(_writeDalrotroDisplay, Line, Offset, Style, converted);
        }
         
        /// <summary>
        /// function and param fill the two argument bytes of the 93 frame that displayfunction also
        /// sends.
        /// </summary>
        public static string ClearHAVDocScreen(string function, string param)
        {
            return string.Format(_clearHAVDocScreen, function, param);
        }

        public static string SetHAVDocContrastToEprom(string value)
        {
            return string.Format(_setHAVDocContrastToEprom, value);
        }

        public static string SetHAVDocContrastToVolatileOnly(string value)
        {
            return string.Format(_setHAVDocContrastToVolatileOnly, value);
        }

        private I2cCommand(string key, string value)
        {
            this.key = key;
            this.value = value;
            // Indexer assignment replaces any earlier entry with the same key instead of throwing.
            instance[key] = this;
            // Every command gets 15, and nothing changes it later.
            this.delay = 15;
        }

        public override string ToString()
        {
            return this.value;
        }

        /// <summary>
        /// Lets a command be used wherever a string is expected, yielding its template or frame.
        /// </summary>
        public static implicit operator string(I2cCommand command)
        {
            return command.ToString();
        }

        /// <summary>
        /// The explicit cast returns the delay, 15 for every command.
        /// </summary>
        public static explicit operator int(I2cCommand command)
        {
            return command.delay;
        }

        private static readonly I2cCommand _fish = new I2cCommand("FISH", "Chips,{0},vinegar");
        public static string FISH(string param1)
        {
            return string.Format(_fish , param1);
        }
    }
}
