/*
 * Checks the unit models' frame decoding and the connection path. UnitModelTests push hex frames
 * through a ProducerConsumerQueue and read the decoded fields afterwards. ConnectedUnitTests set
 * the test dock's identity pins, connect through TopLevelModel or a HardwareWrapper, play the unit
 * by sending reply frames and poll with WaitFor. Each connected test disposes its wrapper and
 * resets the pins to "0" in finally, so the next test starts from pins 0.
 */
using System;
using System.Threading;
using I2CWrapper;
using ProducerConsumer;
using RFsynth6.Model;
using Xunit;

namespace RFsynth6.Tests
{
    /// <summary>
    /// The units' frame decoding, as the program runs it: frames through a ProducerConsumerQueue
    /// to the unit model's HandleMsg.
    /// </summary>
    public class UnitModelTests
    {
        /// <summary>
        /// Frames are written as comma-separated hex, and the commas are stripped before
        /// Convert.FromHexString. Dispose waits for the worker to handle every queued frame, so the
        /// asserts after Decode see all of them applied.
        /// </summary>
        private static void Decode(HardwareBase unit, params string[] frames)
        {
            ProducerConsumerQueue queue = new ProducerConsumerQueue(unit);
            foreach (string frame in frames)
            {
                queue.EnqueueTask(Convert.FromHexString(frame.Replace(",", "")));
            }
            queue.Dispose();
        }

        [Fact]
        public void Rf6DecodesTypeVersionReadingsAndEut()
        {
            RF6 unit = new RF6();

            // Each frame reads: start 0x01, a count of the bytes after it up to and including the
            // stop 0x04, a command byte, then its data. In the first frame, count 0x07 covers C0
            // to the final 04, type byte 04 gives RF6000 and the last data byte 0x1D, which is 29,
            // gives "0.29".
            Decode(unit,
                "01,07,C0,04,00,00,00,1D,04",
                "01,0E,C1,11,22,00,33,44,55,00,00,00,66,01,2C,04",
                "01,11,C5,00,00,00,00,00,E8,03,10,27,00,00,01,00,00,00,04",
                "01,04,CA,02,58,04");

            Assert.Equal(DalrotroHardwareType.RF6000, unit.Description);
            Assert.Equal("0.29", unit.SoftwareVersion);
            Assert.Equal(0x11, unit.Ctrl);
            Assert.Equal(0x22, unit.Attribute);
            Assert.Equal(0x33, unit.RawModulePower);
            Assert.Equal(0x44, unit.RawMsbDac);
            Assert.Equal(0x55, unit.RawLsbDac);
            Assert.Equal(0x66, unit.Feedback);
            // The 0xC5 data holds EutA to EutD as little-endian 16-bit hundredths: E8,03 is 1000,
            // so 10.00; 10,27 is 10000, so 100.00; 01,00 is 0.01.
            Assert.Equal(10.00, unit.EutA);
            Assert.Equal(100.00, unit.EutB);
            Assert.Equal(0, unit.EutC);
            Assert.Equal(0.01, unit.EutD);
            // 0xCA came last: its probe value 0x0258 replaces 0xC1's 0x012C.
            Assert.Equal(0x02, unit.RawMsbPrb);
            Assert.Equal(0x58, unit.RawLsbPrb);
            Assert.Equal(600, unit.RawMeasuredFactor);
        }

        [Fact]
        public void BadFramesChangeNothingAndDoNotStopTheQueue()
        {
            RF6 unit = new RF6();

            // Only the last frame is well formed; its StatusFlag of 7 shows the queue kept
            // handling frames after the three rejected ones.
            Decode(unit,
                "01,04,CA,01,2C,05",    // wrong stop byte
                "02,04,CA,01,2C,04",    // wrong start byte
                "01,0E,C1,11",          // too short for its count byte
                "01,03,C4,07,04");

            // Zero is the untouched starting value, so these show that the rejected CA and C1
            // frames set nothing.
            Assert.Equal(0, unit.RawMeasuredFactor);
            Assert.Equal(0, unit.Ctrl);
            Assert.Equal(7, unit.StatusFlag);
        }

        [Fact]
        public void LetisDecodesSerialTypeVersionAndRange()
        {
            Letis unit = new Letis();

            // The 0x12 frame's data bytes are the ASCII characters of the asserted serial; the
            // 0xC0 frame's last two data bytes give version "2.7".
            Decode(unit,
                "01,0A,12,4C,45,54,30,30,30,31,32,04",
                "01,06,C0,01,00,02,07,04",
                "01,06,C1,01,00,05,02,04");

            Assert.Equal("LET00012", unit.SerialNumber);
            Assert.Equal(DalrotroHardwareType.LETIS, unit.Description);
            Assert.Equal("2.7", unit.SoftwareVersion);
            Assert.Equal(5, unit.C1CS1);
            Assert.Equal((byte)LetisRangeVals.Pa1, unit.Range);
        }
    }

    /// <summary>
    /// The connected unit through the stand-in dock: the test plays the unit by sending its reply
    /// frame, which the dock echoes to the program's poll thread. A unit that does not answer
    /// keeps the wrapper's constructor in GetSystemInfo for its five tries (about 2.5 s).
    /// </summary>
    [Collection(Dock.Collection)]
    public class ConnectedUnitTests
    {
        /// <summary>
        /// Polls every 20 ms for up to 250 tries, about five seconds, then makes one last check, so
        /// a condition met during the final sleep still passes.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 250 && !condition(); i++)
            {
                Thread.Sleep(20);
            }
            return condition();
        }

        [Fact]
        public void WrapperReceivesTheVersionAndDisposes()
        {
            // Opens dock 0 directly, without TopLevelModel, and passes the type, so the pins are
            // not consulted.
            I2CInterface dock = new I2CInterface(I2CPointer.Instance.Pointer, 0);
            HardwareWrapper wrapper = new HardwareWrapper(0, dock, DalrotroHardwareType.RF3000mk1);
            try
            {
                Assert.True(wrapper.Initialised);
                // Empty until the unit's version frame has been received.
                Assert.Equal(string.Empty, wrapper.SoftwareVersion);

                // The dock echoes this frame back as the unit's reply: type byte 01 with version
                // bytes 01,02 gives "1.2".
                wrapper.TxString("01,07,C0,01,00,00,01,02,04");

                Assert.True(WaitFor(() => wrapper.SoftwareVersion == "1.2"));
                Assert.Equal(DalrotroHardwareType.RF3000mk1, wrapper.Description);
                // MessagesInDebug keeps received frames as lowercase hex with a comma after each
                // byte.
                Assert.Contains("01,07,c0,01,00,00,01,02,04,", wrapper.MessagesInDebug);
            }
            finally
            {
                wrapper.Dispose();
            }
            // Dispose clears Initialised; OverrideSetLaterConnectsTheDockAgain relies on this to
            // see that the old wrapper was disposed.
            Assert.False(wrapper.Initialised);
        }

        private static TopLevelModel ConnectWithPins(string pins, DalrotroHardwareType overrideHwType = DalrotroHardwareType.Unknown)
        {
            // Set in the object initializer, before any dock is known, so the setter only stores
            // it and Connect uses it.
            TopLevelModel model = new TopLevelModel { OverrideHwType = overrideHwType };
            Dock.Set("USBI2CIO_PINS", pins);
            try
            {
                model.Connect(0);
            }
            finally
            {
                // Reset even when Connect throws, so later tests in the collection read pins 0.
                Dock.Set("USBI2CIO_PINS", "0");
            }
            return model;
        }

        [Theory]
        [InlineData("0x24", DalrotroHardwareType.RF3000mk1)]
        [InlineData("0x33", DalrotroHardwareType.RF3000mk2)]  // bits 0 and 1 are not part of the identity
        [InlineData("0x08", DalrotroHardwareType.LETIS)]
        public void ConnectTakesTheTypeFromThePins(string pins, DalrotroHardwareType expected)
        {
            TopLevelModel model = ConnectWithPins(pins);
            try
            {
                Assert.True(model.Rf6.Initialised);
                Assert.Equal(expected, model.Rf6.HwType);
            }
            finally
            {
                model.Rf6.Dispose();
            }
        }

        [Fact]
        public void OverrideReplacesThePins()
        {
            // LETIS pins with an RF3000mk2 override: the unit model built is RF6, so the override
            // alone chose it.
            TopLevelModel model = ConnectWithPins("0x08", DalrotroHardwareType.RF3000mk2);
            try
            {
                Assert.Equal(DalrotroHardwareType.RF3000mk2, model.Rf6.HwType);
                Assert.IsType<RF6>(model.Rf6.HwData);
            }
            finally
            {
                model.Rf6.Dispose();
            }
        }

        [Fact]
        public void OverrideSetLaterConnectsTheDockAgain()
        {
            TopLevelModel model = ConnectWithPins("0x24");
            HardwareWrapper first = model.Rf6;
            try
            {
                // A dock is known now, so this setter disposes the first wrapper and connects dock
                // 0 again as LETIS.
                model.OverrideHwType = DalrotroHardwareType.LETIS;

                Assert.Equal(DalrotroHardwareType.LETIS, model.Rf6.HwType);
                Assert.IsType<Letis>(model.Rf6.HwData);
                Assert.False(first.Initialised);
            }
            finally
            {
                model.Rf6.Dispose();
            }
        }

        [Fact]
        public void UnsupportedUnitIsReportedAndTheModelStaysUsable()
        {
            TopLevelModel model = new TopLevelModel();
            HardwareWrapper before = model.Rf6;
            Dock.Set("USBI2CIO_PINS", "0x28");   // RFIC4_6
            try
            {
                // Pins 0x28 match none of HardwareTypeOf's cases, so the type is Unknown and the
                // wrapper's constructor throws; Connect closes the dock and rethrows.
                RFsynth6Exception error = Assert.Throws<RFsynth6Exception>(() => model.Connect(0));
                Assert.Contains("Unknown", error.Message);
            }
            finally
            {
                Dock.Set("USBI2CIO_PINS", "0");
            }

            // Rf6 is still the unconnected wrapper the model was built with, and the scan settings
            // keep working.
            Assert.Same(before, model.Rf6);
            Assert.False(model.Rf6.Initialised);
            model.UpdateScanSettings(ActiveRunType.SinglePoint);
            Assert.Equal(ActiveRunType.SinglePoint, model.ActiveRunType);
        }

        [Fact]
        public void TheUnitsTypeAndVersionSetRangeAndFirmware()
        {
            TopLevelModel model = ConnectWithPins("0x30");
            try
            {
                // The pins gave RF3000mk2, but the cap follows the unit's reported Description,
                // which has not arrived yet.
                Assert.Equal(RFsynth6Constants.MAX_FREQ, model.FreqRangeMax);
                bool versionRaised = false;
                model.PropertyChanged += (s, e) => versionRaised |= e.PropertyName == "RfSoftwareVersion";

                // An RF3000 caps the range at 3000 MHz.
                model.Rf6.TxString("01,07,C0,02,00,00,01,05,04");
                // The reply reports RF3000mk2 with version 1.5. The wrapper's SoftwareVersion
                // change is re-raised as RfSoftwareVersion, and its Description change re-applies
                // the cap.
                Assert.True(WaitFor(() => model.RfSoftwareVersion == "1.5"));
                Assert.True(versionRaised);
                Assert.Equal(DalrotroHardwareType.RF3000mk2, model.RfDescription);
                Assert.Equal(RFsynth6Constants.RF3000_MAX_FREQ, model.FreqRangeMax);
                Assert.False(model.IsNew6000);
                model.FreqRangeMax = 5000;
                Assert.Equal(RFsynth6Constants.RF3000_MAX_FREQ, model.FreqRangeMax);

                // An RF6000 is new from firmware 0.29 on; 0.5 is 0.05, older.
                model.Rf6.TxString("01,07,C0,04,00,00,00,05,04");
                // 0 + 5 / 100.0 = 0.05, below the 0.29 threshold.
                Assert.True(WaitFor(() => model.RfSoftwareVersion == "0.5"));
                Assert.False(model.IsNew6000);
                model.Rf6.TxString("01,07,C0,04,00,00,00,1D,04");
                Assert.True(WaitFor(() => model.RfSoftwareVersion == "0.29"));
                Assert.True(model.IsNew6000);
                // The cap did not rise when the unit reported RF6000; only this explicit set
                // reaches the RF6000 limit, which is at least 5000.
                model.FreqRangeMax = 5000;
                Assert.Equal(5000, model.FreqRangeMax);
            }
            finally
            {
                model.Rf6.Dispose();
            }
        }
    }
}
