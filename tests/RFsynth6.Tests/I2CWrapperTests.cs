/*
 * Checks that the command builders produce strings of comma-separated hex bytes. Each string
 * starts with 01, then a count, a command byte, the caller's parameter strings in fixed positions,
 * and ends with 04. Parameters are placed as given, without conversion. Text commands become
 * padded character codes. A second class checks that the user comparer sorts by name, or by start
 * date with the newest first.
 */
using System;
using System.Collections.Generic;
using I2CWrapper;
using Xunit;

namespace RFsynth6.Tests
{
    public class I2cCommandTests
    {
        [Fact]
        public void CompactCommandsFillTheirParameters()
        {
            // The five parameters follow the command byte 31 in order, and the count 07 covers
            // those six bytes plus the closing 04.
            Assert.Equal("01,07,31,02,10,20,30,40,04", I2cCommand.Seti2cTimeDate("02", "10", "20", "30", "40"));
            Assert.Equal("01,04,58,01,07,04", I2cCommand.Requesti2cLimit("01", "07"));
        }

        [Fact]
        public void Rf3CommandsFillTheirParameters()
        {
            Assert.Equal("01,03,21,02,04", I2cCommandRF3.RequestProbeAmplitudeAndDACsetting("02"));
            // The power level lands straight after the command byte, and the fixed bytes A5,F3
            // follow it.
            Assert.Equal("01,05,45,10,A5,F3,04", I2cCommandRF3.SetTheRF3000ModulePowerLevelOutput("10"));
        }

        [Fact]
        public void Rf6000CommandsFillTheirParameters()
        {
            // SetFrequency takes bytes that are already joined with commas and inserts them
            // verbatim, so its count 06 covers 4E, the four bytes and 04.
            Assert.Equal("01,06,4E,12,34,56,78,04", I2cCommandRF6000.SetFrequency("12,34,56,78"));
            // The parameter is followed by a fixed 00 byte.
            Assert.Equal("01,04,52,01,00,04", I2cCommandRF6000.SetFeedbackSource("01"));
            // The two parameters sit at fixed slots among constant bytes, the first after 82,FF,00
            // and the second just before 04.
            Assert.Equal("01,0E,41,82,FF,00,11,00,00,00,00,22,04", I2cCommandRF6000.SetTheOutputAmplitudeDACandProbe("11", "22"));
        }

        [Fact]
        public void LetisRangeTemplateMatchesTheFixedRange()
        {
            // Building the template with "02" gives the same string as the fixed constant, which
            // has to be cast to string for the comparison.
            Assert.Equal((string)I2cCommandLetis.SetLetisRangePA1, I2cCommandLetis.SetLetisRange("02"));
            Assert.Equal("01,03,3E,00,04", I2cCommandLetis.DisableWatchdogTimer("00"));
        }

        [Fact]
        public void TextIsSentAsPaddedHexCharacters()
        {
            // "AB" becomes 41,42 and is padded with spaces (20) to eight characters. The count 0c
            // then covers 37,A5,78, the eight characters and 04, which makes 12 bytes.
            Assert.Equal("01,0c,37,A5,78,41,42,20,20,20,20,20,20,04", I2cCommand.WriteDalrotroSerialNumber("AB"));
            // Longer than eight characters: cut to eight.
            Assert.Equal("01,0c,37,A5,78,31,32,33,34,35,36,37,38,04", I2cCommand.WriteDalrotroSerialNumber("123456789"));
            // "Hi" becomes 48,69 followed by 19 spaces, which makes 21 characters. Then comes a
            // 00, and 1B = 27 covers 90,01,00,00, the 21 characters, 00 and 04.
            string display = I2cCommand.WriteDalrotroDisplay("01", "00", "00", "Hi");
            Assert.Equal("01,1B,90,01,00,00,48,69," + string.Concat(System.Linq.Enumerable.Repeat("20,", 19)) + "00,04", display);
            // The count byte 1B covers every byte after it.
            Assert.Equal(2 + 0x1B, display.Split(',').Length);
        }
    }

    public class UserHSEComparerTests
    {
        [Fact]
        public void SortsByNameAndByNewestStartFirst()
        {
            var older = new UserHSE { name = "Bert", startdate = new DateTime(2020, 1, 1) };
            var newer = new UserHSE { name = "Anna", startdate = new DateTime(2021, 1, 1) };
            var list = new List<UserHSE> { older, newer };

            // Sorting by name in ascending order puts Anna first, ahead of Bert.
            list.Sort(new UserHSEComparer(UserHSEComparer.CompareType.Name));
            Assert.Equal("Anna", list[0].name);

            // Reversing first puts the older entry in front, so the date sort really has to move
            // it back.
            list.Reverse();
            list.Sort(new UserHSEComparer(UserHSEComparer.CompareType.Startdescenddate));
            Assert.Equal(new DateTime(2021, 1, 1), list[0].startdate);
        }
    }
}
