using MvvmHelper;

namespace RFsynth6.Model
{
    /// <summary>
    /// One point of the custom scan: a frequency and the field to hold there.
    /// </summary>
    public class SetPoint : ObservableObject
    {
        private double frequency;
        private double field;

        public double Frequency
        {
            get { return frequency; }
            set
            {
                if (value != frequency)
                {
                    frequency = value;
                    RaisePropertyChanged("Frequency");
                }
            }
        }

        public double Field
        {
            get { return field; }
            set
            {
                if (value != field)
                {
                    field = value;
                    RaisePropertyChanged("Field");
                }
            }
        }
    }
}
