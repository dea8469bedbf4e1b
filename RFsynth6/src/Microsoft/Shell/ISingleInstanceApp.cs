using System.Collections.Generic;

namespace Microsoft.Shell
{
    /// <summary>
    /// Interface bound for external command line calls
    /// </summary>
    public interface ISingleInstanceApp
    {
        /// <summary>
        /// Receives the arguments of a later launch; the returned bool reports whether they were
        /// handled.
        /// </summary>
        bool SignalExternalCommandLineArgs(IList<string> args);
    }
}
