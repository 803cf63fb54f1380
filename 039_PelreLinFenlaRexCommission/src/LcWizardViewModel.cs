using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Threading;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Commission.LCWizard.Interfaces;
using PelreLin.FenlaRex.Commission.LCWizard.Mvvm;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Sdk.Online;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using System.Windows.Forms;
using System.Globalization;
using PelreLin.FenlaRex.Sdk.Views.DeviceObject;
using PelreLin.FenlaRex.Sdk.DeviceObject;
using PelreLin.FenlaRex.Commission.Properties;
namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// Binds to the view as the wizard's data context source; the per-channel detail lives in the
    /// CalibrationChannelViewModel instances, and this class keeps the selected channel and the
    /// commands.
    /// </summary>
    class LcWizardViewModel : LCWizardViewModelBase, IWizardViewModel, IDisposable
    {
        /// <summary>
        /// Makes Dispose idempotent, so a second call does nothing.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Filled once in InitializeBinding, one entry per item of Channels, and looked up by
        /// ChannelId rather than by reference.
        /// </summary>
        private readonly List<CalibrationChannelViewModel> _channelViewModels = new List<CalibrationChannelViewModel>();
        private readonly AppStateWatcher _appWatcher;
        private readonly IConnectorContext _connectorContext;
        private readonly LCCommissionContext _commissionContext;
        /// <summary>
        /// Used only to check IsVisible in OnTimerTick, so the precondition check waits until the
        /// wizard is on screen.
        /// </summary>
        private readonly System.Windows.Controls.UserControl _view;

        private Version _moduleFwVersion;

        //data model.
        internal LcWizardDataModel _dataModel;
        /// <summary>
        /// The order matters: _dataModel and _commissionContext must exist before InitializeBinding
        /// builds the channel view models from them, and StatusChanged is subscribed before
        /// Initialize so status raised from then on reaches OnStatusChanged.
        /// </summary>
        public LcWizardViewModel(IConnectorContext connectorContext, System.Windows.Controls.UserControl view, IObjectManager objMgr = null, ILanguageModelManager languageModelMgr = null, ICompilerVersionManager6 compilerVersionMgr = null)
        {
            _connectorContext = connectorContext;
            _objectMgr = objMgr;
            _languageModelMgr = languageModelMgr;
            _compilerVersionMgr = compilerVersionMgr;

            // The watcher is built from the device as resolved now; DeviceObject, by contrast,
            // re-queries the connector on every access.
            _appWatcher = new AppStateWatcher(connectorContext.GetDevice(false));

            _dataModel = new LcWizardDataModel(APEnvironment.Engine.Projects.PrimaryProject.Handle, _connectorContext, null, null);
            _commissionContext = new LCCommissionContext(_connectorContext, Dispatcher.CurrentDispatcher, null, null, null, null, null);
            _view = view;
            InitializeBinding();

            _commissionContext.StatusChanged += OnStatusChanged;
            _commissionContext.Initialize();
            UpdateFirmwareVersion();

            BeginVersionCheck();
        }
        /// <summary>
        /// The timer is not kept in a field; OnTimerTick reaches it through its sender argument.
        /// The first tick comes after 2000 ms.
        /// </summary>
        private void BeginVersionCheck()
        {
            var timer = new DispatcherTimer();
            timer.Tick += OnTimerTick;
            timer.Interval = new TimeSpan(0, 0, 0, 0, 2000);
            timer.Start();
        }

        /// <summary>
        /// While the view is hidden the timer keeps its 2 s interval and is not stopped. Once the
        /// view is visible the timer stops and CheckPrecondition runs. A false result restarts the
        /// timer at 1200 ms. For example, if the firmware version has not arrived yet, the check
        /// re-requests it and returns false, so the next try comes 1.2 s later. A true result
        /// leaves the timer stopped for good.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            if (!_view.IsVisible)
            {
                return;
            }
            var timer = sender as DispatcherTimer;
            timer.Stop();
            if (!CheckPrecondition())
            {
                timer.Interval = new TimeSpan(0, 0, 0, 0, 1200);
                timer.Start();
            }
        }

        //refresh the ui state by status change event.
        private void OnStatusChanged(object sender, StatusChangedEventArgs e)
        {
            // Completion callbacks pass null for e, so in that case only the top-level command
            // properties below are re-raised and the channel indicators keep their colours.
            if (e != null && SelectedChannel != null)
            {
                var vm = GetChannelViewModel(SelectedChannel.ChannelId) as CalibrationChannelViewModel;
                if (vm == null)
                {
                    return;
                }
                // Each flag is a nullable bool: null keeps the current colour, true gives the "on"
                // colour, and false gives Gray; see GetIndicatorStatus.
                vm.CalibrationEnabledStatus.Status = this.GetIndicatorStatus(e.Status.CalibrationEnabled, IndicatorStatus.Green, vm.CalibrationEnabledStatus.Status);
                vm.DriverBoardFailureStatus.Status = this.GetIndicatorStatus(e.Status.DriverBoardError, IndicatorStatus.Red, vm.DriverBoardFailureStatus.Status);
                vm.ExternalPowerFailureStatus.Status = this.GetIndicatorStatus(e.Status.ExternalPowerError, IndicatorStatus.Red, vm.ExternalPowerFailureStatus.Status);
                vm.HardwareFailureStatus.Status = this.GetIndicatorStatus(e.Status.HardwareError, IndicatorStatus.Red, vm.HardwareFailureStatus.Status);
                vm.NoLoadStatus.Status = this.GetIndicatorStatus(e.Status.NoLoad, IndicatorStatus.Green, vm.NoLoadStatus.Status);
                vm.OutOfVoltageErrorStatus.Status = this.GetIndicatorStatus(e.Status.VoltageError, IndicatorStatus.Red, vm.OutOfVoltageErrorStatus.Status);
                vm.TuningErrorStatus.Status = this.GetIndicatorStatus(e.Status.CalibrationError, IndicatorStatus.Red, vm.TuningErrorStatus.Status);
                vm.StableMeasurementStatus.Status = this.GetIndicatorStatus(e.Status.Stable, IndicatorStatus.Green, vm.StableMeasurementStatus.Status);
                vm.ExceedingUpperWeightLimitStatus.Status = this.GetIndicatorStatus(e.Status.WeightOutOfRangeError, IndicatorStatus.Red, vm.ExceedingUpperWeightLimitStatus.Status);
                vm.TareValue = _dataModel.GetFormatedString(SelectedChannel.ChannelId, e.Status.Tare, vm.TareValue);
                // The third argument here is this view model's CurrentWeight, not the channel's
                // previous NetWeight.
                vm.NetWeight = _dataModel.GetFormatedString(SelectedChannel.ChannelId, e.Status.Weight, this.CurrentWeight);

                vm.RaiseStatusChanged();
            }

            this.RaiseStatusChanged();
        }

        /// <summary>
        /// Every property whose value depends on _commissionContext or _moduleFwVersion must be
        /// listed here; a new derived property left out would not refresh when the status or
        /// firmware version changes.
        /// </summary>
        private void RaiseStatusChanged()
        {
            RaisePropertyChanged("IsCalibrateCommandEnabled");
            RaisePropertyChanged("IsImportCommandEnabled");
            RaisePropertyChanged("IsExportCommandEnabled");
            RaisePropertyChanged("IsUploadCommandEnabled");
            RaisePropertyChanged("IsDownloadCommandEnabled");
            RaisePropertyChanged("IsToggleCommandEnabled");
            RaisePropertyChanged("IsCalibrationStarted");
            RaisePropertyChanged("IsCalibrationErrorVisible");
            RaisePropertyChanged("CalibrationErrorTip");
            RaisePropertyChanged("ToggleCommandCaption");
            RaisePropertyChanged("IsChannelDownloadCmdEnabled");
        }

        /// <summary>
        /// Resolves the application tracked by _appWatcher to its meta object stub in the primary
        /// project and lets CommissioningHelper decide; ObjectMgr may be resolved lazily on this
        /// first use.
        /// </summary>
        private bool IsHiddenApplication()
        {
            return CommissioningHelper.IsHiddenApplicationObject(ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, _appWatcher.GetAppGuid()));
        }

        /// <summary>
        /// Example: for CalibrationEnabled with on = Green, a value of true gives Green, false
        /// gives Gray, and null returns oriValue unchanged, so a status event that lacks a field
        /// does not reset its indicator.
        /// </summary>
        private IndicatorStatus GetIndicatorStatus(bool? newValue, IndicatorStatus on, IndicatorStatus oriValue)
        {
            if (!newValue.HasValue)
            {
                return oriValue;
            }
            else if (newValue.Value)
            {
                return on;
            }
            else
            {
                return IndicatorStatus.Gray;
            }
        }

        #region Private Members
        /// <summary>
        /// Yields an object only while the watched application is logged in and IsHiddenApplication
        /// is true; otherwise it is null.
        /// </summary>
        protected ICommissioningObject CommissioningObject
        {
            get
            {
                if (_appWatcher.IsLoggedIn() && IsHiddenApplication())
                {
                    return CommObjMgr.GetCommissioningObject(DeviceObject.MetaObject.ObjectGuid, _appWatcher.GetAppGuid());
                }
                return null;
            }
        }
        protected ICommissioningObjectManager CommObjMgr
        {
            get { return APEnvironment.CommissioningObjectMgr; }
        }
        /// <summary>
        /// Falls back to the connector context when the constructor received null, and caches the
        /// result on first access; the three getters below follow the same pattern.
        /// </summary>
        protected IObjectManager ObjectMgr
        {
            get
            {
                return _objectMgr ?? (_objectMgr = _connectorContext.ObjectMgr);
            }
        }
        protected ILanguageModelManager LanguageModelMgr
        {
            get
            {
                return _languageModelMgr ?? (_languageModelMgr = _connectorContext.LanguageModelMgr);
            }
        }
        protected IOnlineManager OnlineMgr
        {
            get
            {
                return _onlineMgr ?? (_onlineMgr = _connectorContext.OnlineMgr);
            }
        }
        protected ICompilerVersionManager6 CompilerVersionMgr
        {
            get
            {
                return _compilerVersionMgr ?? (_compilerVersionMgr = _connectorContext.CompilerVersionMgr);
            }
        }
        protected IDeviceObject DeviceObject
        {
            get
            {
                return _connectorContext.GetDevice(false);
            }
        }
        /// <summary>
        /// Reads the connector fresh on each access, like DeviceObject.
        /// </summary>
        protected int ConnectorId
        {
            get { return _connectorContext.GetConnector(false).ConnectorId; }
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Unsubscribes from StatusChanged before disposing the context, so no further events reach
        /// this instance; the managed part runs only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing && _commissionContext != null)
                {
                    _commissionContext.StatusChanged -= OnStatusChanged;
                    _commissionContext.Dispose();
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Public Members
        /// <summary>
        /// A fresh iterator that yields new ChannelItem objects for ids 0 and 1 on every
        /// enumeration. Items taken from separate passes over Channels are therefore never
        /// reference-equal, which is why channel view models are matched by ChannelId.
        /// </summary>
        public IEnumerable<ChannelItem> GetChannel
        {
            get
            {
                for (int i = 0; i < 2; ++i)
                {
                    var item = new ChannelItem(i);
                    yield return item;
                }
            }
        }

        private IObjectManager _objectMgr;
        private ILanguageModelManager _languageModelMgr;
        private IOnlineManager _onlineMgr;
        private ICompilerVersionManager6 _compilerVersionMgr;

        /// <summary>
        /// SelectedChannel is set first, which also pushes channel id 0 into _commissionContext.
        /// One channel view model is then built per channel, and CurrentWeight starts as the data
        /// model's formatting of 0 for that channel.
        /// </summary>
        private void InitializeBinding()
        {
            Channels = this.GetChannel;
            SelectedChannel = Channels.FirstOrDefault();
            foreach (var item in Channels)
            {
                _channelViewModels.Add(new CalibrationChannelViewModel(_commissionContext, item, _dataModel));
            }           
            this.CurrentWeight = _dataModel.GetFormatedString(SelectedChannel.ChannelId, 0, string.Empty);
        }
        public bool IsFirmwareCompatible
        {
            get
            {
                return _moduleFwVersion != null && _moduleFwVersion >= _commissionContext.MinimuFirmwareVersion;
            }
        }
        public IEnumerable<ChannelItem> Channels { get; private set; }

        private ChannelItem _selectedChannel;
        public ChannelItem SelectedChannel
        {
            get
            {
                return _selectedChannel;
            }
            set
            {
                // The reference check skips redundant updates. Setting the same channel id through
                // a different ChannelItem instance still counts as a change, because Channels
                // yields new objects on each pass.
                if (!object.ReferenceEquals(_selectedChannel, value))
                {
                    this.Set(ref _selectedChannel, value, false);
                    // Keeps the context's ChannelId in step with the selection;
                    // IsChannelModeDisable reads it back from the context.
                    _commissionContext.ChannelId = value.ChannelId;
                    RaisePropertyChanged("SelectedChannelCaption");
                    RaisePropertyChanged("IsChannelModeDisable");
                }
            }
        }

        public string SelectedChannelCaption
        {
            // Shows the channel one-based: ChannelId 0 is displayed as channel 1.
            get { return string.Format("{0} {1}:", Resources.CALIBRATION_CHANNEL, SelectedChannel.ChannelId + 1); }
        }

        private string _currentWeight;
        public string CurrentWeight
        {
            get
            {
                return _currentWeight;
            }
            set
            {
                this.Set(ref _currentWeight, value, false);
            }
        }

        public string CalibrationErrorTip
        {
            get
            {
                if (_commissionContext == null)
                {
                    return string.Empty;
                }
                return GetErrorTips();
            }
        }

        public bool IsCalibrationErrorVisible
        {
            get
            {
                bool error = _commissionContext != null && _commissionContext.IsError;
                if (_moduleFwVersion != null)
                {
                    return error || (!IsFirmwareCompatible || _moduleFwVersion.ToString().Equals("99.99.99.99", StringComparison.InvariantCultureIgnoreCase));
                }
                return error;
            }
        }
        public bool IsChannelModeDisable
        {
            get
            {
                // Reads the context's ChannelId, which the SelectedChannel setter keeps in sync.
                return _dataModel.IsChannelDisabled(_commissionContext.ChannelId);
            }
        }

        private RelayCommand _toggleCmd;
        /// <summary>
        /// Created once and cached; the other commands below build a new RelayCommand on each get.
        /// </summary>
        public RelayCommand ToggleCommand
        {
            get
            {
                if (_toggleCmd == null)
                {
                    _toggleCmd = new RelayCommand(DoToggle);
                }
                return _toggleCmd;
            }
        }
        private RelayCommand _calibrateCmd;
        public RelayCommand CalibrateCommand
        {
            get
            {
                if (_calibrateCmd == null)
                {
                    _calibrateCmd = new RelayCommand(DoCalibratePoint);
                }
                return _calibrateCmd;
            }
        }

        public RelayCommand ChannelDownloadCommand
        {
            get
            {
                return new RelayCommand(DoChannelDownload);
            }
        }
        public RelayCommand UploadCommand
        {
            get { return new RelayCommand(DoUpload); }
        }
        public RelayCommand DownloadCommand
        {
            get { return new RelayCommand(DoDownload); }
        }
        public RelayCommand ImportCommand
        {
            get { return new RelayCommand(DoImport); }
        }

        public RelayCommand ExportCommand
        {
            get { return new RelayCommand(DoExport); }
        }

        /// <summary>
        /// Import, upload and download use the same rule as export: compatible firmware, no
        /// calibration started and no command in progress.
        /// </summary>
        public bool IsExportCommandEnabled
        {
            get
            {
                if (!IsFirmwareCompatible)
                {
                    return false;
                }
                return !_commissionContext.Started && !_commissionContext.IsCommandInProgress;
            }
        }

        public bool IsImportCommandEnabled
        {
            get
            {
                if (!IsFirmwareCompatible)
                {
                    return false;
                }
                return !_commissionContext.Started && !_commissionContext.IsCommandInProgress;
            }
        }

        public bool IsUploadCommandEnabled
        {
            get
            {
                if (!IsFirmwareCompatible)
                {
                    return false;
                }
                return !_commissionContext.Started && !_commissionContext.IsCommandInProgress;
            }
        }
        public bool IsDownloadCommandEnabled
        {
            get
            {
                if (!IsFirmwareCompatible)
                {
                    return false;
                }
                return !_commissionContext.Started && !_commissionContext.IsCommandInProgress;
            }
        }

        /// <summary>
        /// Besides being enabled on an idle, enabled channel, toggle stays enabled whenever the
        /// context reports an error, so DoToggle can clear it; compatible firmware is still
        /// required.
        /// </summary>
        public bool IsToggleCommandEnabled
        {
            get
            {
                if (!IsFirmwareCompatible)
                {
                    return false;
                }
                return (!_commissionContext.IsCommandInProgress && !IsChannelModeDisable) || _commissionContext.IsError;
            }
        }

        /// <summary>
        /// Point calibration is possible only inside a started calibration run that has no error
        /// and no pending command, on a channel that is not disabled.
        /// </summary>
        public bool IsCalibrateCommandEnabled
        {
            get
            {
                if (!IsFirmwareCompatible)
                {
                    return false;
                }
                if (IsChannelModeDisable)
                {
                    return false;
                }
                return _commissionContext != null && !_commissionContext.IsError && _commissionContext.Started && !_commissionContext.IsCommandInProgress;
            }
        }

        public bool IsChannelDownloadCmdEnabled
        {
            get
            {
                return IsDownloadCommandEnabled;
            }
        }

        /// <summary>
        /// Reads the per-channel view model's state rather than _commissionContext.Started.
        /// </summary>
        public bool IsCalibrationStarted
        {
            get
            {
                var vm = GetChannelViewModelInternal(SelectedChannel.ChannelId);
                return vm != null && vm.IsCalibrationStarted;
            }
        }
        /// <summary>
        /// The priority (clear error, then stop, then start) matches the branch order in DoToggle,
        /// so the caption always names the action a click performs.
        /// </summary>
        public string ToggleCommandCaption
        {
            get
            {
                if (_commissionContext != null)
                {
                    if (_commissionContext.IsError)
                    {
                        return Resources.CALIBRATION_TOGGLE_CLEAR_ERROR;
                    }
                    if (_commissionContext.Started)
                    {
                        return Resources.CALIBRATION_TOGGLE_STOP;
                    }
                    return Resources.CALIBRATION_TOGGLE_START;
                }
                return string.Empty;
            }
        }

        private CalibrationPointViewModel _selectedPoint;
        /// <summary>
        /// DoCalibratePoint uses the channel view model's SelectedPoint, not this property.
        /// </summary>
        public CalibrationPointViewModel SeletedPoint
        {
            get
            {
                return _selectedPoint;
            }
            set
            {
                this.Set(ref _selectedPoint, value, false);
            }
        }

        /// <summary>
        /// Returns null when no channel view model has the given id.
        /// </summary>
        public object GetChannelViewModel(int channelId)
        {
            return _channelViewModels.FirstOrDefault((i) => { return i.ChannelId == channelId; });
        }
        private CalibrationChannelViewModel GetChannelViewModelInternal(int channelId)
        {
            return GetChannelViewModel(channelId) as CalibrationChannelViewModel;
        }
        /// <summary>
        /// Three-way action chosen in the same order as ToggleCommandCaption. Only the start branch
        /// can abort, when StartCalibration rejects the points; in that case no notifications are
        /// raised. After clearing, stopping or starting, the channel view model and the
        /// transfer-command states are re-raised.
        /// </summary>
        private void DoToggle()
        {
            var chanVm = GetChannelViewModelInternal(SelectedChannel.ChannelId);
            if (_commissionContext.IsError)
            {
                _commissionContext.ClearError();
            }
            else if (_commissionContext.Started)
            {
                _commissionContext.Stop();
            }
            else if (!StartCalibration(chanVm))
            {
                return;
            }
            if (chanVm != null)
            {
                chanVm.RaiseStatusChanged();
                chanVm.RaiseConfigChanged();
            }
            RaisePropertyChanged("IsDownloadCommandEnabled");
            RaisePropertyChanged("IsUploadCommandEnabled");
            RaisePropertyChanged("IsImportCommandEnabled");
            RaisePropertyChanged("IsExportCommandEnabled");
            RaisePropertyChanged("IsChannelDownloadCmdEnabled");
        }

        /// <summary>
        /// Duplicate weights block the start with an error. Weights that are not in ascending order
        /// trigger a question: No aborts, and Yes sorts the channel's points first. Example:
        /// weights 0, 10, 5 have no duplicates, but the ordered sequence 0, 5, 10 differs, so the
        /// user is asked. Both checks re-enumerate CalibrationPoints lazily, so they see the points
        /// as they are at that moment.
        /// </summary>
        private bool StartCalibration(CalibrationChannelViewModel channVm)
        {
            var weights = channVm.CalibrationPoints.Select(point => point.Weight.Value);
            var orderedWeights = weights.OrderBy(weight => weight);
            if (weights.Distinct().Count() != weights.Count())
            {
                var body = Resources.CALIBRATION_DUPLICATE_WEIGHT_MSG_START;
                var caption = Resources.CALIBRATION_PROMPT_TITLE;
                MessageBox.Show(body, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (!Enumerable.SequenceEqual(orderedWeights, weights))
            {
                var body = Resources.CALIBRATION_WEIGTHS_NOT_ORDERED;
                var caption = Resources.CALIBRATION_PROMPT_TITLE;
                if (MessageBox.Show(body, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return false;
                }
                channVm.Sort();
            }
            // Selects the first point only after a possible Sort, so the run begins at the lowest
            // weight.
            channVm.SelectedIndex = 0;
            _commissionContext.Start();
            return true;
        }
        /// <summary>
        /// The point is captured before the call, so both callbacks act on the point that was
        /// selected when calibration began even if the selection moves. The first callback stores
        /// the raw data on that point and re-evaluates IsCalibrateCommandEnabled; the second clears
        /// IsCalibrating.
        /// </summary>
        private void DoCalibratePoint()
        {
            var chanVM = GetChannelViewModelInternal(SelectedChannel.ChannelId);
            var point = chanVM.SelectedPoint;
            _commissionContext.Calibrate(chanVM.SelectedPoint.SequenceId, (rawData) =>
            {
                RaisePropertyChanged("IsCalibrateCommandEnabled");
                chanVM.SetRawData(rawData, point);
            }, () => { point.IsCalibrating = false; });
            point.IsCalibrating = true;
        }

        /// <summary>
        /// Validates only the selected channel, with confirmed set to false. An ErrorConfirmed
        /// result (a disabled channel whose missing raw data the user agreed to replace) still
        /// proceeds; only Error stops the download.
        /// </summary>
        private void DoChannelDownload()
        {
            var chanVm = GetChannelViewModelInternal(SelectedChannel.ChannelId);

            if (ValidateCalbrationPoints(chanVm, false, Resources.CALIBRATION_RAW_DATA_NULL_MSG_DOWNLOAD) != ValidateResult.Error)
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.CALIBRATION_DOWNLOAD_PROMPT, SelectedChannel.ChannelId + 1);
                if (MessageBox.Show(Form.ActiveForm, message, Resources.CALIBRATION_PROMPT_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return;
                }
                _commissionContext.Download(() => { OnStatusChanged(null, null); }, chanVm.ChannelId);
            }
        }
        /// <summary>
        /// Upload overwrites the wizard's state with the device's data, hence the confirmation;
        /// PromptUpload calls Upload directly after its own question.
        /// </summary>
        private void DoUpload()
        {
            if (MessageBox.Show(Form.ActiveForm, Resources.CALIBRATION_UPLOAD_PROMPT, Resources.CALIBRATION_PROMPT_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return;
            }

            Upload();
        }

        /// <summary>
        /// After the upload completes, the top-level properties and every channel view model are
        /// refreshed, since the data of both channels may have changed.
        /// </summary>
        private void Upload()
        {

            _commissionContext.Upload(

                () =>
                {
                    OnStatusChanged(null, null);
                    foreach (var item in _channelViewModels)
                    {
                        item.RaiseConfigChanged();
                        item.RaiseStatusChanged();
                    }
                });
        }

        /// <summary>
        /// Validates both channels through ValidateCalibrationPoints, then confirms using the
        /// literal channel list "1, 2" and calls Download with null instead of a single channel id.
        /// </summary>
        private void DoDownload()
        {
            if (ValidateCalibrationPoints(Resources.CALIBRATION_RAW_DATA_NULL_MSG_DOWNLOAD))
            {
                string message = string.Format(CultureInfo.CurrentCulture, Resources.CALIBRATION_DOWNLOAD_PROMPT, "1, 2");
                if (MessageBox.Show(Form.ActiveForm, message, Resources.CALIBRATION_PROMPT_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return;
                }
                _commissionContext.Download(() => { OnStatusChanged(null, null); }, null);
            }
        }

        /// <summary>
        /// In simulation mode the version is set directly, without raising notifications. Otherwise
        /// the version arrives through UpdateFirmwareCompatibility.
        /// </summary>
        public void UpdateFirmwareVersion()
        {
            if (IsSimulationMode())
            {
                _moduleFwVersion = new Version("99.99.99.99");
            }
            else
            {
                _commissionContext.ReadFirmwareVersion(UpdateFirmwareCompatibility);
            }
        }
        public bool CheckPrecondition()
        {
            if (!IsHiddenApplication())
            {
                return true;
            }
            if (_moduleFwVersion == null || _moduleFwVersion.ToString().Equals("0.0.0.0", StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateFirmwareVersion();
                return false;
            }
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(
                () =>
                {
                    if (CheckFirmwareCompatibility())
                    {
                        PromptUpload();
                    }
                }));
            return true;
        }
        /// <summary>
        /// Example: weights 5, 5, 10 give 2 distinct values against 3 points, so this returns true.
        /// </summary>
        private bool HasDuplicateWeight(CalibrationChannelViewModel chanVm)
        {
            var weights = chanVm.CalibrationPoints.Select(point => point.Weight.Value);
            return weights.Distinct().Count() != weights.Count();
        }
        /// <summary>
        /// A single point with null or empty raw data makes the whole channel invalid.
        /// </summary>
        private bool HasInvalidRawData(CalibrationChannelViewModel chanVm)
        {
            foreach (var point in chanVm.CalibrationPoints)
            {
                if (string.IsNullOrEmpty(point.RawData))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Stops at the first channel that returns Error. The first ErrorConfirmed sets
        /// isConfirmed, so later disabled channels with missing data pass without asking again.
        /// Example: both channels disabled and missing data: channel 1 asks, the user answers Yes,
        /// channel 2 returns ErrorConfirmed silently, and the result is true.
        /// </summary>
        public bool ValidateCalibrationPoints(string errMsg)
        {
            var isConfirmed = false;
            foreach (var item in _channelViewModels)
            {
                var result = ValidateCalbrationPoints(item, isConfirmed, errMsg);
                if (result == ValidateResult.Error)
                {
                    return false;
                }
                else if (result == ValidateResult.ErrorConfirmed)
                {
                    isConfirmed = true;
                }
            }
            return true;
        }
        /// <summary>
        /// Duplicate weights are checked before raw data and always give Error. For missing raw
        /// data, an enabled channel gives Error with errorMsg formatted with its one-based number.
        /// A disabled channel asks to use defaults, unless confirmed is already true, in which case
        /// it returns ErrorConfirmed at once.
        /// </summary>
        private ValidateResult ValidateCalbrationPoints(CalibrationChannelViewModel chanVm, bool confirmed, string errorMsg)
        {
            if (chanVm == null)
            {
                throw new ArgumentNullException("chanVm");
            }
            if (HasDuplicateWeight(chanVm))
            {
                var body = Resources.CALIBRATION_DUPLICATE_WEIGHT_MSG;
                var caption = Resources.CALIBRATION_PROMPT_TITLE;
                MessageBox.Show(body, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return ValidateResult.Error;
            }
            if (HasInvalidRawData(chanVm))
            {
                var caption = Resources.CALIBRATION_PROMPT_TITLE;
                var message = string.Format(CultureInfo.CurrentCulture, errorMsg, chanVm.ChannelId + 1);
                if (chanVm.IsChannelDisabled)
                {
                    if (confirmed)
                    {
                        return ValidateResult.ErrorConfirmed;
                    }
                    message = string.Format(CultureInfo.CurrentCulture, Resources.CALIBRATION_REPLACE_NULL_RAW_DATA_WITH_DEFAULT, chanVm.ChannelId + 1);
                    if (MessageBox.Show(message, Resources.CALIBRATION_PROMPT_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        return ValidateResult.Error;
                    }
                    return ValidateResult.ErrorConfirmed;
                }
                else
                {
                    MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return ValidateResult.Error;
                }
            }
            return ValidateResult.succeed;
        }
        /// <summary>
        /// On cancel nothing happens. If Import throws, HandleImportException either handles the
        /// exception (true) or it is rethrown. The channel view models are refreshed only after a
        /// successful import; the finally block also runs on a rethrow, but succeed is false then.
        /// </summary>
        private void DoImport()
        {
            var dialog = new OpenFileDialog()
            {
                Title = Resources.CALIBRATION_PROMPT_TITLE,
                Filter = Resources.CALIBRATION_FILE_FILTER
            };
            if (DialogResult.OK != dialog.ShowDialog())
            {
                return;
            }
            var succeed = true;
            try
            {
                _commissionContext.Import(dialog.FileName);
            }
            catch (Exception ex)
            {
                succeed = false;
                if (!HandleImportException(ex))
                {
                    throw;
                }
            }
            finally
            {
                if (succeed)
                {
                    foreach (var item in _channelViewModels)
                    {
                        item.RaiseConfigChanged();
                        item.RaiseStatusChanged();
                    }
                }
            }
        }
        /// <summary>
        /// Same exception handling as DoImport through HandleExportException; no view models are
        /// refreshed, since export does not touch the wizard's state.
        /// </summary>
        private void DoExport()
        {
            var dialog = new SaveFileDialog()
            {
                Title = Resources.CALIBRATION_PROMPT_TITLE,
                Filter = Resources.CALIBRATION_FILE_FILTER
            };
            if (DialogResult.OK == dialog.ShowDialog())
            {
                try
                {
                    _commissionContext.Export(dialog.FileName);
                }
                catch (Exception ex)
                {
                    if (!HandleExportException(ex))
                    {
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// A root controller that is not an IDeviceObject4, or that is missing, counts as not
        /// simulated.
        /// </summary>
        private bool IsSimulationMode()
        {
            var root = APEnvironment.PSHelper.GetRootController(DeviceObject.MetaObject.ObjectGuid, DeviceObject.MetaObject.ProjectHandle) as IDeviceObject4;
            return root != null && root.SimulationMode == true;
        }

        private string GetErrorTips()
        {
            var buffer = new StringBuilder();
            if (_moduleFwVersion != null)
            {
                if (!IsFirmwareCompatible)
                {
                    if (_moduleFwVersion.ToString().Equals("0.0.0.0", StringComparison.InvariantCultureIgnoreCase))
                    {
                        buffer.AppendLine(Resources.CALIBRATION_READ_FW_VER_FAILED);
                    }
                    else
                    {
                        var minVersion = GetFormatedVersionString(_commissionContext.MinimuFirmwareVersion);
                        buffer.AppendLine(string.Format(CultureInfo.InvariantCulture, Resources.CALIBRATION_ERROR_FW_INCOMPATIBLE, minVersion));
                    }
                }
                else if (_moduleFwVersion.ToString().Equals("99.99.99.99", StringComparison.InvariantCultureIgnoreCase))
                {
                    buffer.AppendLine(Resources.CALIBRATION_ERROR_NOT_SUPPORT_SIMULATION);
                }
            }
            foreach (var itemm in _commissionContext.ErrorInfo)
            {
                buffer.AppendLine(itemm);
            }
            return buffer.ToString().TrimEnd('\r', '\n');
        }

        private string GetFormatedVersionString(Version version)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", version.Major, version.Minor, version.Build);
        }

        private bool CheckFirmwareCompatibility()
        {
            if (_moduleFwVersion == null)
            {
                _moduleFwVersion = new Version("0.0.0.0");
            }
            else if (_moduleFwVersion.ToString().Equals("99.99.99.99", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }
            var minVersion = _commissionContext.MinimuFirmwareVersion;
            if (_moduleFwVersion < minVersion)
            {
                var caption = Resources.CALIBRATION_PROMPT_TITLE;
                var strMinVersion = GetFormatedVersionString(minVersion);
                var message = string.Format(CultureInfo.InvariantCulture, Resources.CALIBRATION_ERROR_FW_INCOMPATIBLE, strMinVersion);
                if (_moduleFwVersion.ToString().Equals("0.0.0.0", StringComparison.InvariantCultureIgnoreCase))
                {
                    message = Resources.CALIBRATION_READ_FW_VER_FAILED;
                }
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Offers an upload only when the commissioning data model is not flagged UpdatedExternal;
        /// answering No leaves the wizard's data unchanged.
        /// </summary>
        private void PromptUpload()
        {
            if (!_commissionContext.CommissioningObject.GetDataModel().UpdatedExternal)
            {
                var caption = Resources.CALIBRATION_PROMPT_TITLE;
                if (MessageBox.Show(Resources.CALIBRATION_UPLOAD_SYNC_CONFIG, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    Upload();
                }
            }
        }
        private void UpdateFirmwareCompatibility(Version version)
        {
            _moduleFwVersion = version ?? new Version("0.0.0.0");
            this.RaiseStatusChanged();
        }
        #endregion
    }
}
