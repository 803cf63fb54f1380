/*
 * Drives a WPF window that loads a firmware package file, checks its signature and file contents,
 * and writes it either to an online device or to an EtherCAT slave or module picked from the
 * project. A path can come from the list, the browse dialog or the download window, and each goes
 * through BrowsePackageFile and CreatePackage. Those two replace the single owned _package and
 * reset the check and progress state. The update button runs a fixed chain of checks before Update
 * builds an update service and hands it to a StateContext, whose transitions come back through
 * OnStateChanged to ask the user and set the shown result. Cancel and close stop a run through the
 * Aborting flag on the shared progress callback. Many setters raise a change for UpdateCommand so
 * the button's enabled state is read again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.Validator;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FwPkg.Update.Communication;
using PelreLin.FwPkg.Update.Contract;
using IDiaDeviceIdentification = PelreLin.FenlaRex.Devices.Interface.IDiaDeviceIdentification;
using PelreLin.FwPkg.Update.Exception;
using PelreLin.FwPkg.Update.State;
using PelreLin.FwPkg.Update.ViewModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using log4net;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FwPkg.Update
{
    internal class FirmwareUpdateVM : ValidatableViewModelBase
    {
        private const string PropertyName = "UpdateCommand";

        /// <summary>
        /// Position of the browse entry in PackagePaths: the constructor puts
        /// Resources.DEFAULT_SELECT_PATH there, and choosing it opens a file dialog instead of
        /// loading a path.
        /// </summary>
        private const int BROWSE_ITEM_INDEX = 0;
        protected static readonly ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Owner for every message box and child dialog shown here, and the source of the native
        /// handle passed in SetWindowOwner.
        /// </summary>
        private readonly FirmwareUpdateWindow _window;
        private readonly ICustomizedOnlineService _customizedOnlineService;

        #region Declaration

        /// <summary>
        /// Used only to put the signature progress bar at its halfway mark (100 / 2 = 50) while the
        /// signature is being verified.
        /// </summary>
        private const int DENOMINATOR_TWO = 2;
        /// <summary>
        /// The one loaded package. This class owns it: it disposes the previous one only after a
        /// new load succeeds, and disposes it again in Cleanup. Most package-derived properties
        /// return empty values while it is null.
        /// </summary>
        private IPackage _package;
        private readonly IPackageLoaderService _packageLoadService;

        #region
        /// <summary>
        /// Maps the EtherCAT slave category name to its DeviceType; the DeviceType property reads
        /// the enum's integer value from here for packages of that category.
        /// </summary>
        public Dictionary<string, DeviceType> CategoryDeviceType { get; private set; }
        public OnlineDeviceBrowserVM OnlineDeviceBrowserVM { get; private set; }

        #region Check integrity
        /// <summary>
        /// Backing field of IsPackageSelectEnable, stored inverted: true while a file content check
        /// or an update keeps package selection locked.
        /// </summary>
        private bool _isFileContentChecking;
        private bool _isInegrityDetailsEnable;
        private bool _isIntegrityDetailsExpanded;
        /// <summary>
        /// Created on the first read of IntegrityDetailsExpanded and reused afterwards.
        /// </summary>
        private GalaSoft.MvvmLight.Command.RelayCommand _integrityDetailsExpanded;

        #region Signature Check
        private bool? _signCheckResult;
        private int _signCheckProgress;
        #endregion

        #region File Content Check
        private int _fileCheckProgress;
        /// <summary>
        /// Upper bound of both integrity progress bars; FileCheckProgress is scaled against it.
        /// </summary>
        private const int MAX_PROGRESS_VALUE = 100;

        private bool? _fileCheckResult;
        #endregion

        private bool _isFileDetailsExpanded;
        private bool _isFileDetailsEnable;

        /// <summary>
        /// Errors from the signature and file checks; cleared before each check run and on every
        /// package change.
        /// </summary>
        private ObservableCollection<IntegrityError> _integrityErrorCollection;
        #endregion

        #region Update Progress Area
        private int _updateProgress;
        private bool _updateResultVisibility;
        private bool? _updateResult;
        private string _updateProgressMessage;
        private bool _updateButtonVisibility;
        private bool _cancelButtonVisibility;
        /// <summary>
        /// Shared with the file download service that each Update creates. Cancel and close set its
        /// Aborting flag, and OnStateChanged reads that flag to stop the state machine.
        /// </summary>
        private readonly UpdateProgressCallback _progressCallback;
        #endregion

        #endregion
        #endregion Declaration

        #region Property

        #region Visibility
        /// <summary>
        /// Set only when the constructor finds an EtherCAT slave or module as the selected project
        /// node, and null otherwise. Its uses are therefore guarded by IsECATDevice or by the
        /// target device type.
        /// </summary>
        public ScannedECATSlaveVM ScannedECATSlaveVM { get; }
        public bool IsECATDevice { get; }
        /// <summary>
        /// Inverse of IsECATDevice, fixed once construction ends.
        /// </summary>
        public bool IsDeviceAbleToBrowser { get; }
        #endregion

        #region Section 1: Firmware File
        /// <summary>
        /// Last index whose package loaded successfully, or -1 before any has. Failed or cancelled
        /// selections fall back to it.
        /// </summary>
        private int _oldSelectPackageIndex = -1;
        private int _selectPackageIndex = -1;

        /// <summary>
        /// Stays at the enum's default unless the constructor finds an EtherCAT slave or module.
        /// TryGetTargetDeviceId and CreateFirmwareUpdateService branch on it.
        /// </summary>
        private DeviceType TargetDeviceType { get; }
        #endregion

        #endregion

        #region ViewModel Constructors
        /// <summary>
        /// Builds the package list and the online device browser. When filterApplied is true it
        /// also builds the EtherCAT view model for the selected project node. It then leaves the
        /// controls in the idle state.
        /// </summary>
        public FirmwareUpdateVM(FirmwareUpdateWindow window, IPackageLoaderService packageLoadService, bool filterApplied)
        {
            _window = window;
            _packageLoadService = packageLoadService;
            IsPackageSelectEnable = true;
            // Index 0 is the browse entry; remembered locations follow from index 1.
            PackagePaths = new ObservableCollection<string>() { Resources.DEFAULT_SELECT_PATH };

            CategoryDeviceType = new Dictionary<string, DeviceType>
                {
                    {GlobalConstants.ETHERCAT_SLAVE_CATEGORY, PelreLin.FenlaRex.Core.Interface.DeviceType.ETHERCAT_SLAVE},
                };

            if (OptionsHelper.FirmwarePackageLocations.Count > 0)
            {
                foreach (var filePath in OptionsHelper.FirmwarePackageLocations)
                    PackagePaths.Add(filePath);
            }

            IntegrityErrorCollection = new ObservableCollection<IntegrityError>();

            _customizedOnlineService = APEnvironment.CustomizedOnlineService;
            // The online service is told whether the window was opened with a project filter, read
            // from the window itself.
            _customizedOnlineService.SetIsFromProject(_window.FilterApplied);
            OnlineDeviceBrowserVM = new OnlineDeviceBrowserVM(_customizedOnlineService) { GroupThickness = new Thickness(5) };
            // A new online device selection can change CanUpdate's answer, so the handler
            // re-raises UpdateCommand.
            OnlineDeviceBrowserVM.OnlineDeviceChanged += OnOnlineDeviceChanged;

            // A project node is consulted only when the filter is applied; without it, the target
            // comes from the online browser alone.
            if(filterApplied == true)
            {
                var nd = APEnvironment.PSHelper.GetSelectedNode();
                if (nd != null)
                {
                    SelectedDevice = APEnvironment.DeviceObjectHelper.GetDeviceObject(nd.ObjectGuid) as IDeviceObject5;
                    // Slave and module nodes take the same path but get different view models; the
                    // module one is also stored in the ScannedECATSlaveVM property.
                    if (SelectedDevice != null && SelectedDevice.DeviceIdentificationNoSimulation.Type == (int)PelreLin.FenlaRex.Core.Interface.DeviceType.ETHERCAT_SLAVE)
                    {
                        IsECATDevice = true;
                        TargetDeviceType = PelreLin.FenlaRex.Core.Interface.DeviceType.ETHERCAT_SLAVE;
                        ScannedECATSlaveVM = new ScannedECATSlaveVM(_window);
                        ScannedECATSlaveVM.Init(OnlineDeviceBrowserVM.SelectedOnlineDevice, nd);
                        // CanUpdate requires DeviceIsEqual on this view model, so its
                        // SlaveInfoChanged event re-raises UpdateCommand.
                        ScannedECATSlaveVM.SlaveInfoChanged += OnSlaveInfoLoaded;
                    }

                    if (SelectedDevice != null && SelectedDevice.DeviceIdentificationNoSimulation.Type == (int)PelreLin.FenlaRex.Core.Interface.DeviceType.ETHERCAT_MODULE)
                    {
                        IsECATDevice = true;
                        TargetDeviceType = PelreLin.FenlaRex.Core.Interface.DeviceType.ETHERCAT_MODULE;
                        ScannedECATSlaveVM = new ScannedECATModuleVM(_window);
                        ScannedECATSlaveVM.Init(OnlineDeviceBrowserVM.SelectedOnlineDevice, nd);
                        ScannedECATSlaveVM.SlaveInfoChanged += OnSlaveInfoLoaded;
                    }
                }

                RaisePropertyChanged(nameof(IsECATDevice));
            }

            // A target taken from a project node hides the online browser; every other case shows
            // it.
            IsDeviceAbleToBrowser = !IsECATDevice;
            RaisePropertyChanged(nameof(IsDeviceAbleToBrowser));

            _progressCallback = new UpdateProgressCallback(this);
            // Puts the buttons and selection controls into their not-updating state.
            SetIdle();
        }

        private void OnSlaveInfoLoaded(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(FirmwareUpdateVM.UpdateCommand)); 
        }

        private void OnOnlineDeviceChanged()
        {
            RaisePropertyChanged(nameof(FirmwareUpdateVM.UpdateCommand)); 
        }

        /// <summary>
        /// WindowInteropHelper gives a zero handle until the WPF window has its native window, so
        /// this must run after that point for the online service to get a real owner.
        /// </summary>
        public void SetWindowOwner()
        {
            _customizedOnlineService.SetOwnerWindow(new WindowInteropHelper(_window).Handle);
        }
        #endregion

        /// <summary>
        /// Loads source through the loader service and makes it the current package. On any load
        /// exception or a null result it tells the user why and returns false. In that case the
        /// previous package stays loaded and is not disposed.
        /// </summary>
        private bool CreatePackage(IPackageLoaderService packageLoadService, string source)
        {
            IPackage package;
            try
            {
                package = packageLoadService.Load(source);
            }
            catch (FileNotFoundException)
            {
                // A missing file is reported through the message service; the other failures below
                // use a message box owned by the window.
                APEnvironment.MessageService.Error(Resources.NoFile, string.Empty);
                return false;
            }
            catch (CorruptedPackageException)
            {
                // Catch clauses are tried top to bottom, so each specific package exception gets
                // its own message before PkgException and the final catch-all are reached.
                MessageBox.Show(_window,
                                Resources.PACKAGE_IS_CORRUPTED,
                                Resources.PRODUCT_NAME,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                return false;
            }
            catch (CorruptedManifestException)
            {
                MessageBox.Show(_window,
                                Resources.MANIFEST_IS_CORRUPTED,
                                Resources.PRODUCT_NAME,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                return false;
            }
            catch (PkgException)
            {
                MessageBox.Show(_window,
                                Resources.LOAD_PACKAGE_FAILED,
                                Resources.PRODUCT_NAME,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                return false;
            }
            catch (System.Exception)
            {
                MessageBox.Show(_window,
                                Resources.PARSE_PACKAGE_FAILED,
                                Resources.PRODUCT_NAME,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                return false;
            }

            if (package == null)
            {
                // A null result without an exception is reported as no matching loader for the
                // file.
                MessageBox.Show(_window,
                                Resources.NO_MATCH_LOADER,
                                Resources.PRODUCT_NAME,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                return false;
            }

            // The old package is disposed only here, once the new one is known to have loaded.
            _package?.Dispose();

            _package = package;

            // Refreshes every package-derived binding, then clears the results of earlier checks,
            // which belonged to the old package.
            RaisePropertiesChanged();
            SelectedPackageChanged();

            // If the integrity panel is open, its checks run again at once for the new package.
            if (IsIntegrityDetailsExpanded)
                IntegrityDetailsExpandedFunc();

            return true;
        }

        /// <summary>
        /// Returns the integrity and update panels to their untouched state. Results go back to
        /// null (neither pass nor fail), progress goes to zero and errors are cleared.
        /// </summary>
        private void SelectedPackageChanged()
        {
            SignCheckProgress = 0;
            SignCheckResult = null;
            FileCheckProgress = 0;
            FileCheckResult = null;
            IsFileDetailsEnable = false;
            IsFileDetailsExpanded = false;
            IntegrityErrorCollection.Clear();

            ResetUpdateComponents();
        }

        private void RaisePropertiesChanged()
        {
            RaisePropertyChanged(nameof(IsProtected));
            RaisePropertyChanged(nameof(Vendor));
            RaisePropertyChanged(nameof(DeviceType));
            RaisePropertyChanged(nameof(DeviceId));
            RaisePropertyChanged(nameof(DeviceVersion));
            RaisePropertyChanged(nameof(MiniFWVersion));
            RaisePropertyChanged(nameof(UpdateCommand));
        }

        #region Section 1: Firmware File
        /// <summary>
        /// Reads and writes the inverted _isFileContentChecking, so setting false marks a check as
        /// running. It also re-raises UpdateCommand, because CanUpdate refuses while a check runs.
        /// </summary>
        public bool IsPackageSelectEnable
        {
            get { return !_isFileContentChecking; }
            set
            {
                Set(ref _isFileContentChecking, !value);
                RaisePropertyChanged(nameof(UpdateCommand));
            }
        }

        public ObservableCollection<string> PackagePaths { get; private set; }

        /// <summary>
        /// Setting the same index does nothing. A new index calls SelectPackage, which posts the
        /// actual load or file dialog to the dispatcher. The package is therefore not yet loaded
        /// when this setter returns.
        /// </summary>
        public int SelectPackageIndex
        {
            get
            {
                return _selectPackageIndex;
            }
            set
            {
                if (_selectPackageIndex == value)
                    return;

                _selectPackageIndex = value;
                SelectPackage();
                RaisePropertyChanged(nameof(SelectPackageIndex));
                RaisePropertyChanged(nameof(UpdateCommand));
            }
        }

        /// <summary>
        /// Skipped when the index equals the last good one. This is what stops BrowsePackageFile's
        /// own writes to SelectPackageIndex from starting another load.
        /// </summary>
        private void SelectPackage()
        {
            if (SelectPackageIndex == _oldSelectPackageIndex)
                return;

            // Any index other than the browse entry names a remembered path, which is loaded as it
            // stands.
            if (SelectPackageIndex != BROWSE_ITEM_INDEX)
            {
                DispatcherHelper.RunAsync(new Action(() =>
                {
                    this.BrowsePackageFile(this.PackagePaths[this.SelectPackageIndex]);
                }));
            }
            else
            {
                // RunAsync posts the work to the UI dispatcher, so the dialog opens after the
                // binding that changed the index has finished.
                DispatcherHelper.RunAsync(new Action(() =>
                {
                    using (var fileDialog = new System.Windows.Forms.OpenFileDialog())
                    {
                        fileDialog.Filter = string.Format(CultureInfo.CurrentCulture, "{0} (*.fwpkg) | *.fwpkg",
                            Resources.PACKAGE_BROWSER_FILTER_DESC);
                        // The dialog result is not checked. On cancel FileName is empty, and
                        // BrowsePackageFile then restores the previous index.
                        fileDialog.ShowDialog();
                        BrowsePackageFile(fileDialog.FileName);
                    }
                }));
            }
        }

        /// <summary>
        /// Shared entry for every path source: list entry, file dialog and download window. On
        /// success the path moves to position 1 of PackagePaths and becomes the selection. On any
        /// failure the selection reverts to _oldSelectPackageIndex, which SelectPackage then
        /// ignores.
        /// </summary>
        private void BrowsePackageFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                SelectPackageIndex = _oldSelectPackageIndex;
                return;
            }

            // A remembered path whose file no longer exists reverts without a message and stays in
            // the list.
            if (!File.Exists(filePath))
            {
                SelectPackageIndex = _oldSelectPackageIndex;
                return;
            }

            // CreatePackage shows its own message when it fails.
            if (!CreatePackage(_packageLoadService, filePath))
            {
                SelectPackageIndex = _oldSelectPackageIndex;
                return;
            }

            // remove the duplicate item path
            var existIndex = PackagePaths.FindIndex(path => path.Equals(filePath, StringComparison.OrdinalIgnoreCase));
            // Example: with 5 entries and the loaded path at index 3, it is removed and reinserted
            // at 1, so the entries formerly at 1 and 2 move to 2 and 3.
            if (existIndex != -1)
            {
                PackagePaths.RemoveAt(existIndex);
            }

            PackagePaths.Insert(1, filePath);

            // Also records the path in the stored options, apart from the on-screen list.
            OptionsHelper.AddFirmwarePackageLocation(filePath);

            // Caps the list at 11 entries, the browse entry plus ten paths, by dropping the last
            // one.
            if (PackagePaths.Count > 11)
            {
                PackagePaths.RemoveAt(PackagePaths.Count - 1);
            }

            // The old index is updated before the setter runs, so SelectPackage sees equal indexes
            // and does not load the file a second time.
            _oldSelectPackageIndex = 1;
            SelectPackageIndex = _oldSelectPackageIndex;
            // These raises cover the case where the index was already 1, in which the setter
            // returned early without raising anything.
            RaisePropertyChanged(nameof(SelectPackageIndex));
            RaisePropertyChanged(nameof(UpdateCommand));
        }

        public bool IsProtected => _package != null && _package.IsProtected;

        public string Vendor => _package?.PackageId != null ? _package.PackageId.Vendor : string.Empty;

        /// <summary>
        /// Package device type as a string; VerifyOnlineDeviceType and VerifyPLCID compare and
        /// parse this value. For the EtherCAT slave category it is the integer value of
        /// DeviceType.ETHERCAT_SLAVE rather than the package's own type.
        /// </summary>
        public string DeviceType
        {
            get
            {
                if (_package?.DeviceId == null)
                    return string.Empty;

                // The category comparison ignores case under the current culture.
                if (!string.Equals(_package.DeviceId.DeviceCategory, GlobalConstants.ETHERCAT_SLAVE_CATEGORY,
                    StringComparison.CurrentCultureIgnoreCase))
                {
                    return _package.DeviceId.Type.ToString(CultureInfo.InvariantCulture);
                }

                return Convert.ToInt32(CategoryDeviceType[GlobalConstants.ETHERCAT_SLAVE_CATEGORY], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// For EtherCAT slave packages the id is VendorId, an underscore, then ProductCode and
        /// RevisionNo run together. For example, VendorId 2, ProductCode 100 and RevisionNo 3 give
        /// 2_1003.
        /// </summary>
        public string DeviceId
        {
            get
            {
                if (_package?.DeviceId == null)
                    return string.Empty;

                if (!string.Equals(_package.DeviceId.DeviceCategory, GlobalConstants.ETHERCAT_SLAVE_CATEGORY,
                    StringComparison.CurrentCultureIgnoreCase))
                {
                    return _package.DeviceId.Id;
                }

                return _package.DeviceId.VendorId + "_" + _package.DeviceId.ProductCode + _package.DeviceId.RevisionNo;
            }
        }

        /// <summary>
        /// For EtherCAT slave packages RevisionNo serves as the version.
        /// </summary>
        public string DeviceVersion
        {
            get
            {
                if (_package?.DeviceId == null)
                    return string.Empty;

                if (!string.Equals(_package.DeviceId.DeviceCategory, GlobalConstants.ETHERCAT_SLAVE_CATEGORY,
                StringComparison.CurrentCultureIgnoreCase))
                {
                    return _package.DeviceId.Version;
                }

                return _package.DeviceId.RevisionNo;
            }
        }

        public string MiniFWVersion => _package?.DeviceId != null ? _package.DeviceId.RequiredFWVersion : string.Empty;

        #endregion Section 1: Firmware File

        #region Section 2.1: Integrity Check
        public bool IsInegrityDetailsEnable
        {
            get { return _isInegrityDetailsEnable; }
            set { Set(ref _isInegrityDetailsEnable, value); }
        }

        public bool IsIntegrityDetailsExpanded
        {
            get { return _isIntegrityDetailsExpanded; }
            set { Set(ref _isIntegrityDetailsExpanded, value); }
        }

        /// <summary>
        /// Bound to the expander; each invocation runs both integrity checks again.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand IntegrityDetailsExpanded
        {
            get
            {
                return _integrityDetailsExpanded ?? (_integrityDetailsExpanded =
                    new GalaSoft.MvvmLight.Command.RelayCommand(IntegrityDetailsExpandedFunc));
            }
        }

        /// <summary>
        /// Runs the signature check synchronously and starts the file content check without waiting
        /// for it. Package selection stays locked until the content check's callback unlocks it.
        /// The details toggle is re-enabled as soon as that check has been started.
        /// </summary>
        private void IntegrityDetailsExpandedFunc()
        {
            if (_package == null)
                return;

            IsPackageSelectEnable = false;

            IsInegrityDetailsEnable = false;

            IntegrityErrorCollection.Clear();

            CheckSignature();

            CheckFileContents();

            IsInegrityDetailsEnable = true;
        }

        #region Signature Check
        public bool? SignCheckResult
        {
            get { return _signCheckResult; }
            private set { Set(ref _signCheckResult, value); }
        }

        public int SignCheckProgress
        {
            get { return _signCheckProgress; }
            set { Set(ref _signCheckProgress, value); }
        }

        public int MaxSignCheckProgress => MAX_PROGRESS_VALUE;

        /// <summary>
        /// Sets SignCheckResult and the progress bar around the loader's signature verification and
        /// returns the result; a package must be loaded. With addToErrList true, a failure also
        /// adds an error entry. CheckIntegrityAsync passes false, so there a signature failure only
        /// affects the result.
        /// </summary>
        protected bool CheckSignature(bool addToErrList = true)
        {
            SignCheckResult = null;

            // Shows 50 of 100 while the verification call runs.
            SignCheckProgress = MaxSignCheckProgress / DENOMINATOR_TWO;

            SignCheckResult = _packageLoadService.VerifySignature(_package.ManifestXml);

            if (!SignCheckResult.Value && addToErrList)
            {
                // The new error's index is the current count, so entries are numbered in the order
                // they are added.
                IntegrityErrorCollection.Add(new IntegrityError(IntegrityErrorCollection.Count,
                    Resources.INTEGRITY_SOURCE_SIGNATURE, Resources.INTEGRITY_ERROR_SIGNATURE_FAIL, false));
            }

            SignCheckProgress = MaxSignCheckProgress;

            return SignCheckResult.Value;
        }
        #endregion

        #region File Content Check
        public int FileCheckProgress
        {
            get { return _fileCheckProgress; }
            set { Set(ref _fileCheckProgress, value); }
        }

        public int MaxFileCheckProgress => MAX_PROGRESS_VALUE;

        public bool? FileCheckResult
        {
            get { return _fileCheckResult; }
            private set { Set(ref _fileCheckResult, value); }
        }

        /// <summary>
        /// Starts the loader's content verification, whose callback runs once per verified item.
        /// The returned task is not awaited, so this returns before the check ends. Progress and
        /// the result are updated from the callback, which also sets IsPackageSelectEnable back to
        /// true when it publishes a result.
        /// </summary>
        protected void CheckFileContents()
        {
            IsPackageSelectEnable = false;

            FileCheckResult = null;

            double progress = 0;

            // Progress is counted against the number of entries in the package's content list.
            var fileCount = (double)_package.GetContentList().Count();

            var result = true;

            FileCheckProgress = 0;

            _packageLoadService.VerifyFileContentsAsync(_package, err =>
            {
                progress++;

                // Computed on the callback's thread. For example, with 4 content entries
                // successive callbacks give 25, 50, 75 and 100.
                FileCheckProgress = (int)(progress / fileCount * MaxFileCheckProgress);

                // The error list and the result are bound to the UI, so they change on the UI
                // thread. The local result is captured and shared by all callbacks.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (err != null)
                    {
                        result = false;
                        IntegrityErrorCollection.Add(err);

                        // A fatal error jumps progress to the maximum so that the block below
                        // publishes the result.
                        if (err.Fatal)
                            FileCheckProgress = MaxFileCheckProgress;
                    }

                    // A result is published on any callback without an error, or once progress has
                    // reached the maximum. At that point result is false if any earlier callback
                    // reported an error.
                    if (err == null || FileCheckProgress >= MaxFileCheckProgress)
                    {
                        FileCheckResult = result;
                        IsFileDetailsEnable = GetFileDetailsEnable();
                        IsPackageSelectEnable = true;
                    }
                });
            });
        }

        /// <summary>
        /// Enables the details panel when the check failed or any error was collected, signature
        /// errors included. FileCheckResult must already be set.
        /// </summary>
        private bool GetFileDetailsEnable()
        {
            return !FileCheckResult.Value || IntegrityErrorCollection.Count > 0;
        }
        #endregion

        #region File detail
        public bool IsFileDetailsExpanded
        {
            get { return _isFileDetailsExpanded; }
            set { Set(ref _isFileDetailsExpanded, value); }
        }

        public bool IsFileDetailsEnable
        {
            get { return _isFileDetailsEnable; }
            set { Set(ref _isFileDetailsEnable, value); }
        }

        public ObservableCollection<IntegrityError> IntegrityErrorCollection
        {
            get { return _integrityErrorCollection; }
            set { Set(ref _integrityErrorCollection, value); }
        }
        #endregion

        #endregion Section 2.1: Integrity Check

        #region Section 2.2: Device Information
        /// <summary>
        /// Forwards to the online browser so that StartUpdating and SetIdle can lock and unlock
        /// device selection through this view model.
        /// </summary>
        public bool IsOnlineDeviceSelectEnable
        {
            get { return OnlineDeviceBrowserVM.IsOnlineDeviceSelectEnable; }
            set { OnlineDeviceBrowserVM.IsOnlineDeviceSelectEnable = value; }
        }
        #endregion Section 2.2: Device Information

        #region Section 2.2: Update Button
        /// <summary>
        /// Runs the same two checks as the integrity panel, starting from an empty error list, but
        /// waits for both; the result is false if either fails. The signature check still updates
        /// its bound result and progress.
        /// </summary>
        private async Task<bool> CheckIntegrityAsync()
        {
            IntegrityErrorCollection.Clear();

            var result = true;

            if (!CheckSignature(false))
                result = false;

            if (!await CheckFileContentsAsync())
                result = false;

            return result;
        }

        /// <summary>
        /// Passes no callback and inspects the returned errors afterwards. FileCheckResult is set
        /// only on failure, and file progress is left untouched.
        /// </summary>
        private async Task<bool> CheckFileContentsAsync()
        {
            var errors = await _packageLoadService.VerifyFileContentsAsync(_package, null);
            if (errors.Any())
            {
                FileCheckResult = false;
                errors.ToList().ForEach(item => IntegrityErrorCollection.Add(item));
                return false;
            }

            return true;
        }
        #endregion Section 3: Update

        #region Update Command
        /// <summary>
        /// A new command object is built on every read. Raising a change for UpdateCommand makes
        /// the binding fetch a fresh one and so ask CanUpdate again.
        /// </summary>
        public ICommand UpdateCommand => new RelayCommand(OnUpdateBtnClicked, CanUpdate);

        /// <summary>
        /// Every condition must hold: a package is loaded and a real path entry is selected (index
        /// 0 is the browse entry, -1 is none). An online device other than the browser's browse
        /// entry must be chosen, an EtherCAT target must match its scanned device, and no content
        /// check may be running.
        /// </summary>
        private bool CanUpdate()
        {
            if (_package == null)
                return false;

            if (SelectPackageIndex <= 0)
                return false;

            if (OnlineDeviceBrowserVM.SelectedOnlineDevice == null || OnlineDeviceBrowserVM.SelectedOnlineDevice == OnlineDeviceBrowserVM.BROWSE_ITEM)
                return false;

            if (IsECATDevice && !ScannedECATSlaveVM.DeviceIsEqual)
                return false;

            return !_isFileContentChecking;
        }

        /// <summary>
        /// Runs the checks in order and stops at the first that fails. Each failing check tells the
        /// user itself, except the target id lookup, which returns silently. The finally block
        /// unlocks package selection however the handler ends, including after Update.
        /// </summary>
        private async void OnUpdateBtnClicked()
        {
            try
            {
                IsPackageSelectEnable = false;

                if (!await CheckIntegrityAsync())
                {
                    MessageBox.Show(_window,
                        Resources.INTEGRITY_CHECK_FAILED,
                        Resources.PRODUCT_NAME,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return;
                }

                // Destinations containing a space are refused before any device is contacted.
                if(!CheckTargetPath())
                {
                    MessageBox.Show(_window,
                        Resources.ERROR_UNSUPPORT_SPACE,
                        Resources.PRODUCT_NAME,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);

                    return;
                }

                // Fails without a message when no device is selected or an EtherCAT target does
                // not match.
                if (!TryGetTargetDeviceId(TargetDeviceType, out TargetDeviceId targetDeviceId))
                    return;

                // Compares the package with the target's identity; for EtherCAT targets that
                // identity comes from the scanned slave or module.
                if (!CheckCompatibility(targetDeviceId.Type, targetDeviceId.Id, targetDeviceId.Version))
                    return;

                if (!VerifyProtectionPasscode())
                    return;

                // The device type check and the pre-update validators apply only to non-EtherCAT
                // targets, and both connect to the device chosen in the online browser.
                if (!IsECATDevice && !VerifyOnlineDeviceType())
                    return;

                if (!IsECATDevice && !VerifyPLCID())
                    return;

                Update(TargetDeviceType);
            }
            finally
            {
                IsPackageSelectEnable = true;
            }
        }
        #endregion Update Command

        #region Private Function
        /// <summary>
        /// Identity of the update target as three strings. The parameterless constructor leaves all
        /// three null and serves only as the out value before a lookup succeeds.
        /// </summary>
        internal class TargetDeviceId
        {
            internal TargetDeviceId()
            {
            }

            internal TargetDeviceId(string type, string id, string version)
            {
                Type = type;
                Id = id;
                Version = version;
            }

            internal string Type { get; }
            internal string Id { get; }
            internal string Version { get; }
        }

        /// <summary>
        /// EtherCAT slaves and modules take type, id and version from ScannedECATSlaveVM and
        /// require it to match its device. Other targets take them from the selected online device
        /// path.
        /// </summary>
        private bool TryGetTargetDeviceId(DeviceType targetDeviceType, out TargetDeviceId targetDeviceId)
        {
            targetDeviceId = new TargetDeviceId();

            var devicePath = OnlineDeviceBrowserVM.SelectedOnlineDevice;
            if (devicePath == null)
                return false;

            if (targetDeviceType == PelreLin.FenlaRex.Core.Interface.DeviceType.ETHERCAT_SLAVE || targetDeviceType == PelreLin.FenlaRex.Core.Interface.DeviceType.ETHERCAT_MODULE)
            {
                if (!ScannedECATSlaveVM.DeviceIsEqual)
                {
                    return false;
                }

                targetDeviceId = new TargetDeviceId(ScannedECATSlaveVM.Type.ToString(), ScannedECATSlaveVM.Id, ScannedECATSlaveVM.Version);
            }
            else
            {
                targetDeviceId = new TargetDeviceId(devicePath.Type, devicePath.Id, devicePath.Version);
            }

            return true;
        }

        /// <summary>
        /// Returns true at once for unprotected packages. For protected ones it opens the passcode
        /// dialog over the main window, and a dialog result of false stops the update after a
        /// message.
        /// </summary>
        private bool VerifyProtectionPasscode()
        {
            if (!IsProtected)
                return true;

            Window pwdWindow = new VerifyPwdWindow(_package, _packageLoadService);
            pwdWindow.Owner = _window;
            var dialogResult = pwdWindow.ShowDialog();
            if (dialogResult == false)
            {
                MessageBox.Show(_window,
                                Resources.PASSCORD_REQUIRED,
                                Resources.PRODUCT_NAME,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks in order that the package type equals type, that the ids match ignoring case,
        /// that all three version strings parse, and that the device already runs at least the
        /// package's minimum firmware version. When the ids differ, the DeviceIdSpecialCase result
        /// is returned directly and no version check runs.
        /// </summary>
        private bool CheckCompatibility(string type, string id, string version)
        {
            if (_package.DeviceId.Type.ToString(CultureInfo.InvariantCulture) != type)
            {
                MessageBox.Show(_window,
                                Resources.DEVICE_TYPE_NOT_MATCH,
                                Resources.PRODUCT_NAME,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                return false;
            }

            if (!_package.DeviceId.Id.Equals(id, StringComparison.OrdinalIgnoreCase))
            {
                return DeviceIdSpecialCase(id, version);
            }

            // RequiredFWVersion is the minimum version the device must already run.
            if (!Version.TryParse(_package.DeviceId.RequiredFWVersion, out var base1))
            {
                MessageBox.Show(_window,
                                Resources.WRONG_DEVICE_VERSION_FORMAT,
                                Resources.PRODUCT_NAME,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                return false;
            }

            if (!Version.TryParse(_package.DeviceId.Version, out var pkgVersion))
            {
                MessageBox.Show(_window,
                                Resources.WRONG_DEVICE_VERSION_FORMAT,
                                Resources.PRODUCT_NAME,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                return false;
            }

            if (!Version.TryParse(version, out var onlineVersion))
            {
                MessageBox.Show(_window,
                                Resources.WRONG_DEVICE_VERSION_FORMAT,
                                Resources.PRODUCT_NAME,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                return false;
            }

            // Example: a required 2.1.0 with a device at 2.0.5 fails; a device at 2.1.0 or higher
            // passes.
            if (base1 > onlineVersion)
            {
                MessageBox.Show(_window,
                                Resources.ONLINE_DEVICE_VERSION_INCOMPATIBLE,
                                Resources.PRODUCT_NAME,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                return false;
            }

            if(IsDeviceNeedCheckOnlineVersion(type, id, version) == true)
            {
                if(pkgVersion < onlineVersion)
                {
                    if(IsConflictVersion(pkgVersion,onlineVersion) == true)
                    {
                        var result = MessageBox.Show(_window,
                            Resources.ONLINE_APP_VERSION_MAY_ERROR,
                            Resources.PRODUCT_NAME,
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Warning);

                        if (result != MessageBoxResult.Yes)
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// True when no content entry's Destination contains a space, and also when no package is
        /// loaded. In that case the null-conditional chain yields null, negation keeps it null, and
        /// ?? turns it into true.
        /// </summary>
        private bool CheckTargetPath()
        {
            return !_package?.GetContentList().Where(n => n.Destination.Contains(" ")).Any() ?? true;
        }

        /// <summary>
        /// Second chance for a differing device id. For EtherCAT targets, Utility.GetCompatibleId
        /// maps both the package id and version and the device id and version, and equal mapped ids
        /// are accepted, ignoring case. Every other case shows DEVICE_ID_NOT_MATCH and returns
        /// false.
        /// </summary>
        private bool DeviceIdSpecialCase(string id, string version)
        {
            if (IsECATDevice)
            {
                if (Utility.GetCompatibleId(_package.DeviceId.Id, _package.DeviceId.Version, false, out string pkgId) &&
                    Utility.GetCompatibleId(id, version, false, out string devId) && 
                    devId.Equals(pkgId, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            MessageBox.Show(_window,
                            Resources.DEVICE_ID_NOT_MATCH,
                            Resources.PRODUCT_NAME,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);

            return false;
        }

        /// <summary>
        /// Decides whether CheckCompatibility questions older packages. It returns true when the
        /// type is not an integer or the repository has no property for the device. Otherwise it
        /// returns true only for Controller-category devices that IsSameDevice does not match with
        /// "AX-8xx".
        /// </summary>
        private bool IsDeviceNeedCheckOnlineVersion(string type, string id, string version)
        {
            if (!int.TryParse(type, out int onlineType))
            {
                return true;
            }

            var diaId = DiaIdFactory.Create(onlineType, id, version, PelreLin.FenlaRex.Devices.Interface.ProductType.Unknown, string.Empty, string.Empty, string.Empty);

            if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(diaId, false, out var deviceProperty))
                return true;

            var compileFlag = APEnvironment.DeviceTypeHelper.IsSameDevice(diaId, "AX-8xx");
            return !compileFlag && deviceProperty.Id.DeviceCategory == DeviceCategory.Controller;
        }

        /// <summary>
        /// Differences in Revision alone do not count. Version.Build is -1 when a version string
        /// has only two parts, so 1.2 and 1.2.0 count as different here.
        /// </summary>
        private bool IsConflictVersion(Version pkgVersion, Version onlineVersion)
        {
            return pkgVersion.Major != onlineVersion.Major ||
                pkgVersion.Minor != onlineVersion.Minor ||
                pkgVersion.Build != onlineVersion.Build;
        }

        /// <summary>
        /// Runs one update against the selected online device. It resolves the address, locks the
        /// UI, builds the download and update services, and drives them through a StateContext that
        /// starts from DisconnectedState, with OnStateChanged attached while Execute runs.
        /// </summary>
        private void Update(DeviceType targetDeviceType)
        {
            var devicePath = OnlineDeviceBrowserVM.SelectedOnlineDevice;
            if (devicePath == null)
                return;

            FirmwareUpdateService updateService = null;
            try
            {
                // Called before StartUpdating, so a failure here reaches the catch blocks and
                // SetIdle without the UI ever switching to updating.
                var deviceAddress = GetOnlineDeviceAddress(devicePath, out IDiaDeviceIdentification deviceId, out IOnlineManager14 onlineMgr);
                StartUpdating();

                var messageService = APEnvironment.MessageService;
                // Clears progress and abort state left by an earlier run before the callback is
                // handed to the new file service.
                _progressCallback.Reset();
                var fileServiceCreator = new FileDownloadServiceCreator(targetDeviceType);
                var fileService = fileServiceCreator.Create(_progressCallback, messageService);
                updateService = CreateFirmwareUpdateService(targetDeviceType, onlineMgr, fileService);

                updateService.Initialize(_package, devicePath.Gateway, deviceAddress, deviceId);

                IState initialState = new DisconnectedState();
                // Kept in a property so that OnCancelBtnClicked and ClosingWindow can call Abort
                // on it.
                StateContext = new StateContext(initialState);
                StateContext.StateChanged += OnStateChanged;

                StateContext.Execute(updateService);

                // Not reached if Execute throws; the handler then stays attached to this context,
                // which the next update replaces.
                StateContext.StateChanged -= OnStateChanged;
            }
            catch (PkgException)
            {
                // Package errors and all other exceptions are reported through the message service
                // rather than a message box.
                APEnvironment.MessageService.Error(Resources.ERROR_CANNOT_OPEN_PACKAGE, null);
            }
            catch (System.Exception)
            {
                APEnvironment.MessageService.Error(Resources.ERROR_FAIL_TO_UPDATE, null);
            }
            finally
            {
                // Always restores the idle UI, then clears the access code and disconnects if the
                // service was created.
                SetIdle();
                updateService?.ResetAccessCode();
                updateService?.Disconnect();
            }
        }

        /// <summary>
        /// EtherCAT slaves and modules get ECATSlaveFWUpdateService with the scanned device's
        /// address; every other target gets the base FirmwareUpdateService.
        /// </summary>
        private FirmwareUpdateService CreateFirmwareUpdateService(DeviceType targetDeviceType, IOnlineManager14 onlineMgr,
            IFileDownloadService fileService)
        {
            FirmwareUpdateService updateService;
            if (targetDeviceType == PelreLin.FenlaRex.Core.Interface.DeviceType.ETHERCAT_SLAVE || targetDeviceType == PelreLin.FenlaRex.Core.Interface.DeviceType.ETHERCAT_MODULE)
            {
                updateService = new ECATSlaveFWUpdateService(onlineMgr, fileService, null, ScannedECATSlaveVM.Address);
            }
            else
            {
                updateService = new FirmwareUpdateService(onlineMgr, fileService, null);
            }

            return updateService;
        }

        /// <summary>
        /// Builds the device identification from the path's type, id and version, and resolves the
        /// path's address through the driver of the gateway the path names. The type must be an
        /// integer string, or int.Parse throws FormatException.
        /// </summary>
        private IDeviceAddress GetOnlineDeviceAddress(IOnlineDevicePath devicePath, out IDiaDeviceIdentification deviceId, out IOnlineManager14 onlineMgr)
        {
            deviceId = DiaIdFactory.Create(int.Parse(devicePath.Type, CultureInfo.InvariantCulture), devicePath.Id, devicePath.Version,
                PelreLin.FenlaRex.Devices.Interface.ProductType.Unknown, string.Empty, string.Empty, string.Empty);

            onlineMgr = APEnvironment.OnlineMgr;

            var gateway = onlineMgr.GetGateway(devicePath.Gateway);
            return gateway.Driver.CreateDeviceAddress(devicePath.Address);
        }

        /// <summary>
        /// Asks the component manager for a new factory instance on every read; being virtual, it
        /// can be replaced in a derived class.
        /// </summary>
        protected virtual IDiaDeviceIdentificationFactory DiaIdFactory => ComponentManager.Singleton.CreateInstance<IDiaDeviceIdentificationFactory>(new Guid("{F5282349-ABBD-4A9C-AB99-6112B7D0B0BB}"));

        /// <summary>
        /// Connects to the selected device, reads its target identity and requires its type and id
        /// to equal this view model's DeviceType and DeviceId strings. The device is disconnected
        /// in finally on every path. When CreateOnlineDevice returns nothing that casts to
        /// IOnlineDevice22, the check is skipped and passes.
        /// </summary>
        private bool VerifyOnlineDeviceType()
        {
            var devicePath = OnlineDeviceBrowserVM.SelectedOnlineDevice;
            if (devicePath == null)
                return false;

            var deviceAddress = GetOnlineDeviceAddress(devicePath, out IDiaDeviceIdentification deviceId, out IOnlineManager14 onlineMgr);
            var onlineDevice = onlineMgr.CreateOnlineDevice(devicePath.Gateway, deviceAddress, deviceId, true) as IOnlineDevice22;

            if (onlineDevice != null)
            {
                try
                {
                    onlineDevice.Connect();
                    var detectedDeviceId = onlineDevice.GetTargetIdent(out var _, out _, out _);
                    if (detectedDeviceId.Type.ToString(CultureInfo.InvariantCulture) != DeviceType ||
                        detectedDeviceId.Id != DeviceId)
                    {
                        MessageBox.Show(_window,
                                        Resources.DEVICE_ID_NOT_MATCH,
                                        Resources.PRODUCT_NAME,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Error);
                        return false;
                    }
                }
                catch (System.Exception ex)
                {
                    log.Error(ex.Message);

                    // Every failure is logged. User cancellation and failed authentication then
                    // show the exception's own message, and anything else shows the generic device
                    // type error.
                    if (ex is CancelledByUserException || ex is AuthenticationFailedException)
                    {
                        MessageBox.Show(_window,
                                        ex.Message,
                                        Resources.PRODUCT_NAME,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Error);
                    }
                    else
                    {
                        MessageBox.Show(_window,
                                        Resources.VERIFY_ONLINE_DEVICE_TYPE_ERROR,
                                        Resources.PRODUCT_NAME,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Error);
                    }
                    return false;
                }
                finally
                {
                    onlineDevice.Disconnect();
                }
            }

            return true;
        }

        /// <summary>
        /// Runs each validator for the device that also implements IBeforeFwUpdateValidator, with
        /// the package's identity as the target, and all of them write into one ValidationResult. A
        /// blank package type, id or version returns false with no message.
        /// </summary>
        private bool VerifyPLCID()
        {
            var devicePath = this.OnlineDeviceBrowserVM.SelectedOnlineDevice;
            if (devicePath == null)
                return false;

            IDeviceAddress deviceAddress = this.GetOnlineDeviceAddress(devicePath, out IDiaDeviceIdentification deviceId, out IOnlineManager14 onlineMgr);
            var validationResult = new ValidationResult();
            foreach (IValidator validator in APEnvironment.ValidatorFactory.GetValidators(deviceId))
            {
                if (validator is IBeforeFwUpdateValidator fwValidator)
                {
                    if (string.IsNullOrWhiteSpace(this.DeviceType) ||
                        string.IsNullOrWhiteSpace(this.DeviceId) ||
                        string.IsNullOrWhiteSpace(this.DeviceVersion))
                        return false;

                    var targetDeviceId = DiaIdFactory.Create(int.Parse(this.DeviceType, CultureInfo.InvariantCulture), this.DeviceId, this.DeviceVersion,
                            PelreLin.FenlaRex.Devices.Interface.ProductType.Unknown, string.Empty, string.Empty, string.Empty);

                    fwValidator.ValidateBeforeFwUpdate(devicePath.Gateway, deviceAddress, deviceId, targetDeviceId, validationResult);
                }
            }

            // Any collected message fails the check, and only the first one is shown.
            if (validationResult.Messages.Count > 0)
            {
                string message = validationResult.Messages[0].Text;
                MessageBox.Show(_window,
                                message,
                                Resources.PRODUCT_NAME,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
                return false;
            }

            return true;
        }
        #endregion Private Function

        #region Bind Progress Info
        /// <summary>
        /// Clears the progress area; called on every package change and after a cancel.
        /// </summary>
        private void ResetUpdateComponents()
        {
            UpdateProgress = 0;
            UpdateResultVisibility = false;
            UpdateResult = false;
            UpdateProgressMessage = string.Empty;
        }

        /// <summary>
        /// Locks package, integrity and device selection and swaps the update button for the cancel
        /// button. ClosingWindow also takes a hidden update button to mean an update is in
        /// progress.
        /// </summary>
        private void StartUpdating()
        {
            IsPackageSelectEnable = false;

            IsInegrityDetailsEnable = false;

            IsOnlineDeviceSelectEnable = false;

            UpdateButtonVisibility = false;

            CancelButtonVisibility = true;

            UpdateResult = false;

            UpdateResultVisibility = false;
        }

        /// <summary>
        /// Reverse of StartUpdating, used at construction and after every update. UpdateResult and
        /// its visibility are left as the run set them.
        /// </summary>
        private void SetIdle()
        {
            IsPackageSelectEnable = true;

            IsInegrityDetailsEnable = true;

            IsOnlineDeviceSelectEnable = true;

            UpdateProgressMessage = string.Empty;

            UpdateButtonVisibility = true;

            CancelButtonVisibility = false;
        }

        public int MaxUpdateProgress => Constants.MAX_UPDATE_PROGRESS_VALUE;

        public int UpdateProgress
        {
            get { return _updateProgress; }
            set { Set(ref _updateProgress, value); }
        }

        public bool UpdateResultVisibility
        {
            get { return _updateResultVisibility; }
            set { Set(ref _updateResultVisibility, value); }
        }

        public bool? UpdateResult
        {
            get { return _updateResult; }
            private set { Set(ref _updateResult, value); }
        }

        public string UpdateProgressMessage
        {
            get { return _updateProgressMessage; }
            set { Set(ref _updateProgressMessage, value); }
        }

        public bool UpdateButtonVisibility
        {
            get { return _updateButtonVisibility; }
            set { Set(ref _updateButtonVisibility, value); }
        }

        public bool CancelButtonVisibility
        {
            get { return _cancelButtonVisibility; }
            set { Set(ref _cancelButtonVisibility, value); }
        }

        private IDeviceObject5 SelectedDevice { get; }

        /// <summary>
        /// Called by the StateContext on each transition. Once Aborting is set, every later
        /// transition is marked aborting and nothing else runs. The checks below are not exclusive,
        /// so one transition can match more than one, and ErrorCode.Unknown is read as no error.
        /// </summary>
        private void OnStateChanged(object sender, StateChangedEventArgs e)
        {
            if (_progressCallback.Aborting)
            {
                e.IsAborting = true;
                return;
            }

            // Moving from Connected to Running means the device is running, and the user may stop
            // here.
            if (e.PreviousState == DeviceState.Connected && e.CurrentState == DeviceState.Running)
                HandleCurrentStateConnected(e);

            if (e.CurrentState == DeviceState.Error)
                HandleCurrentStateError(e);

            if (e.PreviousState == DeviceState.UpdateInProcess)
                HandleCurrentStateInProcess(e);

            // Both routes into MasterReady end the run and show its result.
            if (e.PreviousState == DeviceState.ModuleUpdated && e.CurrentState == DeviceState.MasterReady)
            {
                UpdateResultVisibility = true;
                UpdateResult = e.ErrorCode == ErrorCode.Unknown;
            }
            
            if (e.PreviousState == DeviceState.ReadyForReboot && e.CurrentState == DeviceState.MasterReady)
            {
                UpdateResultVisibility = true;
                UpdateResult = e.ErrorCode == ErrorCode.Unknown;
            }
        }

        /// <summary>
        /// Answering No aborts; Yes lets the state machine go on.
        /// </summary>
        private void HandleCurrentStateConnected(StateChangedEventArgs e)
        {
            var result = MessageBox.Show(_window,
                                         Resources.DEVICE_IS_RUNNING,
                                         Resources.PRODUCT_NAME,
                                         MessageBoxButton.YesNo,
                                         MessageBoxImage.Question);
            if (result == MessageBoxResult.No)
                e.IsAborting = true;
        }

        /// <summary>
        /// Handles the transition out of UpdateInProcess. Before a reboot it completes the progress
        /// and asks about a warm reset, and No aborts and shows the result at once. A finished
        /// module update only completes the progress and informs the user.
        /// </summary>
        private void HandleCurrentStateInProcess(StateChangedEventArgs e)
        {
            if (e.CurrentState == DeviceState.ReadyForReboot)
            {
                _progressCallback.Finish();

                var result = MessageBox.Show(_window,
                    Resources.Prompt_WarmReset,
                    Resources.PRODUCT_NAME,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question);

                if (result == MessageBoxResult.No)
                {
                    e.IsAborting = true;
                    UpdateResultVisibility = true;
                    UpdateResult = e.ErrorCode == ErrorCode.Unknown;
                }

                return;
            }

            if (e.CurrentState == DeviceState.ModuleUpdated)
            {
                _progressCallback.Finish();

                MessageBox.Show(_window,
                    Resources.Prompt_Module_FW_Updated,
                    Resources.PRODUCT_NAME,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);

                return;
            }
        }

        /// <summary>
        /// An incompatible runtime gets its own message. Other error codes show their enum
        /// description, and ErrorCode.Unknown shows nothing.
        /// </summary>
        private void HandleCurrentStateError(StateChangedEventArgs e)
        {
            if (e.ErrorCode == ErrorCode.UnCompatibleVersion)
            {
                UpdateResultVisibility = true;
                UpdateResult = false;
                MessageBox.Show(_window,
                                Resources.ERROR_RUNTIME_NOT_COMPATIBLE,
                                Resources.PRODUCT_NAME,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
            }
            else
            {
                if (e.ErrorCode != ErrorCode.Unknown)
                {
                    UpdateResultVisibility = true;
                    UpdateResult = false;
                    var error = e.ErrorCode.GetEnumDescription();
                    MessageBox.Show(_window,
                                    error,
                                    Resources.PRODUCT_NAME,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                }
            }
        }
        #endregion

        #region Cancel Update task

        /// <summary>
        /// Bound to the cancel button, which is visible only between StartUpdating and SetIdle, the
        /// span in which StateContext has been set.
        /// </summary>
        public ICommand CancelCommand => new RelayCommand(OnCancelBtnClicked);

        /// <summary>
        /// After the user confirms, it sets Aborting so OnStateChanged aborts any later transition.
        /// It then restores the buttons, aborts the state context and clears the progress area.
        /// </summary>
        private void OnCancelBtnClicked()
        {
            const MessageBoxResult result = MessageBoxResult.Yes;
            if (MessageBox.Show(_window,
                                Resources.ASK_FOR_CANCEL,
                                Resources.PRODUCT_NAME,
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Warning) != result)
            {
                return;
            }

            _progressCallback.Aborting = true;

            UpdateButtonVisibility = true;

            CancelButtonVisibility = false;

            StateContext.Abort();

            ResetUpdateComponents();
        }
        #endregion

        #region Closing ViewModel

        /// <summary>
        /// Receives the window's closing event args so that closing can be vetoed.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<CancelEventArgs> ClosingWindowCommand => new GalaSoft.MvvmLight.Command.RelayCommand<CancelEventArgs>(e => { ClosingWindow(e); });

        /// <summary>
        /// While an update runs, shown by the hidden update button, the user must confirm, and
        /// declining sets Cancel to keep the window open. Confirming aborts as OnCancelBtnClicked
        /// does but also shows a failed result. Cleanup runs whenever the window is allowed to
        /// close.
        /// </summary>
        private void ClosingWindow(CancelEventArgs e)
        {
            if (!UpdateButtonVisibility)
            {
                const MessageBoxResult result = MessageBoxResult.Yes;
                var messageBoxResult = MessageBox.Show(_window,
                                                       Resources.ASK_FOR_CANCEL,
                                                       Resources.PRODUCT_NAME,
                                                       MessageBoxButton.YesNo,
                                                       MessageBoxImage.Warning);
                if (messageBoxResult != result)
                {
                    e.Cancel = true;
                    return;
                }

                _progressCallback.Aborting = true;

                UpdateResultVisibility = true;

                UpdateResult = false;

                StateContext.Abort();
            }

            Cleanup();
        }

        public GalaSoft.MvvmLight.Command.RelayCommand DownloadBtnClickCommand => new GalaSoft.MvvmLight.Command.RelayCommand(OnDownloadBtnClick);

        private StateContext StateContext { get; set; }

        /// <summary>
        /// Opens the online download dialog. When it closes with true and yields a non-blank path,
        /// that path is loaded through BrowsePackageFile like any other selection.
        /// </summary>
        private void OnDownloadBtnClick()
        {
            var window = new OnlineDownloadWindow();
            var onlineDownloadVm = new FirmwareOnlineDownloadVM(window);
            onlineDownloadVm.Init();
            window.DataContext = onlineDownloadVm;

            window.Owner = _window;
            var result = window.ShowDialog();
            if (result == true)
            {
                var filePath = onlineDownloadVm.GetSelectedFirmwarePath();
                if (!string.IsNullOrWhiteSpace(filePath))
                    BrowsePackageFile(filePath);
            }
        }

        /// <summary>
        /// Releases the package and detaches from the EtherCAT view model's event before the base
        /// cleanup.
        /// </summary>
        public override void Cleanup()
        {
            _package?.Dispose();
            _package = null;

            if (ScannedECATSlaveVM != null)
                ScannedECATSlaveVM.SlaveInfoChanged -= OnSlaveInfoLoaded;

            base.Cleanup();
        }

        #endregion
    }
}
