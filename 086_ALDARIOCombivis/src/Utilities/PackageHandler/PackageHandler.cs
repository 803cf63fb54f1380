/*
 * Finds package files in a folder under the machine-wide application data directory, compares them
 * with the packages the package engine reports as installed, and then either installs the selected
 * ones directly or lets the user choose in a progress window. The work starts from the engine's
 * UIReady event, which OnAllSystemInstancesAvailable subscribes to and which then calls
 * InstallPackages once. Each discovery step runs on a worker task, and the calling thread stops
 * waiting for it after a timeout. Setting CurrentState opens or closes the window. During
 * installation, events from the installation context update the progress properties and fill a
 * per-package log, which is shown after each package.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagement;
using Aldario.Common.BaseTypeExtensions;
using Aldario.Common.NotifyPropertyChanged;
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig;
using ALDARIO.Combivis.Utilities.Properties;
using ALDARIO.WPFLibrary.Utils;
using System;
using System.Collections.Generic;
using static System.Environment;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Interop;
using System.IO;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Utilities.PackageHandler
{
    [TypeGuid("{387E8990-7E20-4FA6-AB67-8442F523165E}")]
    [SystemInterface("ALDARIO.Combivis.Utilities.IPackageHandler")]
    public class PackageHandler : NPCBase, IPackageHandler, ISystemInstanceRequiresInitialization
    {
        public PackageHandler()
        {
            // The window binds to these commands. The install command can execute only while at
            // least one available package has ShouldInstall set.
            InstallSelectedPackagesCommand = new SimpleCommand(o => startInstallation(o), o => canStartInstallation(o));
            CloseSelectionCommand = new SimpleCommand(o => closeSelection(o), o => canCloseSelection(o));
        }

        /// <summary>
        /// Filled by checkInstalledPackages and read by checkVersion, so it must be filled before
        /// checkAvailablePackages runs.
        /// </summary>
        private List<IPackageInstallationInfo> _installedPackages;
        /// <summary>
        /// Package files are searched recursively in the PACKAGE_DIRECTORY_NAME subfolder of this
        /// root.
        /// </summary>
        private static readonly string DEFAULT_ROOT_DIRECTORY = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "COMBIVIS 6");
        private static readonly string PACKAGE_DIRECTORY_NAME = "PackagesToInstall";
        private int _componentCount, _itemCount, _completedComponentCount, _completedItemCount;
        private string _currentComponentName, _currentItemName;
        private int _packageCount, _completedPackageCount;
        private string _currentPackageName;
        private PackageHandlerState _currentState;
        /// <summary>
        /// Cleared at the start of each package, appended to by the context log handlers and
        /// displayed by showInstallationLog.
        /// </summary>
        private readonly List<String> _installLog = new List<string>();
        /// <summary>
        /// Each of the three check steps in InstallPackages gets its own 20000 ms (20 s) budget, so
        /// the caller can block for about 60 s in the worst case.
        /// </summary>
        private static readonly int PACKAGES_CHECKING_TIMEOUT = 20000; //ms
        /// <summary>
        /// Null while no window exists; set by OpenOrRevealWindow and cleared again on the primary
        /// thread by CloseWindow.
        /// </summary>
        private PackageInstallationWindow _ui;
        private IProgressCallback _lengthyOperationCallback;
        private bool _currentPackageIsExtracting;
        public List<AvailablePackageInfo> AvailablePackages { get; private set; }
        public int PackageCount
        {
            get { return _packageCount; }
            set { SetProperty(ref _packageCount, value, () => PackageCount); }
        }
        public int CompletedPackageCount
        {
            get { return _completedPackageCount; }
            set { SetProperty(ref _completedPackageCount, value, () => CompletedPackageCount); }
        }
        public int ComponentCount
        {
            get { return _componentCount; }
            set { SetProperty(ref _componentCount, value, () => ComponentCount); }
        }
        public int CompletedComponentCount
        {
            get { return _completedComponentCount; }
            set { SetProperty(ref _completedComponentCount, value, () => CompletedComponentCount); }
        }

        public int ItemCount
        {
            get { return _itemCount; }
            set { SetProperty(ref _itemCount, value, () => ItemCount); }
        }

        public int CompletedItemCount
        {
            get { return _completedItemCount; }
            set { SetProperty(ref _completedItemCount, value, () => CompletedItemCount); }
        }
        public string CurrentPackageName
        {
            get { return _currentPackageName; }
            set { SetProperty(ref _currentPackageName, value, () => CurrentPackageName); }
        }
        public string CurrentComponentName
        {
            get { return _currentComponentName; }
            set { SetProperty(ref _currentComponentName, value, () => CurrentComponentName); }
        }
        public string CurrentItemName
        {
            get { return _currentItemName; }
            set { SetProperty(ref _currentItemName, value, () => CurrentItemName); }
        }
        public PackageHandlerState CurrentState
        {
            get { return _currentState; }
            set
            {
                SetProperty(ref _currentState, value, () => CurrentState);

                // The switch runs on every assignment, including one that does not change the
                // value. Repeated opens do nothing because OpenOrRevealWindow checks _ui, and
                // repeated closes do nothing because CloseWindow checks _ui.
                switch (_currentState)
                {
                    case PackageHandlerState.CheckingForPackages:
                    case PackageHandlerState.UserMustChoosePackages:
                    case PackageHandlerState.InstallingPackages:
                        OpenOrRevealWindow();
                        break;
                    case PackageHandlerState.Undefined:
                    case PackageHandlerState.Finished:
                    case PackageHandlerState.RebootRequired:
                        CloseWindow();
                        break;
                    default:
                        // Any state added to PackageHandlerState must be listed here, or assigning
                        // it throws.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public bool CurrentPackageIsExtracting
        {
            get { return _currentPackageIsExtracting; }
            set { SetProperty(ref _currentPackageIsExtracting, value, () => CurrentPackageIsExtracting); }
        }

        public ICommand InstallSelectedPackagesCommand { get; private set; }

        private bool canStartInstallation(object parameter)
        {
            return AvailablePackages.Count(p => p.ShouldInstall) > 0;
        }

        /// <summary>
        /// Being async void, Execute returns at the first await while the installation continues on
        /// a worker task.
        /// </summary>
        private async void startInstallation(object parameter)
        {
            await installNewPackagesAsync();
        }

        public ICommand CloseSelectionCommand { get; private set; }

        private bool canCloseSelection(object parameter)
        {
            // Closing is offered only while the user is choosing packages and the window exists.
            return CurrentState == PackageHandlerState.UserMustChoosePackages && _ui != null;
        }

        private void closeSelection(object parameter)
        {
            CurrentState = PackageHandlerState.Finished;
        }

        private bool getAvailablePackges()
        {
            // The list is replaced before the engine check, so callers see a fresh list even when
            // the method returns false.
            AvailablePackages = new List<AvailablePackageInfo>();

            if (APEnvironment.PackageEngine == null) { return false; }

            CurrentState = PackageHandlerState.CheckingForPackages;

            var packageSearchTask = Task.Run(() =>
            {
                var drInfo = new DirectoryInfo(Path.Combine(DEFAULT_ROOT_DIRECTORY, PACKAGE_DIRECTORY_NAME));

                // A missing folder leaves the list empty, and the method still counts as
                // successful.
                if (drInfo.Exists)
                {
                    var files = drInfo.GetFiles("*.package", SearchOption.AllDirectories);

                    foreach (var f in files)
                    {
                        var info = new AvailablePackageInfo(f);
                        AvailablePackages.Add(info);
                    }
                }
            });

            // Races the search against the delay and blocks the calling thread until one of them
            // completes. If the delay wins, the search task keeps running in the background.
            var timeoutLoop = Task.WhenAny(packageSearchTask, Task.Delay(PACKAGES_CHECKING_TIMEOUT));

            timeoutLoop.Wait();

            return timeoutLoop.Result == packageSearchTask;
        }

        private bool checkInstalledPackages()
        {
            // Reset first, so checkVersion matches nothing when the engine is absent or the query
            // has not finished.
            _installedPackages = new List<IPackageInstallationInfo>();

            if (APEnvironment.PackageEngine != null)
            {
                var installedPackageCheckTask = Task.Run(() =>
                {
                    // The worker replaces the whole list with the engine's result in a single
                    // assignment.
                    _installedPackages = APEnvironment.PackageEngine.GetInstalledPackages().ToList();
                });

                var timeoutLoop = Task.WhenAny(installedPackageCheckTask, Task.Delay(PACKAGES_CHECKING_TIMEOUT));

                timeoutLoop.Wait();

                return timeoutLoop.Result == installedPackageCheckTask;
            }

            return false;
        }

        private bool checkAvailablePackages()
        {
            var checkVersionTask = Task.Run(() =>
            {
                foreach (var p in AvailablePackages) checkVersion(p);
            });

            var timeoutLoop = Task.WhenAny(checkVersionTask, Task.Delay(PACKAGES_CHECKING_TIMEOUT));

            timeoutLoop.Wait();

            return timeoutLoop.Result == checkVersionTask;
        }

        private void checkVersion(AvailablePackageInfo infoToCheck)
        {
            // Packages are matched by Id. When there is no match, InstalledVersion becomes null,
            // which marks the package as not yet installed.
            var installedPackageInfo = _installedPackages.FirstOrDefault(p => p.Id == infoToCheck.Id);

            infoToCheck.InstalledVersion = installedPackageInfo?.Version;
        }

        private Task installNewPackagesAsync()
        {
            // Set on the calling thread before the worker starts, so the window is opened from
            // there.
            CurrentState = PackageHandlerState.InstallingPackages;

            return Task.Run(() =>
           {
               if (APEnvironment.PackageEngine == null) { return; }

               // Takes a snapshot of the selection; changes made in the UI after this point do not
               // affect this run.
               var packagesToInstall = AvailablePackages.Where(p => p.ShouldInstall).ToList();
               PackageCount = packagesToInstall.Count;

               // With nothing selected, the method returns before the counters are reset.
               if (PackageCount <= 0) { return; }
               CompletedPackageCount = 0;

               var atLeastOnePackageInstalled = false;

               foreach (var packageInfo in packagesToInstall)
               {
                   // The package's auto-install config supplies the hide flag, the component
                   // selection and the target profiles for the context.
                   var handler = new AutoInstallConfigHandler(packageInfo.AutoInstallConfig);
                   _installLog.Clear();
                   CurrentPackageName = packageInfo.Name;
                   // Progress shows 0 of 1 as a placeholder, and the extracting status is shown,
                   // until the context raises its first progress event.
                   ComponentCount = 1;
                   CompletedComponentCount = 0;

                   ItemCount = 1;
                   CompletedItemCount = 0;

                   CurrentPackageIsExtracting = true;
                   CurrentComponentName = Resources.ExtractingPackageStatus;
                   CurrentItemName = string.Empty;


                   var hideInUi = handler.HideInUi;

                   // Creates a per-machine context for each package. The cast yields null when the
                   // engine returns some other context type, and the next line then throws.
                   var packageInstallationContext =
                       APEnvironment.PackageEngine.CreateContext(packageInfo.Package,
                           InstallationMode.NovicePerMachine, hideInUi, packageInfo.File.FullName) as IPackageInstallationContext7;

                   if (packageInstallationContext == null) { throw new Exception(); }

                   // Handlers are attached before the install so that progress and log entries
                   // reach this object. They are detached after the log has been shown.
                   registerInstallationContextEvents(packageInstallationContext);

                   handler.SetSelectedComponents(packageInstallationContext);

                   handler.SetTargetProfiles(packageInstallationContext);

                   bool installationSuccessfull = false;

                   try
                   {
                       // The install call is passed to the primary thread. The UAC-aware path,
                       // which also receives the package file path, is used whenever the engine
                       // reports UAC support.
                       APEnvironment.Engine.InvokeInPrimaryThread(new Action(() =>
                       {
                           if (APEnvironment.PackageEngine.SupportsUAC())
                           {
                               installationSuccessfull = APEnvironment.PackageEngine.UACAwareInstall(packageInstallationContext, packageInfo.File.FullName);
                           }
                           else
                           {
                               installationSuccessfull = APEnvironment.PackageEngine.Install(packageInstallationContext);
                           }
                       }), null, false);
                   }
                   catch (InvalidOperationException e)
                   {
                       // Only InvalidOperationException is caught. The error message names the
                       // package and includes the full exception chain, and the package is then
                       // treated as failed.
                       APEnvironment.Engine.InvokeInPrimaryThread(new Action(() =>
                       {
                           APEnvironment.Engine.MessageService.Error(string.Format(Resources.CouldNotInstallPackageErrorMessage, packageInfo.Name) + NewLine + e.GetFullMessage(NewLine));
                       }), null, false);
                       installationSuccessfull = false;
                       Console.WriteLine(e);
                   }


                   // After a successful install, post-install actions run, and then the package
                   // file and its auto-install config file are deleted, so the next search no
                   // longer finds them.
                   if (installationSuccessfull)
                   {
                       APEnvironment.PackageEngine.ExecutePostInstallActions(packageInstallationContext);
                       deleteFile(packageInfo.File);
                       deleteFile(packageInfo.GetAutoInstallConfigFile(packageInfo.File));
                       atLeastOnePackageInstalled = true;
                   }

                   // The log is shown whether the install succeeded or failed.
                   showInstallationLog();

                   deRegisterInstallationContextEvents(packageInstallationContext);

                   // Failed packages also count as completed, so the package progress always
                   // reaches PackageCount.
                   CompletedPackageCount++;
               }

               // When nothing was installed, the handler finishes without asking for a restart.
               if (!atLeastOnePackageInstalled)
               {
                   CurrentState = PackageHandlerState.Finished;
                   return;
               }

               // RebootRequired closes the window before the restart prompt appears.
               CurrentState = PackageHandlerState.RebootRequired;

               // Yes is the initial value and the prompt's default answer; the prompt's reply
               // overwrites it.
               var restartNow = PromptResult.Yes;

               APEnvironment.Engine.InvokeInPrimaryThread(new Action(() =>
               {
                   restartNow = APEnvironment.Engine.MessageService.Prompt(Resources.RestartRequiredInformation,
                       PromptChoice.YesNo, PromptResult.Yes);
               }), null, false);


               if (restartNow == PromptResult.Yes)
               {
                   APEnvironment.ProgramController.RestartProgram();
               }
               else
               {
                   CurrentState = PackageHandlerState.Finished;
               }
           });
        }

        private static void deleteFile(FileSystemInfo fileInfo)
        {
            // Tolerates null. Security and I/O errors are swallowed, so a file that cannot be
            // deleted does not stop the package loop.
            if (fileInfo == null) { return; }

            try
            {
                fileInfo.Delete();
            }
            catch (System.Security.SecurityException) { }
            catch (IOException) { }
        }

        private void showInstallationLog()
        {
            // Nothing is shown when no log events were raised for this package.
            if (_installLog.Any())
            {
                var displayText = string.Join(NewLine, _installLog);

                APEnvironment.Engine.InvokeInPrimaryThread(new Action(() =>
                {
                    APEnvironment.Engine.MessageService.Information(string.Format(Resources.PackageInstallationLogMessage, NewLine, displayText));
                }), null, false);
            }
        }

        private void engine_UIReady()
        {
            // Unsubscribes first, so the check runs once even if UIReady fires again. Passing
            // false installs without asking unless some package cannot be installed.
            APEnvironment.Engine.UIReady -= engine_UIReady;
            InstallPackages(false);
        }

        private void registerInstallationContextEvents(IPackageInstallationContext7 context)
        {
            // This list must stay identical to the one in deRegisterInstallationContextEvents, or
            // handlers stay attached to old contexts.
            context.ComponentProgress += context_ComponentProgress;
            context.ItemProgress += context_ItemProgress;
            context.LogHandledItemException += context_LogHandledItemException;
            context.LogItem += context_LogItem;
            context.LogItemException += context_LogItemException;
            context.LogItemInfo += context_LogItemInfo;
        }

        private void deRegisterInstallationContextEvents(IPackageInstallationContext7 context)
        {
            context.ComponentProgress -= context_ComponentProgress;
            context.ItemProgress -= context_ItemProgress;
            context.LogHandledItemException -= context_LogHandledItemException;
            context.LogItem -= context_LogItem;
            context.LogItemException -= context_LogItemException;
            context.LogItemInfo -= context_LogItemInfo;
        }

        #region Install context events
        private void context_LogHandledItemException(object sender, LogHandledItemExceptionEventArgs e)
        {
            _installLog.Add(string.Format("Handled exception: {0}, message: {1}, item: {2}", e.Exception, e.Exception.GetFullMessage(NewLine), e.ItemName));
        }

        private void context_LogItemInfo(object sender, LogItemInfoEventArgs e)
        {
            _installLog.Add(string.Format("ItemInfo: {0}, {1}", e.Item, e.Pattern));
        }

        private void context_LogItemException(object sender, LogItemExceptionEventArgs e)
        {
            _installLog.Add(string.Format("Exception: {0}, message: {1}", e.Exception, e.Exception.GetFullMessage(NewLine)));
        }

        private void context_LogItem(object sender, LogItemEventArgs e)
        {
            _installLog.Add(string.Format("Item: {0}, {1}", e.Item, e.CurrentTargetProfile));
        }

        private void context_ItemProgress(object sender, ItemProgressEventArgs e)
        {
            // The first progress event ends the extracting phase shown in the window.
            CurrentPackageIsExtracting = false;
            ItemCount = e.TotalItems;
            CompletedItemCount = e.FinishedItems;
            CurrentItemName = e.CurrentItem;

            // Processes pending window messages on the current thread, so the window can repaint
            // between progress events.
            Application.DoEvents();
        }

        private void context_ComponentProgress(object sender, ComponentProgressEventArgs e)
        {
            CurrentPackageIsExtracting = false;
            ComponentCount = e.TotalComponents;
            CompletedComponentCount = e.FinishedComponents;
            CurrentComponentName = e.CurrentComponent;
            Application.DoEvents();
        }
        #endregion

        /// <summary>
        /// Any failed check ends in Finished. Example: showSelectionUi is false, every package has
        /// CanInstall set and two have ShouldInstall set, so installation starts directly. If one
        /// package had CanInstall unset, the user would be asked to choose instead.
        /// </summary>
        public void InstallPackages(bool showSelectionUi)
        {
            if (APEnvironment.PackageEngine == null)
            {
                CurrentState = PackageHandlerState.Finished;
                return;
            }

            if (!getAvailablePackges() || !AvailablePackages.Any())
            {
                CurrentState = PackageHandlerState.Finished;
                return;
            }

            // Both checks run before the combined test, and checkAvailablePackages depends on the
            // list that checkInstalledPackages has just filled.
            var runningPackageCheck = checkInstalledPackages();
            var availablePackageCheck = checkAvailablePackages();

            if (!(runningPackageCheck && availablePackageCheck))
            {
                CurrentState = PackageHandlerState.Finished;
                return;
            }

            if (showSelectionUi ||
                AvailablePackages.Any(p => !p.CanInstall))    //Show UI if at least one package has issues
            {
                CurrentState = PackageHandlerState.UserMustChoosePackages;
                return;
            }

            // In the automatic path, when no package is selected the handler finishes without
            // installing anything.
            if (InstallSelectedPackagesCommand.CanExecute(null))
            {
                InstallSelectedPackagesCommand.Execute(null);
            }
            else
            {
                CurrentState = PackageHandlerState.Finished;
            }
        }

        public void OnAllSystemInstancesAvailable()
        {
            // Only subscribes here; the actual work waits until the UI is ready.
            APEnvironment.Engine.UIReady += engine_UIReady;
        }

        private async void ShowNotification()
        {
            // Captures the window, then polls once a second until no other lengthy operation is
            // active. If the window was closed or replaced meanwhile, it returns without showing
            // anything.
            var ui = _ui;
            while (APEnvironment.Engine.LengthyOperationIsActive)
            {
                await Task.Delay(1000);
            }

            if (ui == null || _ui != ui) { return; }

            // Starts a non-abortable lengthy operation with a 100-step task titled like the
            // window, then shows the window.
            _lengthyOperationCallback = APEnvironment.Engine.StartLengthyOperation();
            _lengthyOperationCallback.NextTask(Resources.PackageInstallationWindowTitle, 100, string.Empty);
            _lengthyOperationCallback.Abortable = false;

            _ui.Show();


        }
        private void OpenOrRevealWindow()
        {
                // Creates the window only once and sets the main frame as its native owner.
                // Showing is deferred to the primary thread through ShowNotification.
                if (_ui == null)
                {
                    _ui = new PackageInstallationWindow() { DataContext = this };
                    var helper = new WindowInteropHelper(_ui) { Owner = APEnvironment.FrameForm.Handle };

                    APEnvironment.Engine.InvokeInPrimaryThread(new Action(ShowNotification), null, false);
                }
            
        }
        /// <summary>
        /// Does nothing when no window was opened. The callback may still be unset if
        /// ShowNotification has not yet started the lengthy operation.
        /// </summary>
        private void CloseWindow()
        {
            if (_ui != null)
            {
                // Cleanup runs on the primary thread. ForceClose gets past the window's close
                // guard, and clearing _ui lets a later open create a new window.
                APEnvironment.Engine.InvokeInPrimaryThread(new Action(() =>
                {
                    _ui.ForceClose();
                    _lengthyOperationCallback?.Finish();
                    _lengthyOperationCallback = null;
                    _ui = null;
                }), null, false);

            }
        }
    }
}
