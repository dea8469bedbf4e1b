/*
 * Holds user-adjustable settings: results and program-data paths, the selected probe, sound
 * options, calibration strings for each probe type, and the delay and noise thresholds used for
 * settling. The two delay setters raise any value below 100 to 100. CreateCellCalibSpace sizes the
 * calibration list from the ProbeType enum.
 */
using I2CWrapper;
using MvvmHelper;
using Utility;
using RFsynth6.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RFsynth6.Model
{
    public class SystemSettingsClass
    {
        private string resultsPath;
        private string programDataPath;
        List<string> cellCalibData;       // list of calibration strings, one for a probe type.
        private ProbeType probe;
        private bool playSounds;
        private string soundWav;
        /// <summary>
        /// The defaults are 1000 for settle, 200 for DAC response and 0.1 for noise, and only the
        /// two delays have a lower bound.
        /// </summary>
        private int settleDelay = 1000;
        private int dacResponseDelay = 200;
        private double settledNoisePercentage = 0.1;

        public SystemSettingsClass()
        {
            cellCalibData = new List<string>();
        }
        public string ResultsPath
        {
            get { return resultsPath; }
            set { resultsPath = value; }
        }
        public string ProgramDataPath
        {
            get { return programDataPath; }
            set { programDataPath = value; }
        }
        public List<string> CellCalibData
        {
            get { return cellCalibData; }
            set { cellCalibData = value; }
        }
        public ProbeType Probe
        {
            get { return probe; }
            set { probe = value; }
        }
        /// <summary>
        /// Stores the value and then raises it to 100 if it is lower, so 50 becomes 100 and 250
        /// stays 250. DacResponseDelay below applies the same floor.
        /// </summary>
        public int SettleDelay
        {
            get { return settleDelay; }
            set
            {
                settleDelay = value;
                if (settleDelay < 100)
                {
                    settleDelay = 100;
                }
            }
        }
        public int DacResponseDelay
        {
            get { return dacResponseDelay; }
            set
            {
                dacResponseDelay = value;
                if (dacResponseDelay < 100)
                {
                    dacResponseDelay = 100;
                }
            }
        }
        public bool PlaySounds
        {
            get { return playSounds; }
            set { playSounds = value; }
        }
        public string SoundWav
        {
            get { return soundWav; }
            set { soundWav = value; }
        }
        public double SettledNoisePercentage
        {
            get { return settledNoisePercentage; }
            // Any value is accepted, including negatives or zero.
            set { settledNoisePercentage = value; }
        }
        /// <summary>
        /// Appends one empty string for each ProbeType value to whatever the list already holds.
        /// Calling it on a list that is not empty, or twice, makes the list longer than the number
        /// of probe types.
        /// </summary>
        internal void CreateCellCalibSpace()
        {
            foreach (var value in Enum.GetValues(typeof(ProbeType)))
            {
                cellCalibData.Add(string.Empty);
            }
        }
    }
}
