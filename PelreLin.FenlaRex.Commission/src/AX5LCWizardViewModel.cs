// Written for this build: the calibration wizard of the EtherCAT load cell module: one channel, its points kept in the device object
// (AX5DataModel) and talked to online over the module's CoE objects (CoECommunicationManager, whose component list is the
// embedded resource named below: install data of the product, not in the repository: without it the wizard has no online commands).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using PelreLin.FenlaRex.Commission.LCWizard.Interfaces;
using PelreLin.FenlaRex.Commission.LCWizard.Mvvm;
using PelreLin.FenlaRex.Commission.LCWizard.Service;

namespace PelreLin.FenlaRex.Commission
{
    internal class AX5LCWizardViewModel : LCWizardViewModelBase, IWizardViewModel
    {
        /// <summary>The embedded component list of the module's CoE objects (name, index, sub index).</summary>
        internal const string COMPONENT_RESOURCE = "PelreLin.FenlaRex.Commission.AX5LCComponents.json";

        /// <summary>The module has one channel.</summary>
        internal const int CHANNEL_COUNT = 1;

        private readonly object _view;
        private readonly List<ChannelItem> _channels = new List<ChannelItem>();
        private readonly List<AX5CalibrationChannelViewModel> _channelViewModels = new List<AX5CalibrationChannelViewModel>();
        private CoECommunicationManager _communication;
        private ChannelItem _selectedChannel;
        private string _currentWeight = string.Empty;
        private bool _started;
        private bool _disposed;

        public AX5LCWizardViewModel(IConnectorContext connectorContext, object view)
        {
            cg = connectorContext;
            _view = view;
            DataModel = new AX5DataModel(connectorContext.GetDevice(false), this);
            for (int i = 0; i < CHANNEL_COUNT; i++)
            {
                _channels.Add(new ChannelItem(i));
                _channelViewModels.Add(new AX5CalibrationChannelViewModel(i, DataModel));
            }
            DataModel.Init(CHANNEL_COUNT);
            foreach (var channelVm in _channelViewModels)
            {
                foreach (var point in DataModel.GetPoints(channelVm.ChannelId))
                {
                    channelVm.CalibrationPoints.Add(point);
                }
            }
            _selectedChannel = _channels.FirstOrDefault();

            ToggleCommand = new RelayCommand(Toggle, () => IsToggleCommandEnabled);
            CalibrateCommand = new RelayCommand(Calibrate, () => IsCalibrateCommandEnabled);
            ChannelDownloadCommand = new RelayCommand(Download, () => IsChannelDownloadCmdEnabled);
            UploadCommand = new RelayCommand(Upload, () => IsUploadCommandEnabled);
            DownloadCommand = new RelayCommand(Download, () => IsDownloadCommandEnabled);
            ImportCommand = new RelayCommand(Import, () => IsImportCommandEnabled);
            ExportCommand = new RelayCommand(Export, () => IsExportCommandEnabled);
        }

        internal AX5DataModel DataModel { get; private set; }

        /// <summary>The online link to the module, made on first use; null when the component list or the CoE service is missing.</summary>
        internal CoECommunicationManager Communication
        {
            get
            {
                if (_communication == null && typeof(AX5LCWizardViewModel).Assembly.GetManifestResourceInfo(COMPONENT_RESOURCE) != null)
                {
                    var communication = CoECommunicationManager.CreateInstance();
                    communication.Init(COMPONENT_RESOURCE, cg, APEnvironment.ESIParser);
                    _communication = communication.CommunicationComponents != null ? communication : null;
                }
                return _communication;
            }
        }

        public object GetChannelViewModel(int channelId)
        {
            return channelId >= 0 && channelId < _channelViewModels.Count ? _channelViewModels[channelId] : null;
        }

        public IEnumerable<ChannelItem> GetChannel => _channels;

        public IEnumerable<ChannelItem> Channels => _channels;

        public ChannelItem SelectedChannel
        {
            get { return _selectedChannel; }
            set { Set(ref _selectedChannel, value); RaisePropertyChanged(nameof(SelectedChannelCaption)); }
        }

        public string SelectedChannelCaption
        {
            get { return _selectedChannel == null ? string.Empty : string.Format(CultureInfo.CurrentCulture, Resources.CALIBRATION_CHANNEL_STATUS, _selectedChannel.ChannelId + 1); }
        }

        public string CurrentWeight
        {
            get { return _currentWeight; }
            set { Set(ref _currentWeight, value); }
        }

        public string CalibrationErrorTip => IsCalibrationErrorVisible ? Resources.IMPORT_ERROR_UNKNOWN_FORMAT : string.Empty;

        /// <summary>A raw value of the selected channel is not valid (the points can't be downloaded).</summary>
        public bool IsCalibrationErrorVisible => _selectedChannel != null && !DataModel.IsRawDataValid(_selectedChannel.ChannelId);

        public bool IsChannelModeDisable => false;

        public RelayCommand ToggleCommand { get; private set; }
        public RelayCommand CalibrateCommand { get; private set; }
        public RelayCommand ChannelDownloadCommand { get; private set; }
        public RelayCommand UploadCommand { get; private set; }
        public RelayCommand DownloadCommand { get; private set; }
        public RelayCommand ImportCommand { get; private set; }
        public RelayCommand ExportCommand { get; private set; }

        public bool IsExportCommandEnabled => !_started;
        public bool IsImportCommandEnabled => !_started;
        public bool IsUploadCommandEnabled => !_started && Communication != null;
        public bool IsDownloadCommandEnabled => !_started && Communication != null;
        public bool IsToggleCommandEnabled => Communication != null;
        public bool IsCalibrateCommandEnabled => _started && Communication != null && SelectedChannelViewModel?.CalibrationPoints.Count > 0;
        public bool IsChannelDownloadCmdEnabled => IsDownloadCommandEnabled && !IsCalibrationErrorVisible;
        public bool IsCalibrationStarted => _started;
        public string ToggleCommandCaption => _started ? Resources.CALIBRATION_TOGGLE_STOP : Resources.CALIBRATION_TOGGLE_START;

        private AX5CalibrationChannelViewModel SelectedChannelViewModel
        {
            get { return _selectedChannel == null ? null : GetChannelViewModel(_selectedChannel.ChannelId) as AX5CalibrationChannelViewModel; }
        }

        private void Toggle()
        {
            var channelVm = SelectedChannelViewModel;
            if (channelVm == null || Communication == null)
            {
                return;
            }
            if (_started)
            {
                Communication.StopCommand();
            }
            else
            {
                Communication.StartCommand(channelVm.CalibrationPoints.ToList());
            }
            _started = !_started;
            channelVm.IsCalibrationStarted = _started;
            RaiseStates();
        }

        /// <summary>Measures the selected point: the module's raw value goes into the point.</summary>
        private void Calibrate()
        {
            var channelVm = SelectedChannelViewModel;
            var point = channelVm?.CalibrationPoints.FirstOrDefault(p => string.IsNullOrEmpty(p.RawData)) ?? channelVm?.CalibrationPoints.LastOrDefault();
            if (point == null)
            {
                return;
            }
            Communication?.CalibrationCommand(channelVm.CalibrationPoints.IndexOf(point), raw => { point.RawData = raw; point.Refresh(); });
        }

        private void Upload()
        {
            var channelVm = SelectedChannelViewModel;
            Communication?.UploadCommand((count, weights, raws) =>
            {
                if (channelVm == null || DataModel.IsSameData(channelVm.ChannelId, weights, raws))
                {
                    return;
                }
                DataModel.UpdateChannel(channelVm.ChannelId, count);
                var points = DataModel.GetPoints(channelVm.ChannelId);
                for (int i = 0; i < points.Count && i < weights.Count && i < raws.Count; i++)
                {
                    if (double.TryParse(weights[i].CurrentValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double weight))
                    {
                        points[i].WeightData = weight;
                    }
                    points[i].RawData = raws[i].CurrentValue;
                    points[i].Refresh();
                }
                channelVm.Sort();
            });
        }

        private void Download()
        {
            var channelVm = SelectedChannelViewModel;
            if (channelVm != null)
            {
                Communication?.DownloadCommand(channelVm.CalibrationPoints.ToList(), RaiseStates);
            }
        }

        private void Import()
        {
            using (var dialog = new System.Windows.Forms.OpenFileDialog())
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                try
                {
                    new ECATImporter(dialog.FileName).Import(this);
                }
                catch (Exception e) when (HandleImportException(e))
                {
                }
            }
        }

        private void Export()
        {
            using (var dialog = new System.Windows.Forms.SaveFileDialog())
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                try
                {
                    new ECATLCFileExporter(dialog.FileName).Export(this);
                }
                catch (Exception e) when (HandleExportException(e))
                {
                }
            }
        }

        private void RaiseStates()
        {
            foreach (string name in new[] { nameof(IsCalibrateCommandEnabled), nameof(IsImportCommandEnabled), nameof(IsExportCommandEnabled),
                nameof(IsUploadCommandEnabled), nameof(IsDownloadCommandEnabled), nameof(IsToggleCommandEnabled), nameof(IsCalibrationStarted),
                nameof(IsCalibrationErrorVisible), nameof(CalibrationErrorTip), nameof(ToggleCommandCaption), nameof(IsChannelDownloadCmdEnabled) })
            {
                RaisePropertyChanged(name);
            }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            if (_started)
            {
                Communication?.StopCommand();
            }
            _communication?.Dispose();
        }
    }
}
