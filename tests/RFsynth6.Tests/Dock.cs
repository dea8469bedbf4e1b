using System.Runtime.InteropServices;
using Xunit;

// The diagnostic log and TopLevelModel.Instance are shared by the whole process too.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RFsynth6.Tests
{
    /// <summary>
    /// The stand-in driver keeps its docks and pins per process, so every test that opens a dock
    /// runs in this one collection, one at a time.
    /// </summary>
    [CollectionDefinition(Dock.Collection, DisableParallelization = true)]
    public class Dock
    {
        public const string Collection = "Stand-in dock";

        [DllImport("libc", SetLastError = true)]
        private static extern int setenv(string name, string value, int overwrite);

        /// <summary>
        /// Sets the stand-in's USBI2CIO_PINS or USBI2CIO_DOCKS; it reads the process's native
        /// environment, which Environment.SetEnvironmentVariable does not change on Linux.
        /// </summary>
        public static void Set(string name, string value)
        {
            setenv(name, value, 1);
        }
    }
}
