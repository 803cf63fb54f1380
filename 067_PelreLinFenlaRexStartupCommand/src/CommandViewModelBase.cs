/*
 * Base view model for one startup command line, wrapping an IStartupCmd. Most properties read and
 * write straight through to the command, raise change notifications and fire AnyPropertyChanged so
 * an owner can react to edits. Validate checks the execution count range and duplicate entries.
 * Execute prepares a temporary target directory, and CreateIniConfigContent turns the settings
 * into INI key/value pairs. Subclasses override Source, Validate, Execute and the monitoring
 * hooks, and CommandViewModelFactory chooses which subclass to build from the command name.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.StartupCommand.Resource;
using PelreLin.FenlaRex.StartupCommand.Service;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.IO;
using System.Windows.Threading;

using Resources = PelreLin.FenlaRex.StartupCommand.Resource.Resources; // (this build: 042's public Resources class would make the name ambiguous)
namespace PelreLin.FenlaRex.StartupCommand
{
    class CommandViewModelBase : ValidatableViewModelBase
    {
        /// <summary>
        /// Starts true, so a new command line is enabled until something clears it.
        /// </summary>
        private bool _isEnable = true;
        public CommandViewModelBase(IStartupCmd cmd)
        {
            this.StartupCommand = cmd;
        }
        /// <summary>
        /// Fired by the setters of Source, Keep, Return, ExeTimes and ComboboxIndex, after their
        /// notification; SourceType, Protect and Status do not fire it.
        /// </summary>
        public EventHandler AnyPropertyChanged;

        /// <summary>
        /// IStartupCmd command
        /// </summary>
        public IStartupCmd StartupCommand { get; set; }
        /// <summary>
        /// ini config conent
        /// </summary>
        public Dictionary<string, string> IniConfigDic { get; set; }

        public string FileBrowserFilter { get; set; }

        public string SelectedPortableDevice { get; set; }

        /// <summary>
        /// Assigned only in Execute, and only when SpecificDir is non-empty; otherwise it stays
        /// null.
        /// </summary>
        public string TargetDir { get; protected set; }
        #region properties
        /// <summary>
        /// specific dir under TargetDir
        /// </summary>
        public string SpecificDir { get { return StartupCommand.SpecificDir; } }
        public string Name { get { return StartupCommand.Name; } }
        public string SectionName { get { return StartupCommand.SectionName; } }
        public string DisplayName { get { return StartupCommand.DisplayName; } }
        public string Description { get { return StartupCommand.Description; } }
        /// <summary>
        /// source type 0 customize/1 specifica
        /// </summary>
        public int SourceType
        {
            get
            {
                return StartupCommand.SourceType;
            }
            set
            {
                // The command is written only when the value differs, but the notification below
                // is raised even when the value is unchanged; the other forwarding setters follow
                // the same pattern.
                if (StartupCommand.SourceType != value)
                {
                    StartupCommand.SourceType = value;
                }
                RaisePropertyChanged(() => StartupCommand.Source);
            }
        }
        /// <summary>
        /// virtual file path
        /// </summary>
        public virtual string Source
        {
            get { return StartupCommand.Source; }
            set
            {
                if (StartupCommand.Source != value)
                {
                    StartupCommand.Source = value;
                }
                RaisePropertyChanged(() => StartupCommand.Source);
                AnyPropertyChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// enable keep
        /// </summary>
        public bool IsKeepEnabled { get { return StartupCommand.IsKeepEnabled; } }

        public bool Keep
        {
            get
            {
                return StartupCommand.Keep;
            }
            set
            {
                if (StartupCommand.Keep != value)
                {
                    StartupCommand.Keep = value;
                }
                RaisePropertyChanged(() => StartupCommand.Keep);
                AnyPropertyChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool Return
        {
            get
            {
                return StartupCommand.Return;
            }
            set
            {
                if (StartupCommand.Return != value)
                {
                    StartupCommand.Return = value;
                }
                RaisePropertyChanged(() => StartupCommand.Return);
                AnyPropertyChanged?.Invoke(this, new EventArgs());
            }
        }

        private int _comboboxIndex;
        public string ExeTimes
        {
            get
            {
                return StartupCommand.ExeTimes;
            }
            set
            {
                // ValidateProperty receives the raw text before it is stored; ValidateExeTime
                // below carries the matching PropertyValidate attribute.
                ValidateProperty("ExeTimes", value);
                if (StartupCommand.ExeTimes != value)
                {
                    StartupCommand.ExeTimes = value;
                }
                RaisePropertyChanged(() => StartupCommand.ExeTimes);
                AnyPropertyChanged?.Invoke(this, new EventArgs());
            }
        }
        [PropertyValidate("ExeTimes")]
        public string ValidateExeTime(string newvalue)
        {
            int outValue;
            // Accepts only integer text from 1 to 65535 and then returns an empty string; "0",
            // "-3", "70000" or "abc" all return the tooltip text.
            if (int.TryParse(newvalue, out outValue) && outValue > 0 && outValue <= 65535)
            {
                return String.Empty;
            }
            return Resources.EXE_TIMES_VALIDATE_TOOLTIP;
        }

        public bool Protect
        {
            get
            {
                return StartupCommand.Protect;
            }
            set
            {
                if (StartupCommand.Protect != value)
                {
                    StartupCommand.Protect = value;
                }
                RaisePropertyChanged(() => Protect);
            }
        }

        /// <summary>
        /// Kept only in this view model, not forwarded to the command, yet it still fires
        /// AnyPropertyChanged.
        /// </summary>
        public int ComboboxIndex { get { return _comboboxIndex; } set { if (_comboboxIndex != value) { _comboboxIndex = value; } RaisePropertyChanged(() => ComboboxIndex); AnyPropertyChanged?.Invoke(this, new EventArgs()); } }

        private CommandStatus _status;
        /// <summary>
        /// Notifies on every set but does not fire AnyPropertyChanged.
        /// </summary>
        public CommandStatus Status { get { return _status; } set { if (_status != value) { _status = value; } RaisePropertyChanged(() => Status); } }

        private bool _isInfoExist;
        /// <summary>
        /// MvvmLight's Set stores the value and raises the notification only when it changes.
        /// </summary>
        public bool IsInfoExist { get { return _isInfoExist; } set { Set(ref _isInfoExist, value); } }
        private string _infoMessage;
        public string InfoMessage { get { return _infoMessage; } set { Set(ref _infoMessage, value); } }

        public bool IsEnable { get { return _isEnable; } set { Set(ref _isEnable, value); } }
        public Dispatcher Dispatcher { get; set; }
        #endregion

        /// <summary>
        /// Text that does not parse as an integer returns false without adding a message; an
        /// out-of-range count adds MSG_EXETIMES_INVALID, e.g. "0" fails here; a valid count such as
        /// "3" goes on to the duplicate check.
        /// </summary>
        public virtual bool Validate(MessageService messageService, string lineId, IList<CommandViewModelBase> list)
        {
            int outValue;
            if (int.TryParse(this.ExeTimes, out outValue))
            {
                if ((outValue <= 0) || (outValue > 65535))
                {
                    messageService.AddMessage(new CmdMessage(Severity.Error, Resources.MSG_EXETIMES_INVALID, String.Empty, lineId, this.DisplayName));
                    return false;
                }
                else
                {
                    return CommonCommandChecker.CheckDuplicate(messageService, this, list, lineId);
                }
            }
            return false;
        }

        public virtual bool Execute(MessageService messageService, string lineId)
        {
            // Subclasses call this first to get TargetDir: SpecificDir is combined with a random
            // temp path and the directory is created; the base version always returns true.
            if (!String.IsNullOrEmpty(SpecificDir))
            {
                TargetDir = Path.Combine(FileGeneratorBase.GetTempRandomPath(), SpecificDir);
                Directory.CreateDirectory(TargetDir);
            }
            return true;
        }

        public virtual void CreateIniConfigContent()
        {
            // A new dictionary is built on each call; booleans become "1" or "0" through
            // Convert.ToInt32, ExeTimes is copied as its text, and the ENCRYPT key is filled from
            // Protect.
            IniConfigDic = new Dictionary<string, string>
            {
                {Constants.KEEP, Convert.ToInt32(Keep).ToString(System.Globalization.CultureInfo.InvariantCulture) },
                {Constants.EXE_TIMES, ExeTimes.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                {Constants.ENCRYPT, Convert.ToInt32(Protect).ToString(System.Globalization.CultureInfo.InvariantCulture) },
                {Constants.RETURN, Convert.ToInt32(Return).ToString(System.Globalization.CultureInfo.InvariantCulture) }
            };
        }

        /// <summary>
        /// Does nothing by default; FirmwareUpdateVM overrides it to watch its package file.
        /// </summary>
        public virtual void StartMonitoring(StartupCmdViewModel vm)
        {
            //it means the command is not FwUpdate
        }

        /// <summary>
        /// Does nothing by default; FirmwareUpdateVM overrides it to release its watcher.
        /// </summary>
        public virtual void DisposeMonitor() { }
    }
}
