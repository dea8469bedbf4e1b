using System.Collections.Generic;
using System.Windows;

namespace RFsynth6.ViewModel
{
    /// <summary>
    /// Holds one display string so a list or view can bind to its Label property.
    /// </summary>
    public class LabelItem
    {
        public string Label { get; set; }
    }

    /// <summary>
    /// Chooses the dock to connect when several are plugged in: one LabelItem a dock, the first
    /// chosen until the user picks another.
    /// </summary>
    public partial class SelectPortView : Window
    {
        private readonly List<LabelItem> ports = new List<LabelItem>();

        public SelectPortView(int docks)
        {
            for (int i = 0; i < docks; i++)
            {
                ports.Add(new LabelItem { Label = "Dock " + i });
            }
            InitializeComponent();
            DataContext = this;
            portList.SelectedIndex = 0;
        }

        public List<LabelItem> Ports
        {
            get { return ports; }
        }

        public byte Port
        {
            get { return (byte)portList.SelectedIndex; }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
