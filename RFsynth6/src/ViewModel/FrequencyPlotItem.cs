/*
 * Holds one plotted point, a numeric X with its Y value, for a frequency chart.
 */
namespace RFsynth6.ViewModel
{
    public class FrequencyPlotItem
    {
        public double X { get; set; }
        public double Y { get; set; }

    }
}
