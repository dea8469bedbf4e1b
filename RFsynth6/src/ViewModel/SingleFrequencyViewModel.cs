/*
 * Exposes the single-point run settings held in the shared top-level model to the view. It clamps
 * the frequency and field set points to the model's range limits and moves them by the step sizes
 * through bound commands. It also keeps a list of modulation options that is narrowed to match the
 * hardware type. Writes go straight through the properties into the model, and the model's
 * PropertyChanged events are re-raised under this class's names. RF description or version changes
 * trigger a list rebuild that is queued on the UI dispatcher. The only local state is the option
 * list and the cached selection. The constructor fills the list before it subscribes to the model.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MvvmHelper;
using Utility;

namespace RFsynth6.ViewModel
{
    /// <summary>
    /// Controls for a single-point run: fixed frequency and field set points, stepped up or down
    /// within the model's range limits.
    /// </summary>
    class SingleFrequencyViewModel:ObservableObject
    {
        /// <summary>
        /// All run settings live in this model. The parameterless constructor uses the shared
        /// Instance, so every view model built that way reads and writes the same state.
        /// </summary>
        Model.TopLevelModel mainModel;

        /// <summary>
        /// The getter reads IsEutPrompt, while the setter goes through SetEutPrompt. The value
        /// shown after a write is therefore whatever the model reports, not necessarily the value
        /// passed in.
        /// </summary>
        public bool EutPromptOn
        {
            get
            {
                return mainModel.IsEutPrompt;
            }
            set
            {
                mainModel.SetEutPrompt(value);
                RaisePropertyChanged("EutPromptOn");
            }
        }

        public double FrequencySetPoint
        {
            get
            {
                return mainModel.FrequencySetPoint;
            }
            set
            {
                // Clamps to the range limits, min first and then max. For example, with a range of
                // 80 to 1000, an input of 1200 stores 1000.
                value = ((value < mainModel.FreqRangeMin) ? mainModel.FreqRangeMin : value);
                // The max check runs after the min check, so if the limits were ever inverted the
                // max would win. For example, with min 100, max 50 and input 10, the value becomes
                // 100 and then 50.
                value = ((value > mainModel.FreqRangeMax) ? mainModel.FreqRangeMax : value);
                mainModel.FrequencySetPoint = value;
                RaisePropertyChanged("FrequencySetPoint");
            }
        }
        /// <summary>
        /// The step is stored as given, with no range or sign check. The step commands below add or
        /// subtract it unchanged.
        /// </summary>
        public double FrequencyStep
        {
            get
            {
                return mainModel.FrequencyStep;
            }
            set
            {
                mainModel.FrequencyStep = value;
                RaisePropertyChanged("FrequencyStep");
            }
        }

        public double FieldSetPoint
        {
            get
            {
                return mainModel.FieldSetPoint;
            }
            set
            {
                // The same two-stage clamp as for frequency, using the field limits. For example,
                // with a range of 1 to 30, an input of 0.5 stores 1.
                value = ((value < mainModel.FieldRangeMin) ? mainModel.FieldRangeMin : value);
                value = ((value > mainModel.FieldRangeMax) ? mainModel.FieldRangeMax : value);
                mainModel.FieldSetPoint = value;
                RaisePropertyChanged("FieldSetPoint");
            }
        }
        /// <summary>
        /// Stored without checks, like FrequencyStep, and used as is by the field step commands.
        /// </summary>
        public double FieldStep
        {
            get
            {
                return mainModel.FieldStep;
            }
            set
            {
                mainModel.FieldStep = value;
                RaisePropertyChanged("FieldStep");
            }
        }

        private ObservableCollection<ModulationOption> _modulationTypes;
        private ModulationOption selectedModulation;
        public ModulationOption SelectedModulation
        {
            get
            {
                // The model's modulation is the source of truth, and it is looked up in the
                // current list on every read. While the list is empty during a rebuild, this
                // yields null.
                selectedModulation = _modulationTypes.Where(x => x.Modulation == mainModel.SelectedModulation).FirstOrDefault();
                return selectedModulation;
            }
            set
            {
                // The comparison is against the option cached by the last get. A null from the
                // view never reaches the model, and re-selecting the current option writes
                // nothing.
                if (value != selectedModulation && value != null) 
                { 
                    selectedModulation = value;
                    mainModel.SelectedModulation = selectedModulation.Modulation;
                    RaisePropertyChanged("SelectedModulation");
                }
            }
        }
        public ObservableCollection<ModulationOption> ModulationOptions
        {
            get
            {
                return _modulationTypes;
            }
        }

        public SingleFrequencyViewModel() : this(Model.TopLevelModel.Instance)
        {
        }

        /// <summary>
        /// Every option starts enabled. UpdateModulationList later disables options that the
        /// hardware cannot use.
        /// </summary>
        public SingleFrequencyViewModel(Model.TopLevelModel mainModel)
        {
            this.mainModel = mainModel;
            _modulationTypes = new ObservableCollection<ModulationOption>();
            foreach (Model.ModulationTypes modtype in Enum.GetValues(typeof(Model.ModulationTypes)))
            {
                _modulationTypes.Add(new ModulationOption() { Modulation = modtype, IsEnabled = true });
            }

            // Subscribing last means the handler can rely on the option list already existing.
            mainModel.PropertyChanged += MainModel_PropertyChanged;
        }

        private void MainModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Most model names are re-raised one to one. The range limits instead map onto the set
            // points that depend on them.
            switch(e.PropertyName)
            {
                case "FreqRangeMin":
                case "FreqRangeMax":
                    // A new range limit can leave the stored set point outside it, so the view
                    // re-reads the set point.
                    RaisePropertyChanged("FrequencySetPoint"); 
                    break;
                case "FieldRangeMin":
                case "FieldRangeMax":
                    RaisePropertyChanged("FieldSetPoint");
                    break;
                case "IsEutPrompt":
                    RaisePropertyChanged("EutPromptOn");
                    break;
                case "FrequencySetPoint":
                    RaisePropertyChanged("FrequencySetPoint");
                    break;
                case "FieldSetPoint":
                    RaisePropertyChanged("FieldSetPoint");
                    break;
                case "FrequencyStep":
                    RaisePropertyChanged("FrequencyStep"); 
                    break;
                case "FieldStep":
                    RaisePropertyChanged("FieldStep");
                    break;
                // This event covers a whole new single-point setup, so every bound value is
                // refreshed together.
                case "SinglePointScanChanged":
                    RaisePropertyChanged("FrequencySetPoint");
                    RaisePropertyChanged("FrequencyStep");
                    RaisePropertyChanged("FieldSetPoint");
                    RaisePropertyChanged("FieldStep");
                    RaisePropertyChanged("EutPromptOn");
                    RaisePropertyChanged("SelectedModulation");
                    break;
                case "SelectedModulation":
                    RaisePropertyChanged("SelectedModulation");
                    break;
                case "RfDescription":
                case "RfSoftwareVersion":
                    {
                        // BeginInvoke only queues the rebuild, so this handler returns before the
                        // list changes. Bindings read the old list until the dispatcher runs it.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => { UpdateModulationList(); }));
                        break;
                    }

            }            
        }

        private void UpdateModulationList()
        {
            try
            {
                // Logged at Error level even though it only traces the hardware type.
                DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Error, DebugQueue.DiagSource.Frontend, "UpdateModulationList", string.Format("UpdateModulationList: New 6000: {0}",mainModel.IsNew6000));
                // Clearing first is required. After the refill, the getter has to find the model's
                // modulation among the new option objects, not the old ones.
                ModulationOptions.Clear();
                // On the newer hardware, every member of ModulationTypes is offered and enabled.
                if (mainModel.IsNew6000)
                {
                    foreach (Model.ModulationTypes modtype in Enum.GetValues(typeof(Model.ModulationTypes)))
                    {
                        _modulationTypes.Add(new ModulationOption() { Modulation = modtype, IsEnabled = true });
                    }
                }
                else
                {
                    foreach (Model.ModulationTypes modtype in Enum.GetValues(typeof(Model.ModulationTypes)))
                    {
                        // On older hardware, an option stays in the list but is disabled unless
                        // its integer value is also defined in ModulationTypes_Old.
                        _modulationTypes.Add(new ModulationOption() { Modulation = modtype, IsEnabled = Enum.IsDefined(typeof(Model.ModulationTypes_Old), (int)modtype) });
                    }
                }
                RaisePropertyChanged("ModulationOptions");
                // If the model's modulation has no entry in the rebuilt list, the selection is
                // left alone and nothing is raised.
                if(SelectedModulation != null)
                {
                    if(!SelectedModulation.IsEnabled)
                    {
                        // Enum.GetValues returns members in ascending value order, so this picks
                        // the lowest-valued modulation. Going through the setter also writes that
                        // choice into the model.
                        SelectedModulation = ModulationOptions[0];
                    }
                    RaisePropertyChanged("SelectedModulation");
                }
            }
            catch (Exception ex)
            {
                DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Error, DebugQueue.DiagSource.Frontend, "UpdateModulationList", "SinglFrequencyVM : " + ex.Message);
            }
        }

        public void ToggleEutPromptExecute()
        {
            // This reads the model's current state and writes back the inverse, so it toggles
            // correctly even if the model was changed elsewhere.
            EutPromptOn = !EutPromptOn;
        }
        bool CanToggleEutPromptExecute()
        {
            return true;
        }
        public ICommand ToggleEutPrompt
        {
            get
            {
                // A new RelayCommand is built on every read of this property, and each read
                // re-binds the same two methods.
                return new RelayCommand(ToggleEutPromptExecute, CanToggleEutPromptExecute);
            }
        }

        /// <summary>
        /// Adding the step is capped at the range maximum. For example, 990 plus a step of 20 with
        /// a max of 1000 gives 1000. The setter then clamps the result again.
        /// </summary>
        public void IncreaseFrequencyExecute()
        {
            double newFreq = (((FrequencySetPoint + FrequencyStep) > mainModel.FreqRangeMax) ? mainModel.FreqRangeMax : (FrequencySetPoint + FrequencyStep));
            
            FrequencySetPoint = newFreq;
        }
        /// <summary>
        /// Disabled once the set point reaches the maximum. A step of zero still leaves the command
        /// enabled below the maximum, even though pressing it has no effect.
        /// </summary>
        bool CanIncreaseFrequencyExecute()
        {
            return FrequencySetPoint < mainModel.FreqRangeMax;
        }
        public ICommand IncreaseFrequency
        {
            get
            {
                return new RelayCommand(IncreaseFrequencyExecute, CanIncreaseFrequencyExecute);
            }
        }

        public void DecreaseFrequencyExecute()
        {
            // Subtracting the step stops at the range minimum.
            double newFreq = (((FrequencySetPoint - FrequencyStep) < mainModel.FreqRangeMin) ? mainModel.FreqRangeMin : (FrequencySetPoint - FrequencyStep));
            FrequencySetPoint = newFreq;
        }
        bool CanDecreaseFrequencyExecute()
        {
            // Disabled once the set point is at or below the range minimum.
            return FrequencySetPoint > mainModel.FreqRangeMin;
        }
        public ICommand DecreaseFrequency
        {
            get
            {
                return new RelayCommand(DecreaseFrequencyExecute, CanDecreaseFrequencyExecute);
            }
        }

        public void IncreaseFieldExecute()
        {
            // Same capped step as for frequency, using the field limits.
            double newField = (((FieldSetPoint + FieldStep) > mainModel.FieldRangeMax) ? mainModel.FieldRangeMax : (FieldSetPoint + FieldStep));
            FieldSetPoint = newField;
        }
        /// <summary>
        /// Mirrors the frequency check: disabled at or above the field maximum.
        /// </summary>
        bool CanIncreaseFieldExecute()
        {
            return FieldSetPoint < mainModel.FieldRangeMax;
        }
        public ICommand IncreaseField
        {
            get
            {
                return new RelayCommand(IncreaseFieldExecute, CanIncreaseFieldExecute);
            }
        }

        public void DecreaseFieldExecute()
        {
            // Subtracting the field step stops at the field minimum. For example, 2 minus a step
            // of 5 with a minimum of 1 gives 1.
            double newField = (((FieldSetPoint - FieldStep) < mainModel.FieldRangeMin) ? mainModel.FieldRangeMin : (FieldSetPoint - FieldStep));
            FieldSetPoint = newField;
        }
        bool CanDecreaseFieldExecute()
        {
            // Disabled at or below the field minimum.
            return FieldSetPoint > mainModel.FieldRangeMin;
        }
        public ICommand DecreaseField
        {
            get
            {
                return new RelayCommand(DecreaseFieldExecute, CanDecreaseFieldExecute);
            }
        }

        public void ForceUpdateExecute()
        {
            // Unlike the model event path, this runs the rebuild directly on the calling thread
            // instead of queuing it on the dispatcher.
            UpdateModulationList();
        }
        bool CanForceUpdateExecute()
        {
            return true;
        }
        public ICommand ForceUpdate
        {
            get
            {
                return new RelayCommand(ForceUpdateExecute, CanForceUpdateExecute);
            }
        }
    }
}
