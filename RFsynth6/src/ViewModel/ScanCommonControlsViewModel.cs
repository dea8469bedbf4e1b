/*
 * Presents modulation, dwell, estimated total time and EUT prompt and status as bindable
 * properties over a TopLevelModel, which is the singleton unless one is passed in. Model change
 * events are relayed under the same names, and run-state or run-type changes re-raise a whole
 * group so that derived flags refresh. When the RF description or software version changes, the
 * modulation list is rebuilt on the dispatcher. Every option is enabled when IsNew6000 is true,
 * otherwise only those that ModulationTypes_Old also defines, and a selection that became disabled
 * is moved to the first option.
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
    class ScanCommonControlsViewModel:ObservableObject
    {
        Model.TopLevelModel mainModel;

        /// <summary>
        /// Holds one option per ModulationTypes value, in enum order. UpdateModulationList refills
        /// this same instance, so bindings to ModulationOptions stay attached.
        /// </summary>
        private ObservableCollection<ModulationOption> _modulationTypes;
        private ModulationOption selectedModulation;
        public ModulationOption SelectedModulation
        {
            get
            {
                // The model holds the choice, so each read finds the matching option. After a
                // rebuild this returns the new object, and it returns null when nothing matches,
                // as while the list is cleared.
                selectedModulation = _modulationTypes.Where(x => x.Modulation == mainModel.SelectedModulation).FirstOrDefault();
                return selectedModulation;
            }
            set
            {
                // Null, as the view sets while the list is rebuilt, leaves the model's modulation.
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

        public double Dwell
        {
            get
            {
                return mainModel.Dwell;
            }
            set
            {
                mainModel.Dwell = value;
                RaisePropertyChanged("Dwell");
            }
        }

        public TimeSpan EstimatedTotalTime
        {
            get
            {
                return mainModel.EstimatedTotalTime;
            }
        }

        public Model.EutPrompt EutPromptState
        {
            get
            {
                return mainModel.EutPromptState;
            }
            // Raises nothing itself; the view sees the change only if the model raises
            // EutPromptState.
            set
            {
                mainModel.EutPromptState = value;
            }
        }
        public Model.EutStatus EutStatusState
        {
            get
            {
                return mainModel.EutStatusState;
            }
            set
            {
                mainModel.EutStatusState = value;
            }
        }

        /// <summary>
        /// Has no case of its own in the model handler; it and IsIdle refresh through update().
        /// </summary>
        public bool IsNotSingleFrequency
        {
            get
            {
                if (mainModel.ActiveRunType == Model.ActiveRunType.SinglePoint)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        public bool IsIdle
        {
            get
            {
                return mainModel.SystemModelState == Model.SystemModelState.Idle;
            }
        }
        public bool NewFirmware
        {
            get
            {
                return mainModel.IsNew6000;
            }
        }

        public ScanCommonControlsViewModel():this(Model.TopLevelModel.Instance)
        {
        }

        /// <summary>
        /// Fills the option list before it hooks the model, so a model change never finds it null.
        /// </summary>
        public ScanCommonControlsViewModel(Model.TopLevelModel mainModel)
        {
            this.mainModel = mainModel;
            _modulationTypes = new ObservableCollection<ModulationOption>();
            foreach (Model.ModulationTypes modtype in Enum.GetValues(typeof(Model.ModulationTypes)))
            {
                _modulationTypes.Add(new ModulationOption() { Modulation = modtype, IsEnabled = true });
            }

            mainModel.PropertyChanged += MainModel_PropertyChanged;
        }

        private void MainModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Dwell":
                    RaisePropertyChanged("Dwell");
                    break;
                case "EstimatedTotalTime":
                    RaisePropertyChanged("EstimatedTotalTime");
                    break;
                case "EutPromptState":
                    RaisePropertyChanged("EutPromptState");
                    break;
                case "EutStatusState":
                    RaisePropertyChanged("EutStatusState");
                    break;
                case "SelectedModulation":
                    RaisePropertyChanged("SelectedModulation");
                    break;
                case "SystemModelState":
                    // Run state and run type can alter several shown values, so both re-raise the
                    // whole group in update().
                    update();
                    break;
                case "ActiveRunType":
                    update();
                    break;
                case "RfDescription":
                case "RfSoftwareVersion":
                    {
                        RaisePropertyChanged("NewFirmware");
                        // BeginInvoke queues the rebuild on the application dispatcher and returns
                        // at once, so the collection is changed on the UI thread after this
                        // handler ends. If both events arrive, the list is rebuilt twice.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => { UpdateModulationList(); }));
                        break;
                    }

            }
        }

        private void update()
        {
            RaisePropertyChanged("Dwell");
            RaisePropertyChanged("EstimatedTotalTime");
            RaisePropertyChanged("EutPromptState");
            RaisePropertyChanged("EutStatusState");
            RaisePropertyChanged("SelectedModulation");
            RaisePropertyChanged("IsNotSingleFrequency");
            RaisePropertyChanged("IsIdle");
        }

        private void UpdateModulationList()
        {
            try
            {
                // Clears through the property, which returns _modulationTypes, so the adds below
                // refill the bound list.
                ModulationOptions.Clear();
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
                        // Enum.IsDefined compares by underlying integer, so an option stays
                        // enabled only if ModulationTypes_Old declares a member with the same
                        // numeric value, whatever its name.
                        _modulationTypes.Add(new ModulationOption() { Modulation = modtype, IsEnabled = Enum.IsDefined(typeof(Model.ModulationTypes_Old), (int)modtype) });
                    }
                }
                RaisePropertyChanged("ModulationOptions");
                // Each read re-queries the model; when no option matches, the selection is left
                // alone.
                if (SelectedModulation != null)
                {
                    if (!SelectedModulation.IsEnabled)
                    {
                        // Falls back to the first option in enum order and hands it to the setter,
                        // which writes it to the model when it differs from the cached option.
                        SelectedModulation = ModulationOptions[0];
                    }
                    RaisePropertyChanged("SelectedModulation");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, leaving the list as far as the rebuild got.
                DebugQueue.Instance.Add(DebugQueue.DiagDebugType.Error, DebugQueue.DiagSource.Frontend, "UpdateModulationList", "ScanCommonControlsVM : " + ex.Message);
            }
        }

        public void ForceUpdateExecute()
        {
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
                // Each read builds a new RelayCommand that is always executable and runs the
                // rebuild synchronously on the calling thread.
                return new RelayCommand(ForceUpdateExecute, CanForceUpdateExecute);
            }
        }
    }
}
