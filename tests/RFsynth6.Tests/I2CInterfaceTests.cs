/*
 * Drives the I2C send and receive path against a dock that echoes back what it is sent. Commands
 * go out as strings of comma-separated hex bytes, and they come back from RxString as whole
 * frames. Each frame seen here starts with 01, then has a count of the bytes after it, and ends
 * with 04. Every test gets its own interface on the shared pointer and closes it in Dispose. The
 * collection attribute makes xUnit run these tests one at a time, because the dock, its settings
 * and the static error counter are shared.
 */
using System;
using System.Collections.Generic;
using I2CWrapper;
using Xunit;

namespace RFsynth6.Tests
{
    /// <summary>
    /// The library's send and receive through the stand-in driver, whose dock echoes what is sent.
    /// </summary>
    [Collection(Dock.Collection)]
    public class I2CInterfaceTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a fresh class instance per test, so each test opens its own interface and
        /// Dispose closes it before the next one.
        /// </summary>
        private readonly I2CInterface dock = new I2CInterface(I2CPointer.Instance.Pointer, 0);

        public void Dispose()
        {
            dock.CloseInstance();
        }

        [Fact]
        public void SentFrameComesBack()
        {
            dock.TxString(I2cCommandRF6000.RequestHardwareTypeAndFirmwareVersion);

            // RxString returns true and fills the list only when at least one complete frame has
            // arrived.
            Assert.True(dock.RxString(out List<byte[]> frames));
            Assert.Equal(new byte[] { 0x01, 0x03, 0x20, 0x00, 0x04 }, Assert.Single(frames));
            // A second read returns false, which shows that a frame is handed out once and then
            // consumed.
            Assert.False(dock.RxString(out frames));
        }

        [Fact]
        public void TwoFramesInOneReadComeBackAsTwo()
        {
            // Two sends made before any read are gathered by one read and come back as two frames,
            // in the order they were sent.
            dock.TxString("01,03,C4,07,04");
            dock.TxString("01,04,CA,01,2C,04");

            Assert.True(dock.RxString(out List<byte[]> frames));
            Assert.Equal(2, frames.Count);
            Assert.Equal(new byte[] { 0x01, 0x03, 0xC4, 0x07, 0x04 }, frames[0]);
            Assert.Equal(new byte[] { 0x01, 0x04, 0xCA, 0x01, 0x2C, 0x04 }, frames[1]);
        }

        [Fact]
        public void FrameSplitAcrossReadsComesBackWholeOnce()
        {
            // Count 05 announces five more bytes, but only C4 has arrived, so no frame is complete
            // yet and the bytes are held for the next read.
            dock.TxString("01,05,C4");
            Assert.False(dock.RxString(out List<byte[]> frames));

            // The four new bytes complete the frame: 01, 05, then C4,07,00,00,04, which is the
            // five counted bytes.
            dock.TxString("07,00,00,04");
            Assert.True(dock.RxString(out frames));
            Assert.Equal(new byte[] { 0x01, 0x05, 0xC4, 0x07, 0x00, 0x00, 0x04 }, Assert.Single(frames));
            Assert.False(dock.RxString(out frames));
        }

        [Fact]
        public void BytesOutsideAFrameAreSkipped()
        {
            // Noise, then a start byte whose frame has the wrong stop byte, then a good frame.
            dock.TxString("00,7F,01,03,C4,07,05,01,03,C4,09,04");

            // The 00 and 7F are dropped. The first 01,03 frame ends in 05 rather than 04, so it is
            // discarded. Only the second frame survives.
            Assert.True(dock.RxString(out List<byte[]> frames));
            Assert.Equal(new byte[] { 0x01, 0x03, 0xC4, 0x09, 0x04 }, Assert.Single(frames));
        }

        [Fact]
        public void MalformedCommandThrowsAndSendsNothing()
        {
            // "2G" is not hex and "100" does not fit in one byte, so each command is rejected
            // before anything reaches the dock.
            Assert.Throws<DalrotroTransmitException>(() => dock.TxString("01,03,2G,00,04"));
            Assert.Throws<DalrotroTransmitException>(() => dock.TxString("01,100,04"));

            Assert.False(dock.RxString(out _));
        }

        [Fact]
        public void RepeatedFailuresBecomeFatal()
        {
            // TxString_Errors is static, so it counts failures across instances. Ten failures in a
            // row each throw the ordinary transmit exception.
            for (int i = 0; i < 10; i++)
            {
                Assert.Throws<DalrotroTransmitException>(() => dock.TxString("zz"));
            }
            // The eleventh failure in a row throws the fatal exception instead.
            Assert.Throws<DalrotroTransmitFatalException>(() => dock.TxString("zz"));

            // A good send resets the shared counter to zero, so later tests start with no failures
            // counted.
            dock.TxString("01,02,00,04");
            Assert.Equal(0, I2CInterface.TxString_Errors);
        }

        [Fact]
        public void DisplayFunctionSendsTheParameterAsHex()
        {
            // The 0x3C argument appears as the byte 3C in the frame; the rest of the frame comes
            // from the function itself.
            dock.displayfunction(2, 0x3C);

            Assert.True(dock.RxString(out List<byte[]> frames));
            Assert.Equal(new byte[] { 0x01, 0x04, 0x93, 0x01, 0x3C, 0x04 }, Assert.Single(frames));
        }

        [Fact]
        public void ReadIoPortsKeepsBitsTwoToSeven()
        {
            // 0x1FF sets bits 0 to 8. Keeping only bits 2 to 7 leaves 0xFC, which is 11111100 in
            // binary.
            Dock.Set("USBI2CIO_PINS", "0x1FF");
            try
            {
                Assert.True(dock.ReadIoPorts(out ulong identifier));
                Assert.Equal(0xFCUL, identifier);
            }
            finally
            {
                // The pin setting is shared by the collection, so it is restored even when the
                // assertions fail.
                Dock.Set("USBI2CIO_PINS", "0");
            }
        }

        [Fact]
        public void NumberOfDocksCountsTheDocks()
        {
            // The dock count is read from this setting. It is put back to 1 afterwards so that
            // other tests see a single dock.
            Dock.Set("USBI2CIO_DOCKS", "3");
            try
            {
                Assert.Equal(3, I2cInterface.NumberOfDocks());
            }
            finally
            {
                Dock.Set("USBI2CIO_DOCKS", "1");
            }
        }
    }
}
