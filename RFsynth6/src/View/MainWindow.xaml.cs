using System.Windows;
using System.Windows.Controls;
using RFsynth6.Model;

namespace RFsynth6.View
{
    /// <summary>
    /// The main window; each screen makes its own view model over TopLevelModel.Instance.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The chosen run-type tab becomes the active run type. Selection changes of the lists
        /// inside the tabs bubble up here too, and are passed over.
        /// </summary>
        private void RunTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source == runTypes)
            {
                TopLevelModel.Instance.UpdateScanSettings((ActiveRunType)runTypes.SelectedIndex);
            }
        }
    }
}
