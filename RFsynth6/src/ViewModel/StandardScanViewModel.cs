/*
 * Binds the standard-scan inputs (start and end frequency, field strength and step size) to
 * TopLevelModel, and exposes the model's frequency and field ranges and idle state. Edits to the
 * four inputs first ask for confirmation when a valid pre-scan exists, and a declined change is
 * dropped. An accepted change is written to the model and the start and end are put in order. The
 * model then recomputes its standard-scan settings, but only while the system is idle. Model
 * events are relayed by name, with StandardScanChanged refreshing all four inputs.
 */
using System.ComponentModel;
using System.Windows;
using MvvmHelper;

namespace RFsynth6.ViewModel
{
    class StandardScanViewModel:ObservableObject
    {
        /// <summary>
        /// Defaults to TopLevelModel.Instance; holds no values of its own.
        /// </summary>
        Model.TopLevelModel mainModel;

        /// <summary>
        /// The four range setters write through without raising; the view refreshes when the
        /// model's event for that name is relayed by the handler.
        /// </summary>
        public double FreqRangeMin
        {
            get
            {
                return mainModel.FreqRangeMin;
            }
            set
            {
                mainModel.FreqRangeMin = value;
            }
        }

        public double FreqRangeMax
        {
            get
            {
                return mainModel.FreqRangeMax;
            }
            set
            {
                mainModel.FreqRangeMax = value;
            }
        }

        public double FieldRangeMin
        {
            get
            {
                return mainModel.FieldRangeMin;
            }
            set
            {
                mainModel.FieldRangeMin = value;
            }
        }

        public double FieldRangeMax
        {
            get
            {
                return mainModel.FieldRangeMax;
            }
            set
            {
                mainModel.FieldRangeMax = value;
            }
        }

        public double StepSize
        {
            get
            {
                return mainModel.StepSize;
            }
            set
            {
                // The prompt comes before the equality check, so retyping the same step size still
                // asks for confirmation when a pre-scan is valid.
                if(CheckPreScanOverwrite())
                {
                    if(value != mainModel.StepSize)
                    {
                        mainModel.StepSize = value;
                        UpdateScanSettings();
                        RaisePropertyChanged("StepSize");
                    }
                }
            }
        }

        public double EndFrequency
        {
            get
            {
                return mainModel.EndFrequency;
            }
            set
            {
                // Unlike StepSize, there is no equality check, so re-entering the current end
                // frequency still recomputes the scan settings.
                if(CheckPreScanOverwrite())
                {
                    mainModel.EndFrequency = value;
                    UpdateScanSettings();
                    RaisePropertyChanged("EndFrequency");
                }
            }
        }

        public double StartFrequency
        {
            get
            {
                return mainModel.StartFrequency;
            }
            set
            {
                if (CheckPreScanOverwrite())
                {
                    mainModel.StartFrequency = value;
                    UpdateScanSettings();
                    RaisePropertyChanged("StartFrequency");
                }
            }
        }

        public double FieldStrength
        {
            get
            {
                return mainModel.FieldStrength;
            }
            set
            {
                if(CheckPreScanOverwrite())
                {
                    mainModel.FieldStrength = value;
                    UpdateScanSettings();
                    RaisePropertyChanged("FieldStrength");
                }
            }
        }

        /// <summary>
        /// Refreshed only through the SystemModelState case in the handler.
        /// </summary>
        public bool IsIdle
        {
            get
            {
                return mainModel.SystemModelState == Model.SystemModelState.Idle;
            }
        }

        public StandardScanViewModel():this(Model.TopLevelModel.Instance)
        {
        }

        public StandardScanViewModel(Model.TopLevelModel mainModel)
        {
            this.mainModel = mainModel;

            mainModel.PropertyChanged += MainModel_PropertyChanged;
        }

        private void MainModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "FreqRangeMin":
                    RaisePropertyChanged("FreqRangeMin");
                    break;
                case "FreqRangeMax":
                    RaisePropertyChanged("FreqRangeMax");
                    break;
                case "FieldRangeMin":
                    RaisePropertyChanged("FieldRangeMin"); break;
                case "FieldRangeMax":
                    RaisePropertyChanged("FieldRangeMax"); break;
                case "StepSize":
                    RaisePropertyChanged("StepSize");
                    break;
                // A single StandardScanChanged notice refreshes all four inputs at once.
                case "StandardScanChanged":
                    RaisePropertyChanged("StartFrequency");
                    RaisePropertyChanged("EndFrequency");
                    RaisePropertyChanged("FieldStrength");
                    RaisePropertyChanged("StepSize");
                    break;
                case "SystemModelState":
                    RaisePropertyChanged("IsIdle");
                    break;
            }
        }

        /// <summary>
        /// Returns true without asking when the model has no valid pre-scan. Otherwise it returns
        /// the Yes/No answer from a modal box, which blocks the calling setter until answered.
        /// </summary>
        private bool CheckPreScanOverwrite()
        {
            if(mainModel.ValidPrescan)
            {
                if(MessageBoxResult.Yes == MessageBox.Show("Changing settings will invalidate Pre-Scan.\nContinue with change?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Question))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs after the setter has put the new value in the model, so the comparison below sees
        /// it.
        /// </summary>
        private void UpdateScanSettings()
        {
            bool ValuesSwitched = false;
            // For example, setting start to 1000 while end is 80 leaves start 80 and end 1000, so
            // the value just entered ends up as the end frequency.
            if (mainModel.StartFrequency > mainModel.EndFrequency)
            {
                double temp = mainModel.EndFrequency;
                mainModel.EndFrequency = mainModel.StartFrequency;
                mainModel.StartFrequency = temp;
                ValuesSwitched = true;
            }

            // While the system is not idle, the model keeps the new values but its scan settings
            // are not recomputed.
            if(mainModel.SystemModelState == Model.SystemModelState.Idle)
            {
                mainModel.UpdateScanSettings(Model.ActiveRunType.StandardScan);
            }
            // The calling setter raises only its own name, so after a swap both frequencies are
            // raised to show the exchanged values.
            if(ValuesSwitched)
            {
                RaisePropertyChanged("StartFrequency");
                RaisePropertyChanged("EndFrequency");
            }
        }
    }
}
