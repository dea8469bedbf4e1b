namespace RFsynth6.ViewModel
{
    /// <summary>
    /// Holds one display string so a list or view can bind to its Label property.
    /// </summary>
    public class LabelItem
    {
        public string Label { get; set; }
    }
}
