/*
 * Gathers the connected unit's type, serial number and firmware version, together with a snapshot
 * of the diagnostic log, into a new text file in the program data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RFsynth6.Model;
using Utility;

namespace RFsynth6.ReportLogHelpers
{
    /// <summary>
    /// Writes a diagnostic report for a user's issue: the connected unit, then the diagnostic log.
    /// </summary>
    public static class IssueManager
    {
        public static void ReportIssue()
        {
            TopLevelModel model = TopLevelModel.Instance;
            string folder = model.SystemSettings.ProgramDataPath;
            // Does nothing when the folder already exists.
            Directory.CreateDirectory(folder);
            List<string> lines = new List<string>();
            lines.Add("RFsynth6 issue report " + DateTime.Now);
            lines.Add("Unit: " + model.Rf6.Description);
            lines.Add("Serial number: " + model.Rf6.HwData.SerialNumber);
            lines.Add("Software version: " + model.Rf6.SoftwareVersion);
            lines.Add("Diagnostic log:");
            lines.AddRange(DebugQueue.Instance.Entries);
            // The name carries milliseconds, so reports made seconds apart do not overwrite each
            // other. DateTime.Now is read again here, so the name can differ slightly from the
            // header time.
            File.WriteAllLines(Path.Combine(folder, string.Format("IssueReport_{0:yyyyMMdd_HHmmss_fff}.txt", DateTime.Now)), lines);
        }
    }
}
