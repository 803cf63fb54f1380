/*
 * Builds an ordered list of startup commands in a dialog, saves and loads that list as XML, and
 * writes the generated files onto a removable drive. Grid, button and template actions edit
 * StartupCmdList and set DirtyFlag, which clears each command's status and stops the per-command
 * path monitors. Generation runs the generator on a worker thread, and once files exist it clears
 * the flag and restarts those monitors. Before anything is copied, a size estimate in megabytes is
 * checked against the selected drive's free space. A WMI volume watcher and a FileSystemWatcher on
 * the selected drive refresh DiskList on the dispatcher thread, and Dispose releases both
 * watchers.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.StartupCommand.View;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using System.IO;
using PelreLin.FenlaRex.StartupCommand.Service;
using Microsoft.Win32;
using PelreLin.FenlaRex.StartupCommand.Resource;
using System.Management;
using PelreLin.FenlaRex.CommonUtilities;
using RALLAVIK.CommonUtilities; // (this build: ObservableCollectionAdv is declared there, in 042)
using System.Resources;
using System.Reflection;
using PelreLin.FenlaRex.StartupCommand.ViewModel;
using System.Linq;
using PelreLin.FenlaRex.StartupCommand.ConfigData;
using PELTELOR.ElreVia.Core;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading.Tasks;
using PelreLin.FwPkg.Updater;
using PelreLin.RALLAVIK.ControlLib;

using Resources = PelreLin.FenlaRex.StartupCommand.Resource.Resources; // (this build: 042's public Resources class would make the name ambiguous)
namespace PelreLin.FenlaRex.StartupCommand
{
    internal class StartupCmdViewModel : ViewModelBase, IDisposable
    {
        #region const
        /// <summary>
        /// Only drives whose FileSystem equals this string are written to directly. Any other
        /// format makes CheckDisk offer to reformat the drive first.
        /// </summary>
        private const string supportedFormat = "FAT32";
        /// <summary>
        /// Applied twice to turn a byte count into megabytes, e.g. 3,145,728 / 1024 / 1024 = 3.
        /// </summary>
        private const double STORAGE_UNIT = 1024;
        /// <summary>
        /// Default file name that the save dialog proposes.
        /// </summary>
        private const string CONFIG_FILE_NAME = "CommandConfigFile.xml";

        /// <summary>
        /// Names of the two restore-current commands. CheckImportCommandList strips them from
        /// imported lists when the dialog is not opened as a menu. IsCertain treats them as making
        /// the output size unknown before generation.
        /// </summary>
        private const string RESTORE_CURRENT_CONTROLLER_COMMAND_NMAE = "RestoreCurrentControllerApplication";
        private const string RESTORE_CURRENT_PROJECT_COMMAND_NMAE = "RestoreCurrentProjectSource";

        private readonly StartupCmdDialog _view;
        public StartupCmdDialog View => _view;
        /// <summary>
        /// Set once in the constructor and passed on to AddCommandVM. When false, imported
        /// restore-current commands are dropped.
        /// </summary>
        private readonly bool _isMenu;
        /// <summary>
        /// Watches the selected drive's root and all subfolders, so file changes there refresh the
        /// disk list and its free space.
        /// </summary>
        FileSystemWatcher SelectedDiskWatcher;
        #endregion const

        #region fields
        /// <summary>
        /// WMI watcher for volume change events. It is started in the constructor and released in
        /// Dispose.
        /// </summary>
        private ManagementEventWatcher _plugWatcher;
        private bool _dirtyFlag;
        private bool _expand;
        private int _selectedDiskIndex;
        private int _selectedindex;
        private CommandStatus _totalStatus;
        /// <summary>
        /// Estimated output size in megabytes. It starts at the 1 MB base that every calculation
        /// adds.
        /// </summary>
        private double _estimatedStorage = 1d;
        #endregion fields
        /// <summary>
        /// Order matters here. The collections and the message window's MessageViewModel must exist
        /// before RefreshDisk fills DiskList. MonitorDiskStorage then indexes DiskList with
        /// SelectedDiskIndex, so it must run after RefreshDisk. DispatcherHelper is initialized on
        /// the thread that builds the view model.
        /// </summary>
        public StartupCmdViewModel(StartupCmdDialog view, bool IsMenu)
        {
            _view = view;
            _isMenu = IsMenu;

            StartupCmdList = new ObservableCollectionAdv<CommandViewModelBase>();
            _view.MessageWindow.DataContext = new MessageViewModel();
            DiskList = new ObservableCollectionAdv<DiskViewModel>();
            DispatcherHelper.Initialize();

            RefreshDisk();
            MonitorDiskStorage();
            MonitorDiskPlug();
        }
        #region properties
        public ObservableCollectionAdv<CommandViewModelBase> StartupCmdList { get; set; }
        public ObservableCollectionAdv<DiskViewModel> DiskList { get; set; }
        /// <summary>
        /// Relies on the constructor having set the message window's data context to a
        /// MessageViewModel; with any other context the cast yields null.
        /// </summary>
        public MessageService MessageService => (_view.MessageWindow.DataContext as MessageViewModel).MessageService;
        /// <summary>
        /// True while generate or pre-generate is in progress. DirtyFlag and
        /// OnCommandPopertyChanged ignore changes during that time, so a run is not reset halfway.
        /// </summary>
        private bool IsRunning { get; set; }

        /// <summary>
        /// Setting true outside a run stops every command's path monitor. It also clears the total
        /// status and each command's status on the UI thread. Setting false only stores the value.
        /// Generation writes _dirtyFlag directly to skip this reset.
        /// </summary>
        public bool DirtyFlag
        {
            get { return _dirtyFlag; }
            set
            {
                if (IsRunning) return;
                if (value)
                {
                    DisposeMonitorSpecificPath();
                    _view.Dispatcher.Invoke(() => { TotalStatus = CommandStatus.None; ResetCommandState(); });
                }
                if (_dirtyFlag!= value) Set(ref _dirtyFlag, value);
            }
        }
        public double EstimatedStorage
        {
            get
            {
                // An empty command list always reports 0 MB, whatever the last calculation stored.
                if (!StartupCmdList.Any()) return 0;
                return _estimatedStorage;
            }
            set { _estimatedStorage = value; RaisePropertyChanged(nameof(EstimatedStorage)); }
        }

        public bool Expand
        {
            get { return _expand; }
            set { Set(ref _expand, value); }
        }

        public int SelectedDiskIndex
        {
            get { return _selectedDiskIndex; }
            set
            {
                if (_selectedDiskIndex != value) Set(ref _selectedDiskIndex, value);
            }
        }

        public int SelectedIndex
        {
            get { return _selectedindex; }
            set { Set(ref _selectedindex, value); }
        }
        public CommandStatus TotalStatus
        {
            get { return _totalStatus; }
            set { Set(ref _totalStatus, value); }
        }
        public bool DisplayQuestionMark
        {
            get {
                // Shown only when the list is non-empty, has changed since the last generation,
                // and holds a command whose output size cannot be estimated in advance.
                return !IsCertain() && DirtyFlag && StartupCmdList.Any();
            }
        }
        #endregion properties

        /// <summary>
        /// Attached to every command's AnyPropertyChanged and to the additional-files option event.
        /// Any edit outside a run marks the list dirty and refreshes the question mark.
        /// </summary>
        public void OnCommandPopertyChanged(object sender, EventArgs e)
        {
            if (IsRunning)
                return;

            DirtyFlag = true;
            ResetCommandState();
            RaisePropertyChanged(nameof(DisplayQuestionMark));
        }

        #region commands
        /// <summary>
        /// Each getter builds a new RelayCommand. A parameter of 1 opens the add dialog in insert
        /// mode; any other value uses add mode.
        /// </summary>
        public RelayCommand<int> CommandBtnClickCommand
        {
            get
            {
                return new RelayCommand<int>(OnCommandBtnClick);
            }
        }
        public RelayCommand TemplateBtnClickCommand
        {
            get
            {
                return new RelayCommand(OnTemplateBtnClick);
            }
        }

        public RelayCommand SaveBtnCommand
        {
            get
            {
                // CanExecute: saving is offered only when there is at least one command.
                return new RelayCommand(OnSaveBtnClick,() => StartupCmdList.Any());
            }
        }

        public RelayCommand OpenBtnCommand
        {
            get
            {
                return new RelayCommand(OnOpenBtnClick);
            }
        }
        public RelayCommand AdditionalFilesBtnClickCommand
        {
            get { return new RelayCommand(OnAdditionalFilesButtonClick); }
        }

        public RelayCommand GenerateBtnClickCommand
        {
            get
            {
                // Needs at least one command and one removable drive, because the handler indexes
                // DiskList with SelectedDiskIndex.
                return new RelayCommand(OnAsyncGenerateBtnClick, () => StartupCmdList.Any() && DiskList.Any());
            }
        }

        public RelayCommand MoveDownCommand
        {
            get
            {
                // The move buttons require exactly one selected row in a grid that has more than
                // one row.
                return new RelayCommand(MoveDown, DisableMultiSelect);
            }
        }
        public RelayCommand MoveUpCommand
        {
            get
            {
                return new RelayCommand(MoveUp, DisableMultiSelect);
            }
        }
        public RelayCommand MoveToTopCommand
        {
            get
            {
                return new RelayCommand(MoveToTop, DisableMultiSelect);
            }
        }
        public RelayCommand MoveToBottomCommand
        {
            get
            {
                return new RelayCommand(MoveToBottom, DisableMultiSelect);
            }
        }
        public RelayCommand DeleteCommand
        {
            get
            {
                return new RelayCommand(Delete, () => {
                    // Disabled when the view model has no selected index or the grid has no
                    // selected rows.
                    if (SelectedIndex == -1 || _view.CommandView.SelectedItems.Count == 0) return false;
                    return true;
                    });
            }
        }
        public RelayCommand CloseCommand
        {
            // Closes the window first, then stops the watchers and the per-command monitors.
            get { return new RelayCommand(() => { _view.Close(); ClearUp(); }); }
        }

        public void ClearUp()
        {
            Dispose();
            DisposeMonitorSpecificPath();
        }

        public RelayCommand PreGenerateCommand
        {
            // Fire-and-forget wrapper. Because of ConfigureAwait(false), the code after the awaits
            // inside PreGenerateAsync marshals its UI updates through the view's dispatcher.
            get { return new RelayCommand(async () => await PreGenerateAsync().ConfigureAwait(false)); }
        }

        #endregion commands

        #region methods
        #region grid panel
        private bool DisableMultiSelect()
        {
            return _view.CommandView.SelectedItems.Count == 1 && _view.CommandView.Items.Count != 1;
        }
        /// <summary>
        /// Swaps the selected command with the next one and moves the selection with it. For
        /// example, index 2 in a 5-item list swaps with 3 and the selection becomes 3. The last
        /// row, or no selection (-1), does nothing.
        /// </summary>
        private void MoveDown()
        {
            int tempindex = SelectedIndex;
            if(SelectedIndex == _view.CommandView.Items.Count-1 || SelectedIndex == -1)
                return;
            var temp = StartupCmdList[SelectedIndex];
            StartupCmdList[SelectedIndex] = StartupCmdList[SelectedIndex + 1];
            StartupCmdList[tempindex + 1] = temp;
            SelectedIndex = tempindex + 1;
            DirtyFlag = true;
            CalculateStorage();
            RaisePropertyChanged(nameof(DisplayQuestionMark));
        }

        /// <summary>
        /// Mirror of MoveDown: index 3 swaps with 2 and the selection becomes 2. The first row, or
        /// no selection, does nothing.
        /// </summary>
        private void MoveUp()
        {
            int tempindex = SelectedIndex;
            if (SelectedIndex == 0 || SelectedIndex == -1)
                return;
            var temp = StartupCmdList[SelectedIndex];
            StartupCmdList[SelectedIndex] = StartupCmdList[SelectedIndex - 1];
            StartupCmdList[tempindex - 1] = temp;
            SelectedIndex = tempindex - 1;
            DirtyFlag = true;
            CalculateStorage();
            RaisePropertyChanged(nameof(DisplayQuestionMark));
        }

        /// <summary>
        /// Removes the selected command and reinserts it at index 0. The selection follows it, and
        /// the grid is refreshed before the list is marked dirty.
        /// </summary>
        private void MoveToTop()
        {
            if (SelectedIndex == -1)
                return;
            var temp = StartupCmdList[SelectedIndex];
            StartupCmdList.RemoveAt(SelectedIndex);
            StartupCmdList.Insert(0, temp);
            SelectedIndex = 0;
            _view.CommandView.Items.Refresh();
            DirtyFlag = true;
            CalculateStorage();
            RaisePropertyChanged(nameof(DisplayQuestionMark));
        }
        /// <summary>
        /// The grid is refreshed before Items.Count is read, so the selection lands on the moved
        /// item. With 4 items, the selection ends at 3.
        /// </summary>
        private void MoveToBottom()
        {
            if (SelectedIndex == -1)
                return;
            var temp = StartupCmdList[SelectedIndex];
            StartupCmdList.RemoveAt(SelectedIndex);
            StartupCmdList.Add(temp);
            _view.CommandView.Items.Refresh();
            SelectedIndex = _view.CommandView.Items.Count - 1;
            DirtyFlag = true;
            CalculateStorage();
            RaisePropertyChanged(nameof(DisplayQuestionMark));
        }
        /// <summary>
        /// Monitors are stopped while the doomed commands are still in the list. Each pass removes
        /// the row at SelectedIndex and refreshes the grid. The loop runs until the grid reports no
        /// selected rows.
        /// </summary>
        private void Delete()
        {
            DisposeMonitorSpecificPath();
            while (_view.CommandView.SelectedItems.Count > 0)
            {
                StartupCmdList.RemoveAt(SelectedIndex);
                _view.CommandView.Items.Refresh();
            }
            DirtyFlag = true;
            CalculateStorage();
            RaisePropertyChanged(nameof(DisplayQuestionMark));
        }
        #endregion grid panel

        #region button behavior
        /// <summary>
        /// Shows the add dialog modally. On OK with a non-empty selection, each chosen command gets
        /// the view's dispatcher and the change handler. The commands are then appended in add mode
        /// or when nothing is selected; in insert mode they go in before the selected row.
        /// </summary>
        private void OnCommandBtnClick(int i)
        {
            var win = new AddCommandDialog();
            var vm = new AddCommandVM(win, _isMenu);
            win.DataContext = vm;
            // Parameter 1 switches both the view model and the toggle buttons to insert mode
            // before the dialog opens.
            if (i == 1)
            {
                vm.IsAddCommand = false;
                win.AddCommandButton.IsChecked = false;
                win.InsertCommandButton.IsChecked = true;
            }
            win.Title = Resources.COMMAND_TITLE;
            win.Owner = _view;

            win.ShowDialog();
            if (win.DialogResult.HasValue && win.DialogResult.Value && vm.SelectedCommandsList.Any())
            {
                vm.SelectedCommandsList.ToList().ForEach(c => { c.Dispatcher = View.Dispatcher; });
                foreach (var cmd in vm.SelectedCommandsList)
                {
                    cmd.AnyPropertyChanged += OnCommandPopertyChanged;
                }
                if (vm.IsAddCommand)
                {
                    StartupCmdList.InsertRange(StartupCmdList.Count(), vm.SelectedCommandsList);
                }
                else if (SelectedIndex == -1)
                {
                    StartupCmdList.InsertRange(StartupCmdList.Count(), vm.SelectedCommandsList);
                }
                else
                {
                    // Inserting at SelectedIndex shifts the selected command and those after it
                    // down by the number of inserted commands.
                    StartupCmdList.InsertRange(SelectedIndex, vm.SelectedCommandsList);
                }
                DirtyFlag = true;
            }
            // Runs even when the dialog was cancelled, so the estimate and question mark are
            // always refreshed.
            CalculateStorage();
            RaisePropertyChanged(nameof(DisplayQuestionMark));
        }

        /// <summary>
        /// On OK the whole list is replaced by the selected template's commands. The template's
        /// Description and DisplayName are resource keys, looked up in this assembly's resources.
        /// Each command is wrapped by the factory and hooked to the change handler.
        /// </summary>
        private void OnTemplateBtnClick()
        {
            var win = new TemplateView();
            var vm = new TemplateViewModel(win);
            win.DataContext = vm;
            win.Title = Resources.TEMPLATE_BUTTON;
            win.Owner = _view;
            win.ShowDialog();

            if (win.DialogResult.HasValue && win.DialogResult.Value)
            {
                // DirtyFlag is set before Clear so the outgoing commands' monitors are stopped
                // while those commands are still in the list.
                DirtyFlag = true;
                StartupCmdList.Clear();
                CommandViewModelFactory factory = new CommandViewModelFactory();
                var rm = new ResourceManager("PelreLin.FenlaRex.StartupCommand.Resource.Resources", typeof(Resources).Assembly);
                foreach (Command item in (win.templatelist.SelectedItem as TemplateItem).CmdGroup)
                {
                    IStartupCmd cmd = new StartupCommandBase()
                    {
                        Name = item.CommandName,
                        Description = rm.GetString(item.Description),
                        DisplayName = rm.GetString(item.DisplayName),
                        SpecificDir = item.SpecificDir,
                        SectionName = item.sectionName,
                        IsKeepEnabled = item.SupportKeep,
                        ExeTimes = item.Exetimes,
                        SourceType = item.SourceType,
                        Return = item.Return,
                        Protect = item.Protect,
                        Keep = item.Keep
                    };
                    var commandVM = factory.Create(cmd);
                    commandVM.AnyPropertyChanged += OnCommandPopertyChanged;
                    commandVM.Dispatcher = win.Dispatcher;
                    StartupCmdList.Add(commandVM);
                }
            }
        }

        /// <summary>
        /// Cancelling returns before the try block, so the message panel is left untouched.
        /// Otherwise, success or any exception adds a message, and finally expands the panel
        /// whenever messages exist.
        /// </summary>
        private void OnSaveBtnClick()
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog()
            {
                Filter = Resources.SAVE_FILE_DIALOG_FILTER,
                FileName = CONFIG_FILE_NAME
            };
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel) { return; }

            try
            {
                var config = new Archive.ConfigurationFile();
                var filepath = dialog.FileName;
                config.Save(StartupCmdList, filepath);
                MessageService.AddMessage(new CmdMessage(Service.Severity.Information, Resources.MSG_SAVE_CONFIG_FILE_SUCCESSFULLY, string.Empty, string.Empty));
            }
            catch
            {
                MessageService.AddMessage(new CmdMessage(Service.Severity.Error, Resources.MSG_SAVE_CONFIG_FILE_FAILED, string.Empty, string.Empty));
            }
            finally
            {
                Expand = (_view.MessageWindow.DataContext as MessageViewModel).MessageService.GetMessages().Any();
            }
        }

        /// <summary>
        /// The list is replaced only when the file yields commands and the import check is
        /// accepted. An empty result reports an invalid file. hasInvalidValue adds a warning that
        /// defaults were used for some values.
        /// </summary>
        private void OnOpenBtnClick()
        {
            var dialog = new OpenFileDialog() { Filter = "xml file (*.xml) | *.xml" };
            try
            {
                bool? dialogResult = dialog.ShowDialog();
                if (!dialogResult.HasValue || !dialogResult.Value) { return; }

                var config = new Archive.ConfigurationFile();
                bool hasInvalidValue;
                var cmdList = config.Open(dialog.FileName, out hasInvalidValue);
                cmdList.ForEach(c => c.Dispatcher = View.Dispatcher);

                // A cancelled prompt returns here, and finally still updates the panel and the
                // question mark.
                if (!CheckImportCommandList(cmdList)) return;

                if (cmdList.Any())
                {
                    cmdList.ForEach(c => c.AnyPropertyChanged += OnCommandPopertyChanged);
                    MessageService.Clear();
                    // As with templates, DirtyFlag is set before Clear so the old commands'
                    // monitors are disposed.
                    DirtyFlag = true;
                    StartupCmdList.Clear();
                    StartupCmdList.InsertRange(0, cmdList);
                    MessageService.AddMessage(new CmdMessage(Service.Severity.Information, Resources.MSG_OPEN_CONFIG_FILE_SUCCESSFULLY, string.Empty, string.Empty));
                }
                else
                {
                    MessageService.AddMessage(new CmdMessage(Service.Severity.Error, Resources.MSG_CONFIG_FILE_INVALID, string.Empty, string.Empty));
                }
                if (hasInvalidValue)
                {
                    MessageService.AddMessage(new CmdMessage(Service.Severity.Warning, Resources.MSG_EXIST_INVALID_VALUE_USE_DEFAULT_VALUE, string.Empty, string.Empty));
                }
            }
            catch
            {
                MessageService.AddMessage(new CmdMessage(Service.Severity.Error, Resources.MSG_OPEN_CONFIG_FILE_FAILED, string.Empty, string.Empty));
            }
            finally
            {
                Expand = (_view.MessageWindow.DataContext as MessageViewModel).MessageService.GetMessages().Any();
                RaisePropertyChanged(nameof(DisplayQuestionMark));
            }
        }

        #region import command list
        /// <summary>
        /// Applies only when not opened as a menu. The restore-current commands are removed from
        /// cmdList, and the user is asked whether to continue with the rest. The question text
        /// reflects whether the controller command, the project command, or both were found.
        /// Returns true when nothing matched or the user answers OK.
        /// </summary>
        private bool CheckImportCommandList(ICollection<CommandViewModelBase> cmdList)
        {
            IEnumerable<CommandViewModelBase> unmatchedCommandList = cmdList.Where(c => c.Name.Equals(RESTORE_CURRENT_CONTROLLER_COMMAND_NMAE, StringComparison.InvariantCulture) || c.Name.Equals(RESTORE_CURRENT_PROJECT_COMMAND_NMAE, StringComparison.InvariantCulture));
            bool hasUnmatchedCommand = !_isMenu && unmatchedCommandList.Any();

            if (hasUnmatchedCommand)
            {
                string question;
                if (cmdList.Any(c => c.Name.Equals(RESTORE_CURRENT_CONTROLLER_COMMAND_NMAE, StringComparison.InvariantCulture))
                        && cmdList.Any(c => c.Name.Equals(RESTORE_CURRENT_PROJECT_COMMAND_NMAE, StringComparison.InvariantCulture)))
                {
                    question = Resources.MSG_FROM_CURRENT_COMMAND_INVALID;
                }
                else if (cmdList.Any(c => c.Name.Equals(RESTORE_CURRENT_CONTROLLER_COMMAND_NMAE, StringComparison.InvariantCulture)))
                {
                    question = Resources.MSG_FROM_CURRENT_CONTROLLER_COMMAND_INVALID;
                }
                else
                {
                    question = Resources.MSG_FROM_CURRENT_PROJECT_COMMAND_INVALID;
                }
                // ToList materializes the lazy query first, because removing from cmdList while
                // the query still enumerates it would throw.
                unmatchedCommandList.ToList().ForEach(c => cmdList.Remove(c));
                return (APEnvironment.MessageService.Prompt(question, PromptChoice.OKCancel, PromptResult.OK) == PromptResult.OK);
            }

            return true;
        }

        #endregion import command list
        /// <summary>
        /// async void click handler. IsRunning stops edits from resetting state, and the view is
        /// disabled for the run. Code after each ConfigureAwait(false) may run on a pool thread,
        /// which is why UI work goes through _view.Dispatcher.
        /// </summary>
        private async void OnAsyncGenerateBtnClick()
        {
            string generatePath;
            IsRunning = true;
            var targetDisk = DiskList[SelectedDiskIndex];
            // False means an error box has already been shown. True can still carry a null path
            // when formatting was declined or did not succeed.
            if (!getGeneratePath(targetDisk, UpdateDisk, out generatePath))
            {
                IsRunning = false;
                return;
            }
            // Only a dirty list has stale statuses and messages that must be cleared before
            // regenerating.
            if (DirtyFlag)
            {
                ResetCommandState();
                MessageService.Clear();
            }
            var generator = new SDCardFileGenerator(MessageService);
            TotalStatus = CommandStatus.Running;
            bool bRetVal = false;
            SetNoneditable();
            try
            {
                // Returning here still runs finally, which sets the total status to Failed and
                // re-enables the view.
                if (string.IsNullOrEmpty(generatePath))
                {
                    IsRunning = false;
                    return;
                }

                if (DirtyFlag)
                {
                    bRetVal = await Task.Run(() => generator.Generate(generatePath, StartupCmdList)).ConfigureAwait(false);
                    _view.Dispatcher.Invoke(() =>
                    {
                        Expand = (_view.MessageWindow.DataContext as MessageViewModel).MessageService.GetMessages().Any();
                    });
                    // The field is cleared, not the property, before CalculateStorage. That makes
                    // it measure the freshly generated temp output instead of returning false for
                    // a dirty, uncertain list. Copying proceeds only if the output fits and the
                    // user allows replacing existing folders.
                    _dirtyFlag = false;
                    if (bRetVal && !CalculateStorage() && UpdatePortableDeviceFile(generatePath))
                    {
                        bRetVal = await Task.Run(() => generator.Copy(generatePath)).ConfigureAwait(false);
                    }
                    else
                    {
                        bRetVal = false;
                    }
                }
                else
                {
                    // An unchanged list reuses the files from the previous generation: check
                    // space, clear existing folders on the drive, then copy.
                    if (!CalculateStorage())
                    {
                        if (UpdatePortableDeviceFile(generatePath))
                        {
                            bRetVal = await Task.Run(() => generator.Copy(generatePath)).ConfigureAwait(false);
                            _view.Dispatcher.Invoke(() =>
                            {
                                Expand = (_view.MessageWindow.DataContext as MessageViewModel).MessageService.GetMessages().Any();
                            });
                        }
                        else
                        {
                            bRetVal = false;
                        }
                    }
                    else
                    {
                        bRetVal = false;
                    }
                }
            }
            catch (Exception e)
            {
                if (e is UnauthorizedAccessException)
                {
                    MessageService.AddMessage(new CmdMessage(Service.Severity.Error, Resources.EXCEPTION_DIRECTORY_UNAUTHORIZED, string.Empty, string.Empty));
                }
                else if (e is PathTooLongException)
                {
                    MessageService.AddMessage(new CmdMessage(Service.Severity.Error, Resources.EXCEPTION_PATH_TOO_LONG, string.Empty, string.Empty, string.Empty));
                }
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
            }
            finally
            {
                // Runs on every exit from the try block, including the early return for a null
                // path.
                TotalStatus = (bRetVal ? CommandStatus.Success : CommandStatus.Failed);
                SetEditable();
            }

            // no generated file or there are changes after last generation
            _dirtyFlag = !bRetVal;
            // Success leaves the list clean and starts per-command monitoring. Failure keeps it
            // dirty, so the next click regenerates.
            if (!_dirtyFlag)
            {
                StartMonitorSpecificPath();
            }

            // Always measures the generated temp folder, whatever IsCertain reports.
            CalculateStorageAfterGenerate();
            RaisePropertyChanged(nameof(DisplayQuestionMark));
            SetEditable();
            IsRunning = false;
        }

        #region generate
        /// <summary>
        /// Turns drive exceptions from CheckDisk into error boxes and a false result. In that case
        /// generatepath stays empty.
        /// </summary>
        private bool getGeneratePath(DiskViewModel targetDisk, Action UpdateDisk, out string generatepath)
        {
            generatepath = string.Empty;
            try
            {
                generatepath = CheckDisk(targetDisk, UpdateDisk);
                return true;
            }
            catch (DriveNotFoundException)
            {
                APEnvironment.MessageService.Error(Resources.DEVICE_NOT_FOUND_MSGBOX);
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                APEnvironment.MessageService.Error(Resources.UNAUTHORIZED_ACCESS_MSGBOX);
                return false;
            }
            catch (IOException)
            {
                APEnvironment.MessageService.Error(Resources.IO_EXCEPTION_MSGBOX);
                return false;
            }
        }
        /// <summary>
        /// A FAT32 drive returns its name directly. Otherwise the user may reformat. The disk list
        /// is refreshed after the format dialog closes in every branch. Only a successful format
        /// returns the new path; declining or a failed or cancelled format returns null.
        /// </summary>
        private string CheckDisk(DiskViewModel disk, Action updatedisk)
        {
            if (disk.FileSystem.Equals(supportedFormat, StringComparison.CurrentCulture))
            {
                return disk.DiskName;
            }
            var msgBoxResult = MessageBox.Show(Resources.FIRST_MSGBOX_TEXT, Resources.FIRST_MSGBOX_CAPTION, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (msgBoxResult == MessageBoxResult.Yes)
            {
                var win = new FormatDialog();
                var vm = new FormatViewModel(disk.DiskName);
                win.DataContext = vm;
                vm.FormatFinished += win.OnFormatFinished;
                win.ShowDialog();
                if (win.DialogResult == true)
                {
                    updatedisk();
                    return vm.DiskPath;
                }
                else if (win.DialogResult == false && !win.IsCancel)
                {
                    MessageBox.Show(Resources.FAILED_MSGBOX_TEXT, Resources.FAILED_MSGBOX_CAPTION, MessageBoxButton.OK, MessageBoxImage.Error);
                    updatedisk();
                    return null;
                }
                else
                {
                    updatedisk();
                    return null;
                }
            }
            return null;
        }
        #endregion generate

        #region additional files
        /// <summary>
        /// Option changes in this dialog go through the same handler as command edits, so they mark
        /// the list dirty.
        /// </summary>
        private void OnAdditionalFilesButtonClick()
        {
            var win = new AdditionalFilesDialog();
            var vm = new AdditionalFilesViewModel(win);
            vm.AdditionalFilesOptionChanged += OnCommandPopertyChanged;
            win.DataContext = vm;
            win.Owner = _view;
            win.ShowDialog();
        }
        #endregion additional files

        private void ResetCommandState()
        {
            foreach (var item in StartupCmdList)
            {
                item.Status = CommandStatus.None;
            }
        }

        /// <summary>
        /// Runs through the dispatcher because callers may be on a pool thread after an await.
        /// </summary>
        private void SetNoneditable()
        {
            _view.Dispatcher.Invoke(() =>
                    {
                        _view.IsEnabled = false;
                    });
        }

        private void SetEditable()
        {
            _view.Dispatcher.Invoke(() =>
                    {
                        _view.IsEnabled = true;
                    });
        }

        /// <summary>
        /// For each of four command kinds, picks the last matching command by localized display
        /// name whose folder already exists under generatePath. For the application and source
        /// kinds, only the current-controller or current-project variant counts. If none is found
        /// there is nothing to delete, and the result is true.
        /// </summary>
        private bool UpdatePortableDeviceFile(string generatePath)
        {
            List<CommandViewModelBase> toDeletePNFileList = new List<CommandViewModelBase>();
            var restoreECat = StartupCmdList.LastOrDefault(c => c.DisplayName.Equals(Resources.RESTORE_ECAT_SLAVE_DEVICE_PARAMETER_DISPLAYNAME, StringComparison.InvariantCulture));
            if (restoreECat != null && Directory.Exists(Path.Combine(generatePath, restoreECat.SpecificDir)))
            {
                toDeletePNFileList.Add(restoreECat);
            }
            var fwUpdate = StartupCmdList.LastOrDefault(c => c.DisplayName.Equals(Resources.FIRMWARE_UPDATE_DISPLAYNAME, StringComparison.InvariantCulture));
            if (fwUpdate != null && Directory.Exists(Path.Combine(generatePath, fwUpdate.SpecificDir)))
            {
                toDeletePNFileList.Add(fwUpdate);
            }
            // If the last match is the SD card variant, nothing is queued for this kind even
            // though a current-controller command appears earlier.
            var restoreApp = StartupCmdList.LastOrDefault(c => (c.DisplayName == Resources.RESTORE_SD_CARD_APPLICATION_DISPLAYNAME)
                                                            || (c.DisplayName == Resources.RESTORE_CURRENT_CONTROLLER_APPLICATION_DISPLAYNAME));
            if (restoreApp != null && restoreApp.DisplayName == Resources.RESTORE_CURRENT_CONTROLLER_APPLICATION_DISPLAYNAME
                && Directory.Exists(Path.Combine(generatePath, restoreApp.SpecificDir)))
            {
                toDeletePNFileList.Add(restoreApp);
            }
            var restoreSrc = StartupCmdList.LastOrDefault(c => (c.DisplayName == Resources.RESTORE_SD_CARD_SOURCE_DISPLAYNAME)
                                                            || (c.DisplayName == Resources.RESTORE_CURRENT_PROJECT_SOURCE_DISPLAYNAME));
            if (restoreSrc != null && restoreSrc.DisplayName == Resources.RESTORE_CURRENT_PROJECT_SOURCE_DISPLAYNAME
                && Directory.Exists(Path.Combine(generatePath, restoreSrc.SpecificDir)))
            {
                toDeletePNFileList.Add(restoreSrc);
            }

            if (toDeletePNFileList.Any())
            {
                return DeletePortableDeviceFile(toDeletePNFileList, generatePath);
            }

            return true;
        }

        /// <summary>
        /// Builds the folder list for the prompt. For example, SpecificDir values ending in Param.x
        /// and Fw give "Param,Fw," and then "Param,Fw" once the trailing comma is cut. Returns true
        /// only when the user confirms and every deletion finishes.
        /// </summary>
        private bool DeletePortableDeviceFile(List<CommandViewModelBase> cmdList, string generatePath)
        {
            string folderName = string.Empty;
            cmdList.ForEach(c =>
            {
                folderName += Path.GetFileNameWithoutExtension(c.SpecificDir) + ",";
            });
            // The caller only calls with a non-empty list, so there is always a trailing comma to
            // cut.
            folderName = folderName.Substring(0, folderName.Length - 1);
            try
            {
                // The prompt is shown on the UI thread, since the generate handler may reach here
                // after ConfigureAwait(false).
                if (_view.Dispatcher.Invoke(() => APEnvironment.MessageService.Prompt(string.Format(Resources.DELETE_SPECIFIC_FOLDER, folderName), PromptChoice.OKCancel, PromptResult.OK) == PromptResult.OK))
                {
                    cmdList.ForEach(c =>
                    {
                        string dirpath = generatePath + c.SpecificDir;
                        if (Directory.Exists(dirpath))
                        {
                            // Deletes recursively, removing everything under the folder.
                            Directory.Delete(dirpath, true);
                        }
                    });
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                // On failure the error is reported and logged, and the false result stops the copy
                // step.
                if (e is UnauthorizedAccessException)
                {
                    MessageService.AddMessage(new CmdMessage(Service.Severity.Error, Resources.EXCEPTION_DIRECTORY_UNAUTHORIZED, string.Empty, string.Empty));
                }
                else if (e is PathTooLongException)
                {
                    MessageService.AddMessage(new CmdMessage(Service.Severity.Error, Resources.EXCEPTION_PATH_TOO_LONG, string.Empty, string.Empty, string.Empty));
                }
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
            }
            return false;
        }
        /// <summary>
        /// True when none of the three commands whose output size depends on the controller, the
        /// project or the firmware is in the list, so the size can be estimated without generating.
        /// </summary>
        private bool IsCertain() {
            return !StartupCmdList.Any(cmdvm => cmdvm.Name == StartupCmdViewModel.RESTORE_CURRENT_CONTROLLER_COMMAND_NMAE || cmdvm.Name == StartupCmdViewModel.RESTORE_CURRENT_PROJECT_COMMAND_NMAE || cmdvm.Name == "FirmwareUpdate");
        }
        #region monitor
        //Get directory length method
        public static long GetDirectoryLength(string dirPath)
        {
            // Sums file sizes in bytes across all subfolders by recursion. A missing folder counts
            // as 0.
            if (!Directory.Exists(dirPath))
                return 0;

            long len = 0;
            DirectoryInfo di = new DirectoryInfo(dirPath);
            foreach (FileInfo fi in di.GetFiles())
            {
                len += fi.Length;
            }
            DirectoryInfo[] dis = di.GetDirectories();
            if (dis.Length > 0)
            {
                for (int i = 0; i < dis.Length; i++)
                {
                    len += GetDirectoryLength(dis[i].FullName);
                }
            }
            return len;
        }
        /// <summary>
        /// Returns true when the estimate exceeds the selected drive's free space. A certain list
        /// uses a 1 MB base plus the ECAT .par files. An uncertain list that has been generated
        /// measures the temp output folder. An uncertain dirty list has no estimate and returns
        /// false.
        /// </summary>
        public bool CalculateStorage()
        {
            if (IsCertain())
            {
                EstimatedStorage = 1;
                CalculateECATParameter();
                CalculateLog();
                return _view.Dispatcher.Invoke(()=>CheckStorageOverflow());
            }
            if (!_dirtyFlag)
            {
                // Example: 5,242,880 bytes in the generated folder gives 1 + 5 = 6 MB.
                EstimatedStorage =(1 + GetDirectoryLength(FileGeneratorBase.GetTempRandomPath()+Constants.SD_ROOT_DIR_NAME) / STORAGE_UNIT / STORAGE_UNIT);
                return _view.Dispatcher.Invoke(() => CheckStorageOverflow());
            }
            return false;
        }
        public void CalculateStorageAfterGenerate()
        {
            // Same measurement as CalculateStorage's generated-output case, without the overflow
            // check.
            EstimatedStorage = (1 + GetDirectoryLength(FileGeneratorBase.GetTempRandomPath() + Constants.SD_ROOT_DIR_NAME) / STORAGE_UNIT / STORAGE_UNIT);
        }
        /// <summary>
        /// Index -1 means no drive is selected, which counts as no overflow. A shortage adds or
        /// replaces the disk-space message and opens the message panel.
        /// </summary>
        private bool CheckStorageOverflow()
        {
            if (SelectedDiskIndex == -1) return false;
            if (DiskList.Any() && DiskList[SelectedDiskIndex].FreeSpaceMB < EstimatedStorage)
            {
                MessageService.AddorReplaceMessage(new CmdMessage(Service.Severity.Error, Resources.MSG_DISK_SPACE_NOTENOUGH, string.Empty, string.Empty));
                Expand = (_view.MessageWindow.DataContext as MessageViewModel).MessageService.GetMessages().Any();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Follows the generate pattern but calls PreGenerate on the selected drive's name, without
        /// a format check. With no drives, it reports a message and stops before the view is
        /// disabled.
        /// </summary>
        private async Task PreGenerateAsync()
        {
            IsRunning = true;

            MessageService.Clear();
            TotalStatus = CommandStatus.None;
            ResetCommandState();

            var generator = new SDCardFileGenerator(MessageService);
            if (!DiskList.Any())
            {
                MessageService.AddMessage(new CmdMessage(Service.Severity.Error, Resources.NO_REMOVABLE_DISK_FOUND, string.Empty, string.Empty));
                Expand = (_view.MessageWindow.DataContext as MessageViewModel).MessageService.GetMessages().Any();
                IsRunning = false;
                return;
            }

            string pregeneratePath = DiskList[SelectedDiskIndex].DiskName;
            bool bRetVal = false;
            SetNoneditable();
            try
            {
                bRetVal = await Task.Run(() => generator.PreGenerate(pregeneratePath, StartupCmdList))
                        .ConfigureAwait(false);
                _view.Dispatcher.Invoke(() =>
                    {
                        Expand = (_view.MessageWindow.DataContext as MessageViewModel).MessageService.GetMessages().Any();
                    });
            }
            catch (Exception e)
            {
                if (e is UnauthorizedAccessException)
                {
                    MessageService.AddMessage(new CmdMessage(Service.Severity.Error, Resources.EXCEPTION_DIRECTORY_UNAUTHORIZED, string.Empty, string.Empty));
                }
                else if (e is PathTooLongException)
                {
                    MessageService.AddMessage(new CmdMessage(Service.Severity.Error, Resources.EXCEPTION_PATH_TOO_LONG, string.Empty, string.Empty, string.Empty));
                }
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
            }

            // no generated file or there are changes after last generation
            _dirtyFlag = !bRetVal;
            if (!_dirtyFlag)
            {
                StartMonitorSpecificPath();
            }
            // _dirtyFlag was just updated, so a successful run makes this measure the
            // pre-generated output.
            CalculateStorage();
            RaisePropertyChanged(nameof(DisplayQuestionMark));
            SetEditable();
            IsRunning = false;
        }
        /// <summary>
        /// Adds the size in megabytes of each .par file in the Source folder of the last
        /// RestoreECATSlaveDeviceParameter command. This happens only when that command's
        /// SourceType is 2. An empty Source adds nothing.
        /// </summary>
        private void CalculateECATParameter()
        {
            var restoreECatParamBtn = StartupCmdList.LastOrDefault(cmdvm => cmdvm.Name == "RestoreECATSlaveDeviceParameter");
            if (restoreECatParamBtn != null && restoreECatParamBtn.SourceType == 2)
            {
                if (string.IsNullOrEmpty(restoreECatParamBtn.Source)) { return; }
                var sourceDir = new DirectoryInfo(restoreECatParamBtn.Source);
                foreach (var file in sourceDir.GetFiles().Where(file => file.Name.EndsWith(".par", StringComparison.InvariantCulture)))
                {
                    EstimatedStorage += file.Length / STORAGE_UNIT / STORAGE_UNIT;
                }
            }
        }
        private void CalculateLog()
        {
        }

        /// <summary>
        /// Changing the drive outside a run invalidates generated output. The watcher is moved to
        /// the newly selected drive. A selection of -1 with an existing watcher leaves that watcher
        /// in place.
        /// </summary>
        private void OnDiskSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TotalStatus != CommandStatus.Running)
            {
                DirtyFlag = true;
            }
            if (SelectedDiskWatcher != null && SelectedDiskIndex!=-1)
            {
                SelectedDiskWatcher.Created -= OnDiskStorageChanged;
                SelectedDiskWatcher.Deleted -= OnDiskStorageChanged;
                SelectedDiskWatcher.Renamed -= OnDiskStorageChanged;
                SelectedDiskWatcher.Changed -= OnDiskStorageChanged;
                SelectedDiskWatcher.EnableRaisingEvents = false;
                ConfigWatcher();
            }
            else if (SelectedDiskWatcher == null)
            {
                ConfigWatcher();
            }
        }
        private void OnDiskStorageChanged(object sender, FileSystemEventArgs e)
        {
            // FileSystemWatcher raises events on a worker thread, so the disk refresh is
            // marshalled to the UI thread.
            _view.Dispatcher.Invoke(() =>
             {
                 UpdateDisk();
             });
        }
        /// <summary>
        /// Listens for Win32_VolumeChangeEvent events of types 1 to 4. Each event arrives on a WMI
        /// thread and runs UpdateDisk on the dispatcher.
        /// </summary>
        void MonitorDiskPlug()
        {
            _plugWatcher = new ManagementEventWatcher();
            var query = new WqlEventQuery("SELECT * FROM Win32_VolumeChangeEvent WHERE EventType = 2 or EventType = 3 or EventType = 1 or EventType = 4");
            _plugWatcher.EventArrived += (object e, EventArrivedEventArgs args) =>
              {
                  _view.Dispatcher.Invoke(UpdateDisk);
              };
            _plugWatcher.Query = query;
            _plugWatcher.Start();
        }
        /// <summary>
        /// Needs a valid SelectedDiskIndex. It watches create, delete, rename and change events
        /// under the drive root, subfolders included.
        /// </summary>
        private void ConfigWatcher()
        {
                SelectedDiskWatcher = new FileSystemWatcher(DiskList[SelectedDiskIndex].DiskName);
                SelectedDiskWatcher.Created += OnDiskStorageChanged;
                SelectedDiskWatcher.Deleted += OnDiskStorageChanged;
                SelectedDiskWatcher.Renamed += OnDiskStorageChanged;
                SelectedDiskWatcher.Changed += OnDiskStorageChanged;
                SelectedDiskWatcher.IncludeSubdirectories = true;
                SelectedDiskWatcher.EnableRaisingEvents = true;
        }
        /// <summary>
        /// A watcher starts only if a drive exists at startup. Later selection changes in the drive
        /// combo box re-target it.
        /// </summary>
        private void MonitorDiskStorage()
        {
            if (DiskList.Any())
            {
                SelectedDiskWatcher = new FileSystemWatcher(DiskList[SelectedDiskIndex].DiskName);
                ConfigWatcher();
            }
            _view.PortableDeviceCB.SelectionChanged += OnDiskSelectionChanged;
        }
        #endregion monitor

        /// <summary>
        /// Rebuilds DiskList from scratch with only removable drives that report IsReady.
        /// </summary>
        private void RefreshDisk()
        {
            IEnumerable<DriveInfo> drives;
            drives = DriveInfo.GetDrives().Where(di => di.DriveType == DriveType.Removable && di.IsReady);
            DiskList.Clear();
            foreach (var drive in drives)
            {
                DiskList.Add(new DiskViewModel(drive));
            }
            RaisePropertyChanged(nameof(DiskList));
        }
        /// <summary>
        /// Keeps the same drive selected across a refresh by matching DiskName. If that drive has
        /// gone, or nothing was selected, the selection falls back to 0.
        /// </summary>
        private void UpdateDisk()
        {
            if (DiskList.Any() && SelectedDiskIndex!=-1)
            {
                string oldDiskName = DiskList[SelectedDiskIndex].DiskName;
                RefreshDisk();
                int oldindex = DiskList.FindIndex(vm => vm.DiskName== oldDiskName);
                if (oldindex == -1)
                {
                    SelectedDiskIndex = 0;
                }
                else
                {
                    SelectedDiskIndex = oldindex;
                }
            }
            else
            {
                RefreshDisk();
                SelectedDiskIndex = 0;
            }
        }

        #region unable to generate cause of overtime
        /// <summary>
        /// Each command monitors its own paths and receives this view model. Monitoring starts only
        /// after a successful generation or pre-generation.
        /// </summary>
        private void StartMonitorSpecificPath()
        {
            foreach (var item in StartupCmdList)
            {
                item.StartMonitoring(this);
            }
        }
        private void DisposeMonitorSpecificPath()
        {
            foreach (var item in StartupCmdList)
            {
                item.DisposeMonitor();
            }
        }
        #endregion unable to generate cause of overtime

        /// <summary>
        /// The _disposed check makes repeated calls do nothing. When disposing, both watchers are
        /// disposed and their references cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                _plugWatcher?.Dispose();_plugWatcher = null;
                SelectedDiskWatcher?.Dispose();SelectedDiskWatcher = null;
            }
            _disposed = true;
        }
        #region IDisposable
        bool _disposed = default;
        /// <summary>
        /// Releases the watchers and tells the garbage collector that no finalizer needs to run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #endregion
        #endregion
    }
}
