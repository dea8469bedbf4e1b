/*
 * Collects timestamped log lines from any thread in a concurrent queue, trims the oldest after
 * each add, and hands out a snapshot for the issue report.
 */
using System;
using System.Collections.Concurrent;

namespace Utility
{
    /// <summary>
    /// The program's diagnostic log, shared by all threads: it keeps the newest MaxEntries lines,
    /// which the issue report writes out.
    /// </summary>
    public sealed class DebugQueue
    {
        public enum DiagDebugType
        {
            Debug,
            Verbose,
            Error
        }

        public enum DiagSource
        {
            Model,
            Letis,
            PC,
            RFModel,
            Frontend
        }

        internal const int MaxEntries = 1000;
        private static readonly DebugQueue instance = new DebugQueue();
        private readonly ConcurrentQueue<string> entries = new ConcurrentQueue<string>();

        public static DebugQueue Instance
        {
            get { return instance; }
        }

        public string[] Entries
        {
            // A copy, oldest first; later adds do not change it.
            get { return entries.ToArray(); }
        }

        public void Add(DiagDebugType type, DiagSource source, string method, string text)
        {
            entries.Enqueue(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2} {3}: {4}", DateTime.Now, type, source, method, text));
            string dropped;
            // Trims until the count is back at MaxEntries: the 1001st add dequeues the oldest
            // line. With several threads adding at once, the count can briefly exceed the limit.
            while (entries.Count > MaxEntries && entries.TryDequeue(out dropped))
            {
            }
        }
    }
}
