using RFsynth6.Model;

namespace RFsynth6.ViewModel
{
    /// <summary>
    /// One entry of a modulation list; a disabled entry is one the unit's firmware lacks.
    /// </summary>
    public class ModulationOption
    {
        public ModulationTypes Modulation { get; set; }
        public bool IsEnabled { get; set; }
    }
}
