using System;
using System.Collections.Generic;
using System.Windows;
using I2CWrapper;
using Microsoft.Shell;
using RFsynth6.Model;
using RFsynth6.View;
using RFsynth6.ViewModel;

namespace RFsynth6
{
    /// <summary>
    /// The start: one instance runs; it connects the dock (choosing one when there are several),
    /// shows the main window and disposes the connected unit at exit.
    /// </summary>
    public partial class App : Application, ISingleInstanceApp
    {
        [STAThread]
        public static void Main()
        {
            if (SingleInstance<App>.InitializeAsFirstInstance("RFsynth6"))
            {
                App application = new App();
                application.InitializeComponent();
                application.Run();
                SingleInstance<App>.Cleanup();
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            TopLevelModel model = TopLevelModel.Instance;
            // Shows the user a message itself when the driver is missing, and then gives 0.
            int docks = I2cInterface.NumberOfDocks();
            byte port = 0;
            if (docks > 1)
            {
                SelectPortView selectPort = new SelectPortView(docks);
                selectPort.ShowDialog();
                port = selectPort.Port;
            }
            // Made before Connect: the screens' view models must hear the unit's type and version,
            // which Connect asks for once.
            MainWindow = new MainWindow();
            if (docks > 0)
            {
                try
                {
                    model.Connect(port);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + "\nThe program goes on without hardware.", "RFsynth6: connection failed", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            TopLevelModel.Instance.Rf6.Dispose();
            base.OnExit(e);
        }

        /// <summary>
        /// A later launch brings the running main window to the front.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            if (MainWindow == null)
            {
                return false;
            }
            if (MainWindow.WindowState == WindowState.Minimized)
            {
                MainWindow.WindowState = WindowState.Normal;
            }
            MainWindow.Activate();
            return true;
        }
    }
}
