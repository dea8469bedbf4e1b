/*
 * Holds one plotted point, a DateTime X with its Y value, for a chart over time.
 */
using System;

namespace RFsynth6.ViewModel
{
    public class TimePlotItem
    {
        public DateTime X { get; set; }
        public double Y { get; set; }
    }
}
