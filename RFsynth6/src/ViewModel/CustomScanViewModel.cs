/*
 * Backs an editable table of custom-scan set points, shown sorted by ascending Frequency. It works
 * on the model's own CustomScanSetPoints collection and listens both to the collection and to each
 * point. When a point's Field or Frequency changes, it clamps that point to the model's ranges and
 * pushes the collection back through UpdateScanSettings, which also reapplies the sort. Model
 * notifications trigger re-subscription and re-clamping, and refresh StepSize, IsIdle and
 * FreqRangeMax. A StepSize change first asks the user to confirm when a valid pre-scan exists.
 */
using System;
using System.Collections.ObjectModel;
using MvvmHelper;
using RFsynth6.Model;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Specialized;

namespace RFsynth6.ViewModel
{
    internal class CustomScanViewModel : ObservableObject
    {
        TopLevelModel mainModel;

        public CustomScanViewModel() 
            : this(TopLevelModel.Instance)
        {
            
        }

        public CustomScanViewModel(TopLevelModel mainModel)
        {
            this.mainModel = mainModel;
            mainModel.PropertyChanged += MainModel_PropertyChanged;
            // A non-null collection has to exist before UpdateHandlers runs, because it first
            // enumerates SetPoints to unhook from it; without this line that loop would throw.
            _setpoints = new ObservableCollection<SetPoint>();
            foreach (SetPoint sp in mainModel.CustomScanSetPoints)
            {
                _setpoints.Add(sp);
            }
            // Replaces the local copy with the model's own collection, clamps every point and
            // hooks each point's change event and the collection's.
            UpdateHandlers();

            // The view is taken after UpdateHandlers so it wraps the model's collection rather
            // than the temporary copy.
            this.View = System.Windows.Data.CollectionViewSource.GetDefaultView(this.SetPoints);
            View.SortDescriptions.Add(new System.ComponentModel.SortDescription("Frequency", ListSortDirection.Ascending));
            View.Refresh();



        }

        /// <summary>
        /// Unhooks the old points and collection before swapping collections so a point is never
        /// hooked twice and fires its handler twice.
        /// </summary>
        private void UpdateHandlers()
        {
            foreach (SetPoint sp in SetPoints)
            {
                // Removing a freshly created delegate works because delegates with the same target
                // and method compare equal; removing a handler that was never added does nothing.
                sp.PropertyChanged -= new PropertyChangedEventHandler(SetPoints_Changed);
            }
            ((INotifyPropertyChanged)SetPoints).PropertyChanged -= new PropertyChangedEventHandler(SetPoints_Changed);
            SetPoints.CollectionChanged -= new NotifyCollectionChangedEventHandler(SetPoints_CollectionChanged);
            SetPoints = mainModel.CustomScanSetPoints;
            // Rows added to the new collection later, and its Count, are watched too.
            ((INotifyPropertyChanged)SetPoints).PropertyChanged += new PropertyChangedEventHandler(SetPoints_Changed);
            SetPoints.CollectionChanged += new NotifyCollectionChangedEventHandler(SetPoints_CollectionChanged);
            // Clamping runs before the per-point handlers are attached, so change events raised by
            // these corrections reach no handler here and do not each trigger UpdateScanSettings.
            CheckAllCells();
            RaisePropertyChanged("SetPoints");
            foreach (SetPoint sp in SetPoints)
            {
                sp.PropertyChanged += new PropertyChangedEventHandler(SetPoints_Changed);
            }
        }

        /// <summary>
        /// Receives both point events and the collection's own events. For Count the sender is the
        /// collection, so the as-cast would give null, and only the push is needed. A clamping
        /// write can re-enter this handler; the nested pass finds the value in range and only
        /// repeats UpdateScanSettings.
        /// </summary>
        private void SetPoints_Changed(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Field":
                    CheckField(sender as SetPoint);
                    UpdateScanSettings();
                    break;
                case "Frequency":
                    CheckFrequency(sender as SetPoint);
                    UpdateScanSettings();
                    break;
                case "Count":
                    UpdateScanSettings();
                    break;
                default:
                    break;
            }
        }

        private void CheckFrequency(SetPoint thisCell)
        {
            if (thisCell != null)
            {
                // The upper bound is checked first. 1200 with FreqRangeMax 1000 becomes 1000. If
                // the minimum were above the maximum, the value would end at the minimum.
                if (thisCell.Frequency > FreqRangeMax)
                {
                    thisCell.Frequency = FreqRangeMax;
                }
                if (thisCell.Frequency < FreqRangeMin)
                {
                    thisCell.Frequency = FreqRangeMin;
                }
            }
        }
        public double FreqRangeMax
        {
            get { return mainModel.FreqRangeMax; }
        }

        public double FreqRangeMin
        {
            get { return mainModel.FreqRangeMin; }
        }

        private void CheckField()
        {
            // Works on whatever row the grid's current cell points at. A row that isn't a SetPoint
            // gives null and is left alone.
            SetPoint thisCell = currentCell.Item as SetPoint;
            if (thisCell != null)
            {
                if (thisCell.Field > mainModel.FieldRangeMax)
                {
                    thisCell.Field = mainModel.FieldRangeMax;
                }
                if (thisCell.Field < mainModel.FieldRangeMin)
                {
                    thisCell.Field = mainModel.FieldRangeMin;
                }
            }
        }

        private void CheckField(SetPoint thisCell)
        {
            if (thisCell != null)
            {
                if (thisCell.Field > mainModel.FieldRangeMax)
                {
                    thisCell.Field = mainModel.FieldRangeMax;
                }
                if (thisCell.Field < mainModel.FieldRangeMin)
                {
                    thisCell.Field = mainModel.FieldRangeMin;
                }
            }
        }

        /// <summary>
        /// Keeps per-point subscriptions in step with the collection. Added points get the handler,
        /// removed ones lose it, so edits to rows added after construction are clamped too.
        /// </summary>
        void SetPoints_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (SetPoint s in e.NewItems)
                {
                    s.PropertyChanged += new PropertyChangedEventHandler(SetPoints_Changed);
                }
            }
            if (e.OldItems != null)
            {
                foreach (SetPoint s in e.OldItems)
                {
                    s.PropertyChanged -= new PropertyChangedEventHandler(SetPoints_Changed);
                }
            }
        }

        void MainModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SystemModelState":
                    RaisePropertyChanged("IsIdle");
                    break;
                // The model's collection may have been replaced, so subscriptions move to the new
                // one through UpdateHandlers before the bindings refresh.
                case "CustomScanChanged":
                    UpdateHandlers();
                    RaisePropertyChanged("SetPoints");
                    RaisePropertyChanged("StepSize");
                    break;
                case "StepSize":
                    RaisePropertyChanged("StepSize");
                    break;
                case "FreqRangeMax":
                    // A tighter maximum can leave existing points out of range, so every point is
                    // clamped again before the UI reads the new bound.
                    CheckAllCells();
                    RaisePropertyChanged("FreqRangeMax");
                    break;
                default:
                    break;
            }
        }

        private void CheckAllCells()
        {
            foreach (SetPoint sp in SetPoints)
            {
                CheckFrequency(sp);
                CheckField(sp);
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
                // Confirmation comes before the equality check. If the user declines, the model's
                // step size and scan settings stay unchanged.
                if (CheckPreScanOverwrite())
                {
                    if (value != mainModel.StepSize)
                    {


                        mainModel.StepSize = value;
                        UpdateScanSettings();
                        RaisePropertyChanged("StepSize");
                    }
                }
            }
        }

        private double frequency;
        public double Frequency
        {
            get { return frequency; }
            set
            {
                frequency = value;
                RaisePropertyChanged("Frequency");
            }
        }

        private double field;
        public double Field
        {
            get { return field; }
            set
            {
                field = value;
                RaisePropertyChanged("Field");
            }
        }

        private ObservableCollection<SetPoint> _setpoints;

        public ObservableCollection<SetPoint> SetPoints
        {
            get { return _setpoints; }
            set { _setpoints = value; 
                RaisePropertyChanged("SetPoints"); }
        }
        /// <summary>
        /// SelectedPoint raises a notification only when a different reference is assigned.
        /// </summary>
        private SetPoint selectedPoint;

        public SetPoint SelectedPoint
        {
            get { return selectedPoint; }
            set
            {
                if (value != selectedPoint)
                {
                    selectedPoint = value;
                    RaisePropertyChanged("SelectedPoint");
                }
            }
        }
        /// <summary>
        /// Set from the grid's binding without notification; CellChangedExecute reads it to find
        /// the edited row.
        /// </summary>
        private DataGridCellInfo currentCell;

        public DataGridCellInfo CurrentCell
        {
            get { return currentCell; }
            set { currentCell = value; }
        }

        /// <summary>
        /// Clamps the edited row and pushes the settings even if the current item is not a
        /// SetPoint, since UpdateScanSettings runs regardless.
        /// </summary>
        public void CellChangedExecute()
        { 
            CheckFrequency(currentCell.Item as SetPoint);
            CheckField(currentCell.Item as SetPoint);
            UpdateScanSettings();
        }

        bool CanCellChangedExecute()
        {
            return true;
        }

        public ICommand CellChanged
        {
            get
            {
                // A new RelayCommand is built on every read; its CanExecute always returns true.
                return new RelayCommand(CellChangedExecute, CanCellChangedExecute);
            }
        }

        public void RefreshSortExecute()
        {
            
        }

        bool CanRefreshSortExecute()
        {
            return true;
        }

        public ICommand RefreshSort
        {
            get
            {
                return new RelayCommand(RefreshSortExecute, CanRefreshSortExecute);
            }
        }

        public void DeleteRowExecute()
        {
            
        }

        bool CanDeleteRowExecute()
        {
            return true;
        }

        public ICommand DeleteRow
        {
            get
            {
                return new RelayCommand(DeleteRowExecute, CanDeleteRowExecute);
            }
        }

        /// <summary>
        /// Holds the default view of SetPoints. UpdateScanSettings reassigns it after each change.
        /// </summary>
        public ICollectionView View;

        public bool IsIdle
        {
            // Refreshed whenever the model reports SystemModelState.
            get { return mainModel.SystemModelState == SystemModelState.Idle; }
        }

        /// <summary>
        /// Returns true when there is no valid pre-scan or the user answers Yes, and false on No.
        /// It does not clear the pre-scan flag itself.
        /// </summary>
        public bool CheckPreScanOverwrite()
        {
            if (mainModel.ValidPrescan)
            {
                if (MessageBoxResult.Yes == MessageBox.Show("Changing settings will invalidate Pre-Scan.\nContinue with change?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Question))
                {
                    return true;
                }
                return false;
            }
            return true;
        }
        public void UpdateScanSettings()
        {
            // After UpdateHandlers, _setpoints is the model's own collection, so this normally
            // hands the model back the same reference.
            mainModel.CustomScanSetPoints = this._setpoints;
            // The model recomputes its scan only while the custom scan is the active run type;
            // otherwise it just keeps the points.
            if (mainModel.ActiveRunType == ActiveRunType.CustomScan)
            {
                mainModel.UpdateScanSettings(ActiveRunType.CustomScan);
            }

            try
            {
                View = System.Windows.Data.CollectionViewSource.GetDefaultView(this.SetPoints);
                // WPF returns one shared default view per collection, so the sorts are cleared
                // first; otherwise each call would stack another Frequency sort.
                View.SortDescriptions.Clear();
                View.SortDescriptions.Add(new SortDescription("Frequency", ListSortDirection.Ascending));
                View.Refresh();
            }
            catch (Exception)
            {
            }

        }
    }


}
