using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;

namespace Microsoft.Shell
{
    /// <summary>
    /// Lets one instance of the application run per user. The first instance holds a named mutex
    /// and listens on a named pipe; a later launch sends its command-line arguments down the pipe
    /// and ends, and the first instance hands them to SignalExternalCommandLineArgs on its UI
    /// thread.
    /// </summary>
    public static class SingleInstance<TApplication>
        where TApplication : Application, ISingleInstanceApp
    {
        private static Mutex singleInstanceMutex;

        /// <summary>
        /// True for the first instance, which then goes on to run; false after the arguments were
        /// handed to the running instance.
        /// </summary>
        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            string channel = uniqueName + ":" + Environment.UserName;
            bool first;
            singleInstanceMutex = new Mutex(true, channel, out first);
            if (first)
            {
                new Thread(() => Listen(channel)) { IsBackground = true, Name = "SingleInstance" }.Start();
            }
            else
            {
                using (NamedPipeClientStream client = new NamedPipeClientStream(".", channel, PipeDirection.Out))
                using (StreamWriter writer = new StreamWriter(client))
                {
                    client.Connect(5000);
                    writer.Write(string.Join("\n", Environment.GetCommandLineArgs()));
                }
            }
            return first;
        }

        public static void Cleanup()
        {
            singleInstanceMutex.ReleaseMutex();
            singleInstanceMutex.Dispose();
        }

        private static void Listen(string channel)
        {
            while (true)
            {
                IList<string> args;
                using (NamedPipeServerStream server = new NamedPipeServerStream(channel, PipeDirection.In))
                using (StreamReader reader = new StreamReader(server))
                {
                    server.WaitForConnection();
                    args = reader.ReadToEnd().Split('\n');
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    ((TApplication)Application.Current).SignalExternalCommandLineArgs(args)));
            }
        }
    }
}
