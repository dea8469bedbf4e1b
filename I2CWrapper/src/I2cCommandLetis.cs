namespace I2CWrapper
{
    using System.Collections.Generic;

    /// <summary>
    /// A list of commands that can be sent to the Letis module.
    /// Implemented like an enum with extensions.
    /// </summary>
    public sealed class I2cCommandLetis
    {
        /// <summary>
        /// Store instances in a dictionary so they can be accessed by name.
        /// </summary>
        private static readonly Dictionary<string, I2cCommandLetis> instance = new Dictionary<string, I2cCommandLetis>();

        // ****************************************************************
        // Static enum-like definitions.
        // Static constructors execute first and only once.

        public static readonly I2cCommandLetis RequestHardwareType =
            new I2cCommandLetis(nameof(RequestHardwareType),"01,03,20,00,04");

        /// <summary>
        /// Every fixed command here has five bytes. In "01,03,21,00,04" the second byte, 03, equals
        /// the number of bytes after it, including the closing 04.
        /// </summary>
        public static readonly I2cCommandLetis RequestCurrentRangeStatus =
            new I2cCommandLetis(nameof(RequestCurrentRangeStatus), "01,03,21,00,04");

        public static readonly I2cCommandLetis FlushLetisBuffers =
            new I2cCommandLetis(nameof(FlushLetisBuffers), "01,03,30,00,04");

        /// <summary>
        /// Kept private because the template still has a {0} slot. Callers get the finished string
        /// through DisableWatchdogTimer, which fills that slot.
        /// </summary>
        private static readonly I2cCommandLetis _disableWatchdogTimer =
            new I2cCommandLetis(nameof(DisableWatchdogTimer), "01,03,3E,{0},04");

        private static readonly I2cCommandLetis _setLetisRange =
            new I2cCommandLetis(nameof(SetLetisRange), "01,03,40,{0},04");

        /// <summary>
        /// These three fixed commands are the range template with 01, 02 and 03 already filled in.
        /// Sending SetLetisRange("02") produces the same bytes as SetLetisRangePA1.
        /// </summary>
        public static readonly I2cCommandLetis SetLetisRangeEmission =
            new I2cCommandLetis(nameof(SetLetisRangeEmission), "01,03,40,01,04");

        public static readonly I2cCommandLetis SetLetisRangePA1 =
            new I2cCommandLetis(nameof(SetLetisRangePA1), "01,03,40,02,04");

        public static readonly I2cCommandLetis SetLetisRangePA2 =
            new I2cCommandLetis(nameof(SetLetisRangePA1), "01,03,40,03,04");

        /// <summary>
        /// The name of the command.
        /// </summary>
        private readonly string key;

        /// <summary>
        /// The hexadecimal code written to the Letis module.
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
        private I2cCommandLetis(string key, string value)
        {
            // The dictionary field is declared above the command fields, so it is initialised
            // before any of these constructors run. If it were moved below them, the registration
            // line would throw NullReferenceException during type initialisation.
            this.key = key;
            this.value = value;
            // The indexer assignment overwrites an earlier entry with the same key instead of
            // throwing. The last command constructed under a given name is the one kept.
            I2cCommandLetis.instance[key] = this;
            // Every command gets the same 15, and this file exposes it nowhere.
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
        public static implicit operator string(I2cCommandLetis command)
        {
            // A null command throws NullReferenceException here rather than converting to null.
            return command.ToString();
        }

        public static string DisableWatchdogTimer(string state)
        {
            // The format overload expects a string, so the implicit cast supplies the template
            // "01,03,3E,{0},04" as the format. For example, "00" gives "01,03,3E,00,04". The
            // argument is inserted exactly as passed, so it must already be two hex digits.
            // Anything longer adds bytes without changing the 03 count.
            return string.Format(_disableWatchdogTimer, state);
        }

        public static string SetLetisRange(string range)
        {
            return string.Format(_setLetisRange, range);
        }
    }
}
