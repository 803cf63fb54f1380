/*
 * Combines several rights-settings sub-pages (user management, an optional access-rights page and
 * symbol authorization) into one device editor page, showing one at a time as chosen in a combo
 * box. On Load it builds each sub-page from a type held by RightSettingsPageHelper, wraps it in a
 * delegate, keys the delegate in a dictionary by the page's runtime type and adds it to the combo
 * box. The sync button either synchronizes all pages with the online device or disconnects them.
 * The open, save and save-all buttons import or export either the selected page or all pages as
 * one compound file. The _isConnected flag, the dictionary and the combo box contents feed
 * UpdateControlStates, which recomputes button states after each action.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Localization;
using PelreLin.FenlaRex.AXDeviceConfig.Objects;
using PelreLin.FenlaRex.AXDeviceConfig.RightSettingCommonControlLib;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.CommonUtilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Interop;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/right_settings.htm")]
    internal partial class RightSettingsConfigPage : UserControl, ICustomizedEditorPage
    {
        #region Constructors

        /// <summary>
        /// The parent editor is stored before InitializeComponent so handlers can reach the device
        /// editor frame; the sub-pages are built later, in the Load handler.
        /// </summary>
        public RightSettingsConfigPage(RightSettingsEditor parent)
        {
            _settingsEditor = parent;

            InitializeComponent();
            
            this.Load += RightSettingsConfigPage_Load;
        }

        #endregion Constructors

        #region Properties
        public string PageName
        {
            get { return Resource.RIGHT_SETTINGS_PAGE_NAME; }
        }
        public Icon Icon
        {
            get { return null; }
        }
        public Control Control
        {
            get { return this; }
        }
        public bool HasOnlineMode
        {
            get { return true; }
        }
        public string PageIdentifier
        {
            get { return "RightSettingsPage"; }
        }
        /// <summary>
        /// Empty, so a reload request leaves the loaded sub-pages and their data unchanged.
        /// </summary>
        public void Reload()
        {
        }
        /// <summary>
        /// Returns null when InitializeUIElements added no entry for the user management type, for
        /// example before Load has run.
        /// </summary>
        public UserManagementPageDelegate UserManagementCtrl
        {
            get
            {
                if (!_rightSettingsCtrlDelegateDict.ContainsKey(RightSettingsPageHelper.UserManagementPageType))
                    return null;

                return _rightSettingsCtrlDelegateDict[RightSettingsPageHelper.UserManagementPageType] as UserManagementPageDelegate;
            }
        }

        public RightsManagementPageDelegate RightManagementCtrl
        {
            get
            {
                // The type is checked for null before the lookup because Dictionary.ContainsKey
                // throws on a null key; the entry is also absent when ShowAccessRightsPage is off,
                // or until the delayed insert in InitializeUIElements has run.
                if ((RightSettingsPageHelper.RightsManagementPageType == null) ||
                    (!_rightSettingsCtrlDelegateDict.ContainsKey(RightSettingsPageHelper.RightsManagementPageType)))
                    return null;

                return _rightSettingsCtrlDelegateDict[RightSettingsPageHelper.RightsManagementPageType] as RightsManagementPageDelegate;
            }
        }

        public SymbolAuthorizationPageDelegate SymbolAuthManagementCtrl
        {
            get
            {
                // Null when the symbol authorization delegate has not been created.
                if (!_rightSettingsCtrlDelegateDict.ContainsKey(RightSettingsPageHelper.SymbolSetAuthorizationPageType))
                    return null;

                return _rightSettingsCtrlDelegateDict[RightSettingsPageHelper.SymbolSetAuthorizationPageType] as SymbolAuthorizationPageDelegate;
            }
        }
        #endregion Properties

        #region Event Handlers

        private void RightSettingsConfigPage_Load(object sender, EventArgs e)
        {
            // If the helper does not report this device's page as ready, no sub-pages are created,
            // the combo box stays empty and the buttons keep their designer defaults.
            if (!this.IsReady())
                return;

            // UI elements come first so UpdateControlStates finds a selected item;
            // InitializeService sets _onlineDevice, which the open handler and the timer read.
            InitializeUIElements();

            InitializeService();

            UpdateControlStates();
        }

        #endregion Event Handlers
       
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Unsubscribes from the logout event so the online device no longer calls into this
            // page once its handle is gone.
            if(_onlineDevice != null)
                _onlineDevice.AfterDeviceLogout -= OnlineDevice_AfterDeviceLogout;

            base.OnHandleDestroyed(e);
        }

        private void OnlineDevice_AfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            // A logout on the device side clears the flag, so the sync button shows unchecked and
            // the open and save-all states are recomputed.
            _isConnected = false;

            UpdateControlStates();
        }

        #region ToolStrip Events

        private void SyncButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The tool strip is disabled during the operation to block re-entry; the finally
                // block restores it and the cursor even when the handler returns early from the
                // catch.
                Cursor = Cursors.WaitCursor;
                toolStrip.Enabled = false;

                if (_isConnected)
                    Disconnect();
                else
                    Synchronize();
            }
            catch (Exception exc)
            {
                // Cancellation, and login failures marked to be handled silently, end without an
                // error message.
                if (exc is OperationCanceledException || exc is CancelledByUserException)
                    return;

                if (exc is InteractiveLoginFailedException && ((InteractiveLoginFailedException)exc).ShouldBeHandledSilently)
                    return;

                APEnvironment.Engine.MessageService.Error(exc.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
                toolStrip.Enabled = true;
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            (rightSelectionCbx.SelectedItem as RightSettingsControlDelegate)?.Save();
        }

        /// <summary>
        /// Exports every page into one file through CompondRightsConfigWriter, which receives this
        /// page and can therefore reach the three delegate properties.
        /// </summary>
        private void SaveAllButton_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog fileDialog = new SaveFileDialog();
                fileDialog.InitialDirectory = RightSettingsPageHelper.Instance.BrowserFolder;
                fileDialog.Title = Resource.SAVE_DIALOG_CAPTION;
                fileDialog.DefaultExt = GetDefaultExt();
                // With SP16 this yields the resource caption followed by "(*.rsu2)|*.rsu2";
                // otherwise the rsu pattern is used.
                fileDialog.Filter = string.Format("{0} {1}", Resource.DEVICE_ACCESS_CONTROL_MGMT_FILES, GetFilter());

                if (fileDialog.ShowDialog(Control) != DialogResult.OK)
                    return;

                // The chosen folder is remembered in the shared helper so the next save or open
                // dialog starts there.
                RightSettingsPageHelper.Instance.BrowserFolder = Path.GetDirectoryName(fileDialog.FileName);

                Control.Cursor = Cursors.WaitCursor;
                var exporter = new CompondRightsConfigWriter(this);
                exporter.Write(fileDialog.FileName);
            }
            catch (Exception exc)
            {
                APEnvironment.Engine.MessageService.Error(exc.Message);
            }
            finally
            {
                Control.Cursor = Cursors.Default;
            }

        }

        //Before runtime and user management SP16, the file extension is rsu;
        //From SP16 on, the file extension is rsu2.
        private string GetFilter()
        {
            // The result follows from AreRuntimeAndUserMgmtAtLeastSP16, which inspects the user
            // management delegate in the combo box.
            if (!AreRuntimeAndUserMgmtAtLeastSP16())
                return "(*.rsu)|*.rsu";
            else
                return "(*.rsu2)|*.rsu2";
        }

        private string GetDefaultExt()
        {
            if (!AreRuntimeAndUserMgmtAtLeastSP16())
                return "rsu";
            else
                return "rsu2";
        }

        /// <summary>
        /// Decides by the first user management delegate in the combo box; if there is none it
        /// returns false, so the older rsu format is chosen.
        /// </summary>
        private bool AreRuntimeAndUserMgmtAtLeastSP16()
        {
            foreach (var item in rightSelectionCbx.Items)
            {
                if(item is UserManagementPageDelegate)
                    return RightSettingsPageHelper.Instance.AreRuntimeAndUserMgmtAtLeastSP16(((UserManagementPageDelegate)item).Control);
            }

            return false;
        }

        private void OpenButton_Click(object sender, EventArgs e)
        {
            // Import needs the online device found by InitializeService; without it the button
            // does nothing.
            if (_onlineDevice == null)
                return;

            OpenFileDialog fileDialog = null;
            // While connected with user management selected, only single-page dum2 files are
            // offered; otherwise the filter lists the compound format plus the selected page's own
            // format.
            if(_onlineDevice.IsConnected && rightSelectionCbx.SelectedItem is UserManagementPageDelegate)
            {
                fileDialog = new OpenFileDialog {
                    DefaultExt = "dum2",
                    Filter = Resource.DEVICE_USER_MGMT_FILES + " (*.dum2)|*.dum2"
                };
            }
            else
            {
                fileDialog = new OpenFileDialog
                {
                    DefaultExt = GetDefaultExt(),
                    Filter = GetFileDlgFilter(rightSelectionCbx.SelectedItem as RightSettingsControlDelegate)
                };
            }
            

            new Guid("{538CB30A-6CA7-4635-B89E-0218AE13E16E}");
            fileDialog.InitialDirectory = RightSettingsPageHelper.Instance.BrowserFolder;
            fileDialog.FilterIndex = 0;
            if (fileDialog.ShowDialog() != DialogResult.OK)
                return;

            RightSettingsPageHelper.Instance.BrowserFolder = Path.GetDirectoryName(fileDialog.FileName);

            // The extension without its dot is compared case-insensitively with the compound
            // default. Example: with SP16, "Config.RSU2" gives "RSU2" against "rsu2", so the
            // compound reader runs, while a .dsm file goes to the selected page's Load.
            if(String.Compare(Path.GetExtension(fileDialog.FileName).Substring(1),GetDefaultExt(),true) == 0)
            {
                //Check if the object model is null or empty for all pages not only current page
                if (_rightSettingsCtrlDelegateDict.Values.All(ctrlDelegate=>ctrlDelegate.IsObjectModelNullOrEmpty) ||
                    APEnvironment.MessageService.Prompt(Resource.PROMPT_OVERWRIGHT_CONFIGURATION, PromptChoice.YesNo, PromptResult.No, 
                    "Prompt_OverwriteConfiguration") == PromptResult.Yes)
                {
                    CompondRightsConfigReader importer = new CompondRightsConfigReader(this);
                    try
                    {
                        toolStrip.Enabled = false;
                        importer.Read(fileDialog.FileName);
                    }
                    catch (Exception exc)
                    {
                        APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), exc.Message);
                        APEnvironment.MessageService.Error(exc.Message, "Error_LoadingFromDiskFailed");
                    }
                    finally
                    {
                        toolStrip.Enabled = true;
                    }
                }

            }else
            {
                try
                {
                    toolStrip.Enabled = false;
                    (rightSelectionCbx.SelectedItem as RightSettingsControlDelegate)?.Load(fileDialog.FileName);
                }
                catch (TargetInvocationException ex)
                {
                    // For a TargetInvocationException the inner exception's message is logged and
                    // shown when present, because it carries the actual cause.
                    string message = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                    APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), message);
                    APEnvironment.MessageService.Error(message, "Error_LoadingFromDiskFailed");
                }
                catch (Exception exc)
                {
                    APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), exc.Message);
                    APEnvironment.MessageService.Error(exc.Message, "Error_LoadingFromDiskFailed");
                }
                finally
                {
                    toolStrip.Enabled = true;
                }
            }
           
            // Runs after both branches, also when the overwrite prompt was declined or the import
            // failed.
            UpdateControlStates();
        }
       
        /// <summary>
        /// The filter always starts with the compound entry; the page's own format is appended by
        /// matching the control's runtime type. Example: the symbol page with SP16 gives
        /// "&lt;compound&gt; (*.rsu2)|*.rsu2|&lt;symbol&gt; (*.dsm)|*.dsm". Other types get only
        /// the compound entry.
        /// </summary>
        private string GetFileDlgFilter(RightSettingsControlDelegate rightSettingCtrlDelegate)
        {
            string stResult = string.Format("{0} {1}", Resource.DEVICE_ACCESS_CONTROL_MGMT_FILES, GetFilter());
            if (rightSettingCtrlDelegate.Control.GetType() == RightSettingsPageHelper.UserManagementPageType)
            {
                stResult += string.Format("|{0} {1}", Resource.DEVICE_USER_MGMT_FILES, rightSettingCtrlDelegate is UserManagementPageDelegate && RightSettingsPageHelper.Instance.AreRuntimeAndUserMgmtAtLeastSP16(((UserManagementPageDelegate)rightSettingCtrlDelegate).Control) ? "(*.dum2)|*.dum2" : "(*.dum)|*.dum");
                return stResult;
            }else if (rightSettingCtrlDelegate.Control.GetType() == RightSettingsPageHelper.RightsManagementPageType)
            {
                stResult += string.Format("|{0} {1}", Resource.DEVICE_RIGHT_MGMT_FILES, "(*.drm)|*.drm");
                return stResult;
            }else if(rightSettingCtrlDelegate.Control.GetType() == RightSettingsPageHelper.SymbolSetAuthorizationPageType)
            {
                stResult += string.Format("|{0} {1}", Resource.DEVICE_SYMB_MGMT_FILES, "(*.dsm)|*.dsm");
                return stResult;
            }
            else
                return stResult;
        }

        private void RightSelectionCbx_SelectedIndexChanged(object sender, EventArgs e)
        {
            RightSettingsControlDelegate ctrl = rightSelectionCbx.SelectedItem as RightSettingsControlDelegate;

            // All sub-pages are fill-docked in this control, so every one is hidden and only the
            // selected page is shown.
            rightSelectionCbx.Items.OfType<RightSettingsControlDelegate>().ToList()
                .ForEach(i => { i.Control.Visible = false; });

            ctrl.Control.Visible = true;

            UpdateControlStates();
        }

        private void UpdateTimerTick(object sender, EventArgs e)
        {
            // Polled every 500 ms by the designer timer; a null name hides the user caption, the
            // name label and their separator, while a name shows all three.
            var name = RightSettingsPageHelper.GetOnlineUserName(_onlineDevice);
            if (name == null)
            {
                deviceUserLabel.Visible = false;
                onlineUserLabel.Visible = false;
                toolStripSeparator.Visible = false;
            }
            else
            {
                deviceUserLabel.Visible = true;
                onlineUserLabel.Visible = true;
                toolStripSeparator.Visible = true;
                onlineUserLabel.Text = name;
            }
        }

        #endregion ToolStrip Events
       
        #region Members

        private bool IsReady()
        {
            //Exit if the control has been disposed
            if (this.IsDisposed)
                return false;

            // The device's object GUID is the key the helper uses to report whether this page may
            // be set up.
            var deviceObject = _settingsEditor.DeviceEditorFrame.GetDeviceObject(false);
            return RightSettingsPageHelper.Instance.IsDeviceRightSettingsPageReady(deviceObject.MetaObject.ObjectGuid);
        }

        private void InitializeUIElements()
        {
            UserManagementPageDelegate delegateCtrl;
            // Sub-pages are built only when the user management page type is known; the other two
            // pages are linked to its control.
            if (RightSettingsPageHelper.UserManagementPageType != null)
            {
                delegateCtrl = CreateUserManagementPageDelegate();
                _rightSettingsCtrlDelegateDict.Add(delegateCtrl.Control.GetType(), delegateCtrl);
                rightSelectionCbx.Items.Add(delegateCtrl);

                if (OptionsHelper.ShowAccessRightsPage)
                {
                    // The access-rights page is created after a 500 ms delay via BeginInvoke and
                    // inserted at index 1, between user management and symbol pages; until then
                    // RightManagementCtrl returns null. The disposed check covers a page closed
                    // during the delay.
                    this.BeginInvoke((Action)(async () =>
                    {
                        await Task.Delay(500);
                        if (this.IsDisposed)
                            return;
                        var delegate2Ctrl = CreateRightsManagementPageDelegate(delegateCtrl);
                        _rightSettingsCtrlDelegateDict.Add(delegate2Ctrl.Control.GetType(), delegate2Ctrl);
                        rightSelectionCbx.Items.Insert(1, delegate2Ctrl);
                    }));
                }

                var delegate3Ctrl = CreateSymbolAuthorizationPageDelegate(delegateCtrl);
                // Dictionary.Add throws on a duplicate key, so each page type can be registered
                // only once.
                _rightSettingsCtrlDelegateDict.Add(delegate3Ctrl.Control.GetType(), delegate3Ctrl);
                rightSelectionCbx.Items.Add(delegate3Ctrl);

                // Selecting index 0 raises SelectedIndexChanged, which makes the user management
                // page the visible one.
                rightSelectionCbx.SelectedIndex = 0;
            }

            // Keeps the tool strip in front of the sub-page controls, which were added to Controls
            // after it.
            toolStrip.BringToFront();
        }

        private void InitializeService()
        {
            // Without a device object, _onlineDevice stays null and the open button does nothing.
            var deviceObject = _settingsEditor.DeviceEditorFrame.GetDeviceObject(false);
            if (deviceObject == null)
                return;

            try
            {
                // Any lookup failure is swallowed; the cast gives null when the online device does
                // not implement IOnlineDevice5, and no logout handler is attached.
                _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice5;
                if(_onlineDevice != null)
                    _onlineDevice.AfterDeviceLogout += OnlineDevice_AfterDeviceLogout;
            }
            catch { }
        }

        private UserManagementPageDelegate CreateUserManagementPageDelegate()
        {
            // The communication editor from GetCommunication is passed as the initialization
            // argument and may be null.
            return CreatePageDelegate<UserManagementPageDelegate>(RightSettingsPageHelper.UserManagementPageType, GetCommunication());
        }

        private RightsManagementPageDelegate CreateRightsManagementPageDelegate(UserManagementPageDelegate userManagementPage)
        {
            // The user management control is passed as an extra argument; the two pages are then
            // linked through a method invoked by name before the rights page is initialized, and
            // that order is kept.
            var delegateCtrl = CreatePageDelegate<RightsManagementPageDelegate>(RightSettingsPageHelper.RightsManagementPageType, GetCommunication(), userManagementPage.Control);
			if(userManagementPage != null)
					userManagementPage.Control?.InvokePrivateMethod("SetRightsManagementPage", delegateCtrl.Control);
            delegateCtrl?.Control?.InvokePrivateMethod("InitializeRightsManagement");
            return delegateCtrl;
        }

        private SymbolAuthorizationPageDelegate CreateSymbolAuthorizationPageDelegate(UserManagementPageDelegate userManagementPage)
        {
            // The symbol page is given the communication editor's device editor frame together
            // with the user management control.
            return CreateSymbolPageDelegate<SymbolAuthorizationPageDelegate>(RightSettingsPageHelper.SymbolSetAuthorizationPageType, GetCommunication().DeviceEditorFrame, userManagementPage.Control);
        }

        private T CreatePageDelegate<T>(Type pageType, params object[] args)
            where T : RightSettingsControlDelegate
        {
            // The page type is created through its parameterless constructor; the delegate type T
            // is then constructed with the page and this editor.
            UserControl userMangmentPage = Activator.CreateInstance(pageType) as UserControl;

            userMangmentPage.Dock = DockStyle.Fill;
            userMangmentPage.AutoSize = true;

            T usrCtrlDelegate = Activator.CreateInstance(typeof(T), userMangmentPage, _settingsEditor) as T;
            usrCtrlDelegate.Initialize(args);
            // The sub-page's own tool strip is hidden because this page's tool strip acts for all
            // sub-pages.
            usrCtrlDelegate.HideToolStrip();
            // Each page is added to this control, where visibility switching in
            // RightSelectionCbx_SelectedIndexChanged decides which one shows.
            this.Controls.Add(userMangmentPage);

            return usrCtrlDelegate;
        }

        /// <summary>
        /// Same steps as CreatePageDelegate, but initialization goes through
        /// SymbolSetAuthorizationInitialize.
        /// </summary>
        private T CreateSymbolPageDelegate<T>(Type pageType, params object[] args)
            where T : RightSettingsControlDelegate
        {
            UserControl userMangmentPage = Activator.CreateInstance(pageType) as UserControl;

            userMangmentPage.Dock = DockStyle.Fill;
            userMangmentPage.AutoSize = true;

            T usrCtrlDelegate = Activator.CreateInstance(typeof(T), userMangmentPage, _settingsEditor) as T;
            usrCtrlDelegate.SymbolSetAuthorizationInitialize(args);
            usrCtrlDelegate.HideToolStrip();
            this.Controls.Add(userMangmentPage);

            return usrCtrlDelegate;
        }

        private void Synchronize()
        {
            RightSettingsConflictOptionViewModel dataModel = null;
            // If any page already holds data, a dialog asks which parts to upload, showing options
            // only for pages that have data; without data the model stays null and each
            // Synchronize receives null.
            if (_rightSettingsCtrlDelegateDict.Values.Any(i => i.Synchronizer.HasData()))
            {
               dataModel = new RightSettingsConflictOptionViewModel
                    {
                        IsUserAndGroupVisible = UserManagementCtrl != null && UserManagementCtrl.Synchronizer.HasData(),
                        IsAccessRightVisible = RightManagementCtrl != null && RightManagementCtrl.Synchronizer.HasData(),
                        IsSymbolRightVisible = SymbolAuthManagementCtrl != null && SymbolAuthManagementCtrl.Synchronizer.HasData()
                    };
                var dlg = new RightSettingsConflictOptionDialog
                {
                    DataContext = dataModel
                };
                // Owning the WPF dialog by the main frame's handle keeps it modal above the
                // application window.
                new WindowInteropHelper(dlg).Owner = SystemInstances.FrameForm.Handle;

                var res = dlg.ShowDialog();

                // Closing or cancelling the dialog aborts before anything is synchronized.
                if (!res.HasValue || !res.Value)
                    return;
            }

            var userSynchronizer = UserManagementCtrl?.Synchronizer as UserManagementSynchronizer;
            userSynchronizer?.Synchronize(dataModel?.IsUserAndGroupUpload);

            // User management is synchronized first; if its synchronizer is missing or not active
            // afterwards, the other pages are skipped and _isConnected keeps its value.
            if (userSynchronizer == null || !userSynchronizer.IsActived)
                return;

            RightManagementCtrl?.Synchronizer.Synchronize(dataModel?.IsAccessRightUpload);
            SymbolAuthManagementCtrl?.Synchronizer.Synchronize(dataModel?.IsSymbolRightUpload);

            // The flag mirrors the device's real connection state rather than assuming success.
            _isConnected = _onlineDevice != null ? _onlineDevice.IsConnected : false;
            UpdateControlStates();
        }

        private void Disconnect()
        {
            try
            {
                // The loop sits inside the try, so an exception from one page skips the remaining
                // pages; the flag is cleared regardless.
                foreach (var ctrl in _rightSettingsCtrlDelegateDict.Values)
                {
                    ctrl.Synchronizer.Disconnect();
                }
            }
            catch { }

            _isConnected = false;
            UpdateControlStates();
        }

        private void UpdateControlStates()
        {
            // Returns early while no page is selected, e.g. when IsReady stopped setup.
            if (rightSelectionCbx == null || this.IsDisposed)
                return;

            var ctrl = rightSelectionCbx.SelectedItem as RightSettingsControlDelegate;
            if (ctrl == null)
                return;

            syncButton.CheckState = _isConnected ? CheckState.Checked : CheckState.Unchecked;
            // Open is enabled while disconnected, or when user management on SP16 is selected.
            openButton.Enabled = (rightSelectionCbx.SelectedItem is UserManagementPageDelegate &&
                        RightSettingsPageHelper.Instance.AreRuntimeAndUserMgmtAtLeastSP16(((UserManagementPageDelegate)rightSelectionCbx.SelectedItem).Control)||
                        !_isConnected);
            saveButton.Enabled = ctrl != null && ctrl.Synchronizer.HasData();
            bool isAnyPageHasData = rightSelectionCbx.Items.OfType<RightSettingsControlDelegate>().Any(i => i.Synchronizer.HasData());
            // Save-all needs at least one page with data; with SP16 the sync button must also be
            // checked.
            saveAllButton.Enabled = (AreRuntimeAndUserMgmtAtLeastSP16() ? (isAnyPageHasData && syncButton.CheckState.Equals(CheckState.Checked)) : isAnyPageHasData);
            
        }

        /// <summary>
        /// Returns null when there is no device object or the helper finds no communication editor
        /// for its GUID.
        /// </summary>
        private ICommunicationEditor GetCommunication()
        {
            var deviceObject = _settingsEditor.DeviceEditorFrame.GetDeviceObject(false);
            if (deviceObject == null)
                return null;

            if (!RightSettingsPageHelper.Instance.TryFindCommunicationEditor(deviceObject.MetaObject.ObjectGuid, out ICommunicationEditor result))
                return null;

            return result;
        }
        #endregion Members

        #region Data Members
        /// <summary>
        /// Set by Synchronize from the device's IsConnected, cleared by Disconnect and by the
        /// logout handler.
        /// </summary>
        private bool _isConnected;

        /// <summary>
        /// Keyed by the runtime type of each sub-page control, the same types the properties use
        /// for their lookups.
        /// </summary>
        private readonly Dictionary<Type, RightSettingsControlDelegate> _rightSettingsCtrlDelegateDict = new Dictionary<Type, RightSettingsControlDelegate>();
        private readonly RightSettingsEditor _settingsEditor;

        private IOnlineDevice5 _onlineDevice;
        #endregion Data Members
    }
}
