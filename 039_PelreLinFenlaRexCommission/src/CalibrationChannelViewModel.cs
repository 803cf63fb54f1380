/*
 * A view model for calibrating one channel. It keeps between 2 and 20 CalibrationPointViewModel
 * items, and their count is mirrored in the shared LcWizardDataModel. From the selected point and
 * the context's Started flag it derives the image, the instruction message and the gross weight.
 * SetRawData stores a reading as hex and moves the selection forward, and Sort keeps the points in
 * ascending weight order. RaiseStatusChanged and RaiseConfigChanged refresh this object and then
 * pass the refresh on to every point. The tare commands only act when the context also implements
 * ILCCommissionContext.
 */
using PelreLin.FenlaRex.Commission.LCWizard.Interfaces;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.Commission
{
    internal class CalibrationChannelViewModel : ViewModelBase, IChannelViewModel
    {
        private ChannelItem _channel;
        private LcWizardDataModel _dataModel;
        private ICommissionContext _context;
        /// <summary>
        /// Stays false while the constructor runs, so the CalibrationPointNumber setter can build
        /// the stored points without clearing raw data.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Stops the weight-rewriting pass in Sort from running again while it is already in
        /// progress.
        /// </summary>
        private bool _sorting;

        private ObservableCollection<CalibrationPointViewModel> _calibrationPoints = new ObservableCollection<CalibrationPointViewModel>();
        private CalibrationPointViewModel _selectedPoint;
        private int _selectedIndex;
        private string _tareValue;
        private string _netWeight;

        public CalibrationChannelViewModel(ICommissionContext context, ChannelItem channel, LcWizardDataModel dataModel)
        {
            _channel = channel;
            _dataModel = dataModel;
            _context = context;

            // Runs before _initialized is set, so loading the stored point count does not trigger
            // ClearRawData.
            InitializeProperties();
            _initialized = true;
        }

        public int ChannelId => _channel.ChannelId;
        public int CalibrationPointNumber
        {
            get
            {
                return _calibrationPoints.Count;
            }
            set
            {
                // The value is clamped to the range 2..20, so 25 becomes 20, 1 becomes 2 and 5
                // stays 5; a clamped value equal to the current count changes nothing.
                var total = Math.Max(2, Math.Min(20, value));
                if (total != _calibrationPoints.Count)
                {
                    var current = _calibrationPoints.Count;
                    // Points are added or removed at the end, the new total is written to the data
                    // model, and the list is then re-sorted.
                    UpdateCalibrationPoints(current, total);
                    RaisePropertyChanged("CalibrationPointNumber");
                    if (_initialized)
                    {
                        // After construction, any change in point count makes every stored reading
                        // invalid, so readings are cleared in the data model and on each point.
                        ClearRawData();
                    }
                }
            }
        }
        private void ClearRawData()
        {
            _dataModel.ClearRawData(_channel.ChannelId);
            foreach (var point in this._calibrationPoints)
            {
                point.RawData = null;
            }
        }
        public bool IsCalibrationStarted => _context.Started;
        public string ChannelStatusCaption => string.Format(Resources.CALIBRATION_CHANNEL_STATUS, this.ChannelId + 1);
        public ObservableCollection<CalibrationPointViewModel> CalibrationPoints
        {
            get
            {
                return _calibrationPoints;
            }
            private set
            {
                if (_calibrationPoints != value)
                {
                    _calibrationPoints = value;
                    RaisePropertyChanged("CalibrationPoints");
                }
            }
        }
        public void SetRawData(uint rawData, CalibrationPointViewModel targetPoint)
        {
            // "X4" sets a minimum width of four hex digits: 255 becomes "0x00FF", and values above
            // 0xFFFF print more digits.
            targetPoint.RawData = string.Format(CultureInfo.InvariantCulture, "0x{0:X4}", rawData);
            targetPoint.IsCalibrating = false;
            // Moves the selection to the next point so the user can take the next reading at once.
            NextPoint(targetPoint);
        }
        private void NextPoint(CalibrationPointViewModel selectedPoint)
        {
            var selectedIndex = CalibrationPoints.IndexOf(selectedPoint);
            // Nothing changes when the point is not in the list (IndexOf returns -1) or when it is
            // already the last one.
            if (selectedIndex > -1 && selectedIndex + 1 < CalibrationPoints.Count)
            {
                this.SelectedIndex = selectedIndex + 1;
            }
        }
        /// <summary>
        /// Refreshes every property that depends on the context's Started flag or on the channel
        /// being disabled, then every point's own status.
        /// </summary>
        public void RaiseStatusChanged()
        {
            RaisePropertyChanged("IsCalibrationStarted");
            RaisePropertyChanged("ImagePath");
            RaisePropertyChanged("CalibrationProcessMessage");
            RaisePropertyChanged("IsTareEnabled");
            RaisePropertyChanged("IsCalibrationTableEnabled");
            foreach (var i in this.CalibrationPoints)
            {
                i.RaiseStatusChanged();
            }
        }

        /// <summary>
        /// Re-reads the point count binding and asks every point to refresh its configuration-based
        /// values.
        /// </summary>
        public void RaiseConfigChanged()
        {
            RaisePropertyChanged("CalibrationPointNumber");
            foreach (var i in CalibrationPoints)
            {
                i.RaiseConfigChanged();
            }
        }

        public CalibrationPointViewModel SelectedPoint
        {
            get
            {
                return _selectedPoint;
            }
            set
            {
                // Set only raises a notification when the value actually changes; ImagePath and
                // CalibrationProcessMessage are derived from the selection and are raised every
                // time.
                Set(ref _selectedPoint, value);
                RaisePropertyChanged("ImagePath");
                RaisePropertyChanged("CalibrationProcessMessage");
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                Set(ref _selectedIndex, value);
            }
        }

        public string ImagePath
        {
            get
            {
                if (_selectedPoint == null)
                {
                    return string.Empty;
                }
                // The first point is the empty-scale reading and gets the empty image; every other
                // point gets the weight image.
                return CalibrationPoints.IndexOf(_selectedPoint) == 0 ? "/RALLAVIK.Commission.plugin;component/Assets/CalibrationEmpty.png" : "/RALLAVIK.Commission.plugin;component/Assets/CalibrationWeight.png";
            }
        }
        public string DeviceImagePath => "/RALLAVIK.Commission.plugin;component/Assets/AS02LC.png";
        public ChannelType ChannelType => ChannelType.AS02LC_A;
        public bool IsCalibrationTableEnabled => !IsChannelDisabled;
        /// <summary>
        /// Tare can only be edited before calibration starts and while the channel is enabled.
        /// </summary>
        public bool IsTareEnabled => !_context.Started && !IsChannelDisabled;
        public string TareValue
        {
            get
            {
                return _tareValue;
            }
            set
            {
                // GrossWeight depends on this value, so its binding is refreshed here and in the
                // NetWeight setter.
                Set(ref _tareValue, value);
                RaisePropertyChanged("GrossWeight");
            }
        }

        public string NetWeight
        {
            get
            {
                return _netWeight;
            }
            set
            {
                Set(ref _netWeight, value);
                RaisePropertyChanged("GrossWeight");
            }
        }
        public string GrossWeight
        {
            get
            {
                // The texts are parsed with the UI culture they are formatted in (DecimalFormater),
                // while the result is written with the invariant culture.
                if (!float.TryParse(NetWeight, NumberStyles.Float, CultureInfo.CurrentUICulture, out var net) || !float.TryParse(TareValue, NumberStyles.Float, CultureInfo.CurrentUICulture, out var tare))
                {
                    // If either text is missing or does not parse, the net text is shown
                    // unchanged.
                    return NetWeight;
                }
                // Example: under a comma-decimal culture, net "1,5" and tare "2" give 3.5, written
                // as "3.5" with one decimal.
                return (net + tare).ToString("F1", CultureInfo.InvariantCulture);
            }
        }
        public string CalibrationProcessMessage
        {
            get
            {
                // Checks run in order: not started gives the init text; no selection or the first
                // point asks to keep the scale empty; the last point asks for a weight until its
                // RawData is set and then reports completion; all other points ask for a weight.
                if (!IsCalibrationStarted)
                {
                    return Resources.CALIBRATION_PROCESS_INIT_MESSAGE;
                }
                if (_selectedPoint == null || CalibrationPoints.IndexOf(_selectedPoint) == 0)
                {
                    return Resources.CALIBRATION_PROCESS_KEEP_EMPTY_MESSAGE;
                }
                if (CalibrationPoints.IndexOf(_selectedPoint) == CalibrationPoints.Count - 1)
                {
                    return string.IsNullOrEmpty(_selectedPoint.RawData)
                        ? Resources.CALIBRATION_PROCESS_PUT_WEIGHT_MESSAGE
                        : Resources.CALIBRATION_PROCESS_COMPLETED;
                }
                return Resources.CALIBRATION_PROCESS_PUT_WEIGHT_MESSAGE;
            }
        }
        public bool IsChannelDisabled => _dataModel.IsChannelDisabled(ChannelId);
        /// <summary>
        /// Each read of these properties creates a new RelayCommand instance.
        /// </summary>
        public RelayCommand SubtractingTareCommand => new RelayCommand(DoSubtractingTare);
        public RelayCommand ClearSubtractingTareCommand => new RelayCommand(DoClearSubtractingTare);
        public RelayCommand TareZeroCommand => new RelayCommand(DoZero);
        public CalibrationStatusViewModel StableMeasurementStatus { get; private set; }
        public CalibrationStatusViewModel NoLoadStatus { get; private set; }
        public CalibrationStatusViewModel OutOfVoltageErrorStatus { get; private set; }
        public CalibrationStatusViewModel ExceedingUpperWeightLimitStatus { get; private set; }
        public CalibrationStatusViewModel TuningErrorStatus { get; private set; }
        public CalibrationStatusViewModel ExternalPowerFailureStatus { get; private set; }
        public CalibrationStatusViewModel HardwareFailureStatus { get; private set; }
        public CalibrationStatusViewModel DriverBoardFailureStatus { get; private set; }
        public CalibrationStatusViewModel CalibrationEnabledStatus { get; private set; }
        public void Sort()
        {
            if (!_sorting)
            {
                _sorting = true;
                // Every point's Weight must hold a value here. The sorted weights are written back
                // onto the points in their current order, so weights 5, 1, 3 become 1, 3, 5 on the
                // same three objects.
                var orderedWeights = CalibrationPoints.OrderBy(i => i.Weight.Value).Select(point => (double)point.Weight.Value).ToArray();
                for (int i = 0; i < orderedWeights.Count(); i++)
                {
                    _calibrationPoints[i].SetWeight(orderedWeights[i]);
                }
                _sorting = false;
            }

            // Runs whether or not the guarded pass ran. The collection is rebuilt in weight order
            // as a new instance and announced, so bindings pick up the new list; each point then
            // refreshes its display.
            _calibrationPoints = new ObservableCollection<CalibrationPointViewModel>(CalibrationPoints.OrderBy(i => i.Weight));
            RaisePropertyChanged("CalibrationPoints");
            foreach (var point in _calibrationPoints)
            {
                point.Refresh();
            }
        }
        private void InitializeProperties()
        {
            // Sets the count through the property setter, so the stored total is clamped and
            // points are created; the list starts empty and the minimum is 2, so points are always
            // added.
            CalibrationPointNumber = _dataModel.GetTotalPoints(ChannelId);

            StableMeasurementStatus = new CalibrationStatusViewModel(Resources.CALIBRATION_CHANNEL_STABLE_MEASUREMENT_STATUS, ControlLib.IndicatorStatus.Off);
            NoLoadStatus = new CalibrationStatusViewModel(Resources.CALIBRATION_CHANNEL_NO_LOAD_STATUS, ControlLib.IndicatorStatus.Off);
            OutOfVoltageErrorStatus = new CalibrationStatusViewModel(Resources.CALIBRATION_CHANNEL_VOLTAGE_ERROR_STATUS, ControlLib.IndicatorStatus.Off);
            ExceedingUpperWeightLimitStatus = new CalibrationStatusViewModel(Resources.CALIBRATION_CHANNEL_EXCEEDING_UPPER_WEIGHT_LIMIT_STATUS, ControlLib.IndicatorStatus.Off);
            TuningErrorStatus = new CalibrationStatusViewModel(Resources.CALIBRATION_CHANNEL_TUNING_ERROR_STATUS, ControlLib.IndicatorStatus.Off);
            ExternalPowerFailureStatus = new CalibrationStatusViewModel(Resources.CALIBRATION_MODULE_EXTERNAL_POWER_FAILURE_STATUS, ControlLib.IndicatorStatus.Off);
            HardwareFailureStatus = new CalibrationStatusViewModel(Resources.CALIBRATION_MODULE_HARDWARE_FAILURE_STATUS, ControlLib.IndicatorStatus.Off);
            DriverBoardFailureStatus = new CalibrationStatusViewModel(Resources.CALIBRATION_MODULE_DRIVER_BOARD_FAILURE_STATUS, ControlLib.IndicatorStatus.Off);
            CalibrationEnabledStatus = new CalibrationStatusViewModel(Resources.CALIBRATION_MODULE_CALIBRATION_ENABLED_STATUS, ControlLib.IndicatorStatus.Off);
            // Starts with the first point, the empty-scale step, selected.
            this.SelectedIndex = 0;
            TareValue = _dataModel.GetFormatedString(this.ChannelId, 0, string.Empty);
        }
        private void UpdateCalibrationPoints(int previous, int current)
        {
            if (previous == current)
            {
                return;
            }
            if (current > previous)
            {
                for (int index = previous; index < current; index++)
                {
                    AppendCalibrationPoint();
                }
            }
            else
            {
                // Removes from the end, previous minus current times: going from 5 to 3 removes
                // the last two points.
                for (int index = previous - current; index > 0; index--)
                {
                    this.CalibrationPoints.RemoveAt(CalibrationPoints.Count - 1);
                }
            }
            // The count is saved before sorting, so the data model already holds the new total
            // when the points refresh.
            _dataModel.SetTotalPoints(ChannelId, current);
            this.Sort();
            RaisePropertyChanged("CalibrationPoints");
        }
        private void AppendCalibrationPoint()
        {
            // Each new point receives this channel as its owner together with the shared context
            // and data model.
            _calibrationPoints.Add(new CalibrationPointViewModel(_context, this, _dataModel));
        }
        /// <summary>
        /// All three tare actions do nothing when the context is not an ILCCommissionContext.
        /// </summary>
        private void DoSubtractingTare()
        {
            (_context as ILCCommissionContext)?.SubstractingTare();
        }

        private void DoClearSubtractingTare()
        {
            (_context as ILCCommissionContext)?.ClearSubstractingTare();
        }

        private void DoZero()
        {
            (_context as ILCCommissionContext)?.TareZero();
        }
    }
}
