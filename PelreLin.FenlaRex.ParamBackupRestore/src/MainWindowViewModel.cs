// Written for this build (060's own code, not shipped): the view model of the "Parameter backup/restore" dialog.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    /// <summary>
    /// The dialog's choices: the action (backup or restore, to/from file or SD card), where the target devices come from
    /// (the project's EtherCAT slaves, the controller's online topology or an archive file), and the run itself, which the
    /// processing window carries out through the action's director.
    /// </summary>
    internal class MainWindowViewModel : ViewModelBase
    {
        private readonly bool _fromContextMenu;
        // The dialog's window (a WPF Window), kept untyped so that the view model's logic also runs where WPF does not (Mono);
        // only the calls that show a window use it as one.
        private readonly object _owner;
        private ActionType _selectedAction = ActionType.BACKUP_TO_FILE;
        private TargetDeviceSource _selectedSource = TargetDeviceSource.CURRENT_PROJECT;
        private string _archiveFilePath = string.Empty;

        public MainWindowViewModel(bool bContextMenu, object owner)
        {
            _fromContextMenu = bContextMenu;
            _owner = owner;
            ConfigurationManager.ActionType = _selectedAction;
            TargetSources = new ObservableCollection<TargetSourceItem>(
                new[] { TargetDeviceSource.CURRENT_PROJECT, TargetDeviceSource.ONLINE_TOPOLOGY, TargetDeviceSource.ARCHIVE_FILE }
                .Select(source => new TargetSourceItem(source)));
        }

        public IConfigurationManager ConfigurationManager { get; } = new ConfigurationManager();

        public IParamMessageService MessageService { get; } = new ParamMessageService();

        public IEnumerable<ActionType> Actions => (ActionType[])Enum.GetValues(typeof(ActionType));

        public ObservableCollection<TargetSourceItem> TargetSources { get; }

        public ObservableCollection<ITargetDevice> TargetDevices { get; } = new ObservableCollection<ITargetDevice>();

        public ActionType SelectedAction
        {
            get { return _selectedAction; }
            set
            {
                if (Set(ref _selectedAction, value))
                    ConfigurationManager.ActionType = value;
            }
        }

        public TargetDeviceSource SelectedSource
        {
            get { return _selectedSource; }
            set { Set(ref _selectedSource, value); }
        }

        /// <summary>The archive file the devices are read from (source ARCHIVE_FILE).</summary>
        public string ArchiveFilePath
        {
            get { return _archiveFilePath; }
            set { Set(ref _archiveFilePath, value); }
        }

        /// <summary>The EtherCAT master node whose slaves are the project's devices: the node selected in the device tree.</summary>
        public ISVNode MasterNode { get; set; }

        /// <summary>The controller the run talks to; by default the online device of the master's controller.</summary>
        public IOnlineDevice22 OnlineDevice { get; set; }

        public RelayCommand LoadCommand => new RelayCommand(() => LoadTargetDevices());

        public RelayCommand StartCommand => new RelayCommand(() => Start());

        /// <summary>Fills the target device list from the chosen source; false when the source gave none.</summary>
        public bool LoadTargetDevices()
        {
            ConfigurationManager.ClearTargetDevices();
            TargetDevices.Clear();
            MessageService.Clear();
            Func<string, string, bool> isValidSlaveDevice = ConfigDataMatcher.Instance.IsValidSlaveDevice;
            IEnumerable<ITargetDevice> devices = null;
            bool ok;
            switch (SelectedSource)
            {
                case TargetDeviceSource.ARCHIVE_FILE:
                    ok = new ArchiveGenerator().Generate(ArchiveFilePath, isValidSlaveDevice, MessageService, out devices);
                    break;
                case TargetDeviceSource.ONLINE_TOPOLOGY:
                    ok = LoadOnlineTopology(isValidSlaveDevice, out devices);
                    break;
                case TargetDeviceSource.CURRENT_PROJECT:
                    var masterNode = MasterNode ?? (_fromContextMenu ? APEnvironment.PSHelper.GetSelectedNode() : null);
                    devices = masterNode == null ? null : new ProjectECATDeviceGenerator().Generate(masterNode, isValidSlaveDevice, MessageService);
                    ok = devices != null;
                    break;
                default:
                    ok = false;
                    break;
            }
            if (!ok || devices == null)
                return false;
            foreach (var device in devices)
            {
                ConfigurationManager.AddTargetDevice(device);
                TargetDevices.Add(device);
            }
            return TargetDevices.Count > 0;
        }

        /// <summary>The devices of the controller's live topology (the generator asks the controller over the PLC shell).</summary>
        private bool LoadOnlineTopology(Func<string, string, bool> isValidSlaveDevice, out IEnumerable<ITargetDevice> devices)
        {
            devices = null;
            var onlineDevice = GetOnlineDevice();
            return onlineDevice != null && new OnlineTopologyGenerator().Generate(_owner as Window, onlineDevice, isValidSlaveDevice, out devices);
        }

        /// <summary>Runs the chosen action on the checked target devices in the processing window.</summary>
        public bool Start()
        {
            if (!ConfigurationManager.GetAllTargetDevices().Any())
                return false;
            return RunInProcessingWindow();
        }

        private bool RunInProcessingWindow()
        {
            var owner = _owner as Window;
            var processing = new ProcessingWindowViewModel(owner, MessageService);
            processing.Initialize(GetOnlineDevice(), SelectedAction, ConfigurationManager);
            var window = new ProcessingWindow { Owner = owner, DataContext = processing };
            window.Loaded += (sender, e) => processing.OnWindowLoaded();
            window.ShowDialog();
            return processing.ExecuteResult == true;
        }

        private IOnlineDevice22 GetOnlineDevice()
        {
            if (OnlineDevice != null)
                return OnlineDevice;
            var node = MasterNode ?? APEnvironment.PSHelper.GetSelectedNode();
            if (node == null)
                return null;
            var controller = APEnvironment.PSHelper.GetRootController(node.ObjectGuid, node.ProjectHandle);
            return controller == null ? null : APEnvironment.OnlineMgr.GetOnlineDevice(controller.MetaObject.ObjectGuid) as IOnlineDevice22;
        }
    }
}
