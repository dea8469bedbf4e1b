/*
 * Tests the scan model and the view models that write into it. They cover the run-time estimate
 * for each run type, clamping and ordering of values pushed through the view models, and the
 * minimum on settings delays. A second class works through the shared TopLevelModel.Instance, as
 * the screens do. It covers the modulation list enabled by firmware version, the bounded
 * diagnostic log, and the issue report. These tests change singleton state, so they share one
 * collection to run one at a time, and they restore the unit's state in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using RFsynth6.Model;
using RFsynth6.ReportLogHelpers;
using RFsynth6.ViewModel;
using Utility;
using Xunit;

namespace RFsynth6.Tests
{
    public class ScanSettingsTests
    {
        [Fact]
        public void EstimatedTimeFollowsTheActiveRunsPoints()
        {
            TopLevelModel model = new TopLevelModel { StartFrequency = 80, EndFrequency = 1000, StepSize = 10, Dwell = 3 };
            // Each point costs its dwell plus the fixed settle estimate, and the total is that
            // cost times the number of points in the active run.
            double perPoint = 3 + RFsynth6Constants.ESTIMATED_SETTLE_TIME;

            model.UpdateScanSettings(ActiveRunType.StandardScan);
            // A standard scan from 80 to 1000 in steps of 10 has (1000 − 80) / 10 + 1 = 93 points.
            Assert.Equal(TimeSpan.FromSeconds(93 * perPoint), model.EstimatedTotalTime);

            model.CustomScanSetPoints.Add(new SetPoint { Frequency = 100, Field = 3 });
            model.CustomScanSetPoints.Add(new SetPoint { Frequency = 200, Field = 3 });
            // A custom scan counts its set points, so the two added here give 2 points.
            model.UpdateScanSettings(ActiveRunType.CustomScan);
            Assert.Equal(ActiveRunType.CustomScan, model.ActiveRunType);
            Assert.Equal(TimeSpan.FromSeconds(2 * perPoint), model.EstimatedTotalTime);

            model.UpdateScanSettings(ActiveRunType.SinglePoint);
            Assert.Equal(TimeSpan.FromSeconds(perPoint), model.EstimatedTotalTime);

            // Dwell recomputes the estimate of the active run.
            model.Dwell = 10;
            // The run is still SinglePoint, so the estimate becomes 1 × (10 + settle) without
            // another UpdateScanSettings call.
            Assert.Equal(TimeSpan.FromSeconds(10 + RFsynth6Constants.ESTIMATED_SETTLE_TIME), model.EstimatedTotalTime);
        }

        [Fact]
        public void StandardScanSwapsAStartAboveTheEnd()
        {
            TopLevelModel model = new TopLevelModel { StartFrequency = 80, EndFrequency = 1000, StepSize = 10 };
            StandardScanViewModel standard = new StandardScanViewModel(model);

            // A start of 2000 is above the end of 1000, so the two values are swapped rather than
            // rejected.
            standard.StartFrequency = 2000;

            Assert.Equal(1000, model.StartFrequency);
            Assert.Equal(2000, model.EndFrequency);
            // Applied while the system is idle: the estimate is that of the new range.
            Assert.Equal(TimeSpan.FromSeconds(101 * (model.Dwell + RFsynth6Constants.ESTIMATED_SETTLE_TIME)), model.EstimatedTotalTime);
        }

        [Fact]
        public void SingleFrequencyClampsAndStepsWithinRange()
        {
            TopLevelModel model = new TopLevelModel { FreqRangeMin = 80, FreqRangeMax = 1000, FieldRangeMin = 0, FieldRangeMax = 20 };
            SingleFrequencyViewModel single = new SingleFrequencyViewModel(model);
            Assert.Equal(ModulationTypes.None, single.SelectedModulation.Modulation);

            // 1200 is clamped to FreqRangeMax (1000). At the maximum, the increase command cannot
            // execute.
            single.FrequencySetPoint = 1200;
            Assert.Equal(1000, model.FrequencySetPoint);
            Assert.False(single.IncreaseFrequency.CanExecute(null));
            // 10 is raised to FreqRangeMin (80), and at the minimum the decrease command is
            // disabled.
            single.FrequencySetPoint = 10;
            Assert.Equal(80, model.FrequencySetPoint);
            Assert.False(single.DecreaseFrequency.CanExecute(null));

            single.FrequencySetPoint = 990;
            single.FrequencyStep = 20;
            // 990 + 20 = 1010 is clamped to 1000. The decrease that follows gives 1000 − 20 = 980.
            single.IncreaseFrequency.Execute(null);
            Assert.Equal(1000, model.FrequencySetPoint);
            single.DecreaseFrequency.Execute(null);
            Assert.Equal(980, model.FrequencySetPoint);

            single.FieldSetPoint = 1;
            single.FieldStep = 5;
            // 1 − 5 = −4 is clamped to FieldRangeMin, which is 0.
            single.DecreaseField.Execute(null);
            Assert.Equal(0, model.FieldSetPoint);
            single.FieldSetPoint = 25;
            Assert.Equal(20, model.FieldSetPoint);
        }

        [Fact]
        public void EutLimitsKeepLowerAtOrBelowUpper()
        {
            TopLevelModel model = new TopLevelModel();
            ConfigureEutViewModel eut = new ConfigureEutViewModel(model);

            // A new model has an upper limit of 0, so a lower limit of 5 would exceed it and is
            // refused.
            eut.Alower = 5;
            Assert.Equal(0, eut.Alower);
            eut.Ahigher = 10;
            eut.Alower = 5;
            // An upper limit of 4 would fall below the lower limit of 5, so it is refused and 10
            // stays.
            eut.Ahigher = 4;
            Assert.Equal(5, model.GetLowerLimit(Channel.A));
            Assert.Equal(10, model.GetUpperLimit(Channel.A));
            // Equal limits are allowed, so 10 is accepted as the lower limit.
            eut.Alower = 10;
            Assert.Equal(10, model.GetLowerLimit(Channel.A));

            // Each channel keeps its own limits: setting D's upper limit leaves C's at 0.
            eut.Dhigher = 7;
            Assert.Equal(7, model.GetUpperLimit(Channel.D));
            Assert.Equal(0, model.GetUpperLimit(Channel.C));
        }

        [Fact]
        public void SettingsRaiseDelaysUnder100To100()
        {
            // The object initializer goes through the property setters, so both 50 and −1 are
            // raised to the minimum of 100.
            SystemSettingsClass settings = new SystemSettingsClass { SettleDelay = 50, DacResponseDelay = -1 };
            Assert.Equal(100, settings.SettleDelay);
            Assert.Equal(100, settings.DacResponseDelay);
            settings.SettleDelay = 250;
            Assert.Equal(250, settings.SettleDelay);
        }
    }

    /// <summary>
    /// Tests through TopLevelModel.Instance, as the screens and the report use it.
    /// </summary>
    [Collection("Shared model")]
    public class SharedModelTests
    {
        [Fact]
        public void ModulationListEnablesOnlyTheOldSetOnOldFirmware()
        {
            // The shared unit data is changed here and put back in the finally block, so the
            // report test and others still see an Unknown unit.
            HardwareBase unit = TopLevelModel.Instance.Rf6.HwData;
            ScanCommonControlsViewModel controls = new ScanCommonControlsViewModel();
            try
            {
                unit.Description = DalrotroHardwareType.RF6000;
                unit.SoftwareVersion = "0.28";
                // ForceUpdate makes the controls read the firmware version again and rebuild which
                // modulation options are enabled.
                controls.ForceUpdate.Execute(null);
                // With version 0.28, only the names in ModulationTypes_Old are enabled, but every
                // ModulationTypes value is still listed.
                string[] enabled = controls.ModulationOptions.Where(o => o.IsEnabled).Select(o => o.Modulation.ToString()).ToArray();
                Assert.Equal(Enum.GetNames(typeof(ModulationTypes_Old)), enabled);
                Assert.Equal(Enum.GetValues(typeof(ModulationTypes)).Length, controls.ModulationOptions.Count);

                unit.SoftwareVersion = "0.29";
                controls.ForceUpdate.Execute(null);
                Assert.All(controls.ModulationOptions, o => Assert.True(o.IsEnabled));

                // Built on a model of its own, the controls have their list too.
                ScanCommonControlsViewModel own = new ScanCommonControlsViewModel(new TopLevelModel());
                Assert.Equal(ModulationTypes.None, own.SelectedModulation.Modulation);
            }
            finally
            {
                unit.Description = DalrotroHardwareType.Unknown;
                unit.SoftwareVersion = null;
            }
        }

        [Fact]
        public void DiagnosticLogKeepsTheNewestLines()
        {
            // The loop adds MaxEntries + 1 lines, one more than the log holds, so the oldest line
            // has to be dropped.
            for (int i = 0; i <= DebugQueue.MaxEntries; i++)
            {
                DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Verbose, DebugQueue.DiagSource.Model, "Test", "line " + i);
            }

            string[] entries = DebugQueue.Instance.Entries;
            Assert.True(entries.Length <= DebugQueue.MaxEntries);
            Assert.Contains(entries, e => e.EndsWith("line " + DebugQueue.MaxEntries));
            Assert.DoesNotContain(entries, e => e.EndsWith("line 0"));
        }

        [Fact]
        public void ReportIssueWritesTheUnitAndTheLog()
        {
            // A unique temporary folder keeps the report file apart from other runs. Pointing
            // ProgramDataPath at it makes ReportIssue write there.
            string folder = Path.Combine(Path.GetTempPath(), "RFsynth6-report-" + Guid.NewGuid());
            TopLevelModel.Instance.SystemSettings.ProgramDataPath = folder;
            try
            {
                // The folder name makes the marker unique, so finding it in the report proves that
                // this log entry was written out.
                DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Error, DebugQueue.DiagSource.Frontend, "Test", "marker " + folder);

                IssueManager.ReportIssue();

                string report = File.ReadAllText(Assert.Single(Directory.GetFiles(folder)));
                Assert.Contains("Unit: Unknown", report);
                // Log entries appear in the report as type, source and caller, then a colon and
                // the message.
                Assert.Contains("Error Frontend Test: marker " + folder, report);
            }
            finally
            {
                // The folder and its report file are deleted even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
