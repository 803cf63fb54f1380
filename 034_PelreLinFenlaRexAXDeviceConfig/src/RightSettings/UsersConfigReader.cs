/*
 * Loads a user-management backup into the host's rights-management control, picking one of two
 * readers by whether runtime and user management are at least SP16. The older reader builds the
 * host assembly's LoadFromDiscAction by reflection from models taken off the control, runs its
 * Redo, then resets the control's change flag and refreshes its states. The SP16 reader asks for a
 * backup password, imports the file through IDeviceUserManagement4, connects to the online device
 * when no connection exists, and pushes the data through a UserManagementSynchronizer,
 * disconnecting afterwards. Both readers show an open-file dialog when no file name is given.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using System;
using System.IO;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    /// <summary>
    /// Callers get the SP16 reader only when the helper reports both runtime and user management at
    /// SP16 or later; otherwise they get the base reader for .dum files.
    /// </summary>
    internal static class UsersConfigReaderFactory
    {
        internal static UsersConfigReader Create(Control control)
        {
            var runtimeAndUtilityManagementAtLeastSP16 = RightSettingsPageHelper.Instance.AreRuntimeAndUserMgmtAtLeastSP16(control);
            if (!runtimeAndUtilityManagementAtLeastSP16)
            {
                return new UsersConfigReader(control);
            }
            return new UsersConfigReaderSP16(control);
        }
    }

    /// <summary>
    /// Base reader for .dum files; subclasses override the extension and filter properties so
    /// TryOpenFile shows the matching file type.
    /// </summary>
    internal class UsersConfigReader : ConfigReader
    {
        private readonly object _groupListModel;
        private readonly object _userListModel;
        private readonly UserControl _rightsMgmtPage;
        protected readonly IDeviceUserManagement _userMgmt;


        /// <summary>
        /// The group model, user model, rights page and user-management object are read from the
        /// control's private fields by name once, at construction, and reused for every load.
        /// </summary>
        internal UsersConfigReader(Control control) : base(control)
        {
            _groupListModel = Reflection.GetPrivateFieldValue(control, "_groupListModel");
            _userListModel = Reflection.GetPrivateFieldValue(control, "_userListModel");
            _rightsMgmtPage = Reflection.GetPrivateFieldValue(control, "_rightsMgmtPage") as UserControl;
            _userMgmt = PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateFieldValue(control, "_userMgmt") as IDeviceUserManagement;
        }

        public override string FileName => "UserManagement.dum";

        protected virtual string USER_FILE_EXT => "dum";

        protected virtual string USER_MGMT_FILE_FILTER => Resource.DEVICE_USER_MGMT_FILES + " (*.dum)|*.dum";

        public override bool Read(string fileName)
        {
            // A non-blank name skips the dialog; a blank name opens it, and cancelling or picking
            // nothing returns false before anything is loaded.
            if (string.IsNullOrWhiteSpace(fileName) && !TryOpenFile(ref fileName))
            {
                return false;
            }
            if (!LoadFromDisk(fileName))
            {
                return false;
            }

            // The control's _bChanged flag is reset and its states refreshed only after a
            // successful load; a failed load leaves both as they were.
            PelreLin.FenlaRex.CommonUtilities.Reflection.SetPrivateFieldValue(Control, "_bChanged", false);
            UpdateControlStates();

            return true;
        }

        /// <summary>
        /// Opens in the shared BrowserFolder and stores the chosen file's folder back there, so the
        /// next load or save dialog starts where this one ended. Returns false on cancel or when
        /// the chosen name is blank.
        /// </summary>
        protected bool TryOpenFile(ref string fileName)
        {
            var dialog = new OpenFileDialog
            {
                DefaultExt = USER_FILE_EXT,
                Filter = USER_MGMT_FILE_FILTER,
                InitialDirectory = RightSettingsPageHelper.Instance.BrowserFolder,
                FilterIndex = 0,
                Title = Resource.RIGHT_SETTINGS_LOAD_DIALOG_TITLE
            };
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            RightSettingsPageHelper.Instance.BrowserFolder = Path.GetDirectoryName(dialog.FileName);
            fileName = dialog.FileName;

            return !string.IsNullOrWhiteSpace(fileName);

        }

        /// <summary>
        /// LoadFromDiscAction is looked up in the assembly that defines the control's own type. Its
        /// constructor arguments are passed in this fixed order: group model, user model, rights
        /// page, user management, file name.
        /// </summary>
        private bool LoadFromDisk(string fileName)
        {
            var controlType = this.Control.GetType();
            var assembie = controlType.Assembly;
            var loadFromDiscActionType = assembie.GetType("PELTELOR.ElreVia.DeviceCommunicationEditor.LoadFromDiscAction");
            if (loadFromDiscActionType == null)
            {
                APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), $"Failed to get type: PELTELOR.ElreVia.DeviceCommunicationEditor.LoadFromDiscAction.");
                return false;
            }
            var loadFromDiscAction = Reflection.CreateInstance(loadFromDiscActionType, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public,
                new object[]
                {
                    _groupListModel,
                    _userListModel,
                    _rightsMgmtPage,
                    _userMgmt,
                    fileName
                });
            if (loadFromDiscAction == null)
            {
                APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), $"Failed to create LoadFromAction class instance.");
                return false;
            }
            // Redo performs the load; reaching this line without an exception makes the method
            // return true.
            Reflection.InvokeMethod(loadFromDiscAction, "Redo", new object[0]);
            return true;
        }

        protected void UpdateControlStates()
        {
            Reflection.InvokePrivateMethod(Control, "UpdateControlStates");
        }
    }

    /// <summary>
    /// Reader for .dum2 backups that also needs a password and a device connection to apply the
    /// imported data.
    /// </summary>
    internal class UsersConfigReaderSP16 : UsersConfigReader
    {
        /// <summary>
        /// A new token is made for each Read and passed to both SharedConnect and SharedDisconnect,
        /// so both calls use the same owner.
        /// </summary>
        private object _owner;
        private IOnlineDevice5 _onlineDevice = null;

        internal UsersConfigReaderSP16(Control control) : base(control)
        {
            
        }


        public override string FileName => "UserManagement.dum2";

        protected override string USER_FILE_EXT => "dum2";

        protected override string USER_MGMT_FILE_FILTER => Resource.DEVICE_USER_MGMT_FILES + " (*.dum2)|*.dum2";

        /// <summary>
        /// Read from the control's _onlineDevice field on first use and cached; Read clears the
        /// cache at its start and end, so each call looks the device up again.
        /// </summary>
        private IOnlineDevice5 OnlineDevice { get => _onlineDevice ?? (_onlineDevice = PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateFieldValue(Control, "_onlineDevice") as IOnlineDevice5); }

        private bool IsConnected
        {
            get
            {
                return this.OnlineDevice != null && this.OnlineDevice.IsConnected;
            }
        }

        public override bool Read(string fileName)
        {
            var success = false;
            _onlineDevice = null;
            _owner = new object();
            var oldCursor = Cursor.Current;
            try
            {
                if (string.IsNullOrWhiteSpace(fileName) && !TryOpenFile(ref fileName))
                {
                    return false;
                }

                object enterBackupPasswordDialog;
                if (!InputPassword(out enterBackupPasswordDialog))
                {
                    return false;
                }

                // The wait cursor covers connecting, importing and uploading; the finally block
                // restores the cursor saved earlier.
                Control.Cursor = Cursors.WaitCursor;
                // Connect returns true only when this call opened the connection itself; when one
                // already existed it returns false, so the finally block leaves that connection
                // open.
                success = Connect();
                Control.Cursor = Cursors.WaitCursor;

                // The backup is imported before the upload, so the synchronizer pushes the data
                // just restored.
                RestoreBackup(fileName, enterBackupPasswordDialog);
                // UploadUserManagement returns true only on the path where it connected itself,
                // which also sets success so the finally block disconnects.
                if (UploadUserManagement())
                {
                    success = true;
                }

            }
            catch (CancelledByUserException)
            {
                // A user cancel clears the control and refreshes its states, then continues to the
                // final return true.
                Reflection.InvokePrivateMethod(Control, "Clear");
                UpdateControlStates();
            }
            catch (Exception e)
            {
                // Any other failure is shown under the Error_LoadingBackupFromDiskFailed key, the
                // control is cleared and false is returned.
                APEnvironment.MessageService.Error(e.Message, "Error_LoadingBackupFromDiskFailed");
                Reflection.InvokePrivateMethod(Control, "Clear");
                UpdateControlStates();
                return false;
            }
            finally
            {
                Control.Cursor = oldCursor;
                try
                {
                    // Disconnects only when success is set and a connection is open; errors while
                    // disconnecting are swallowed, so they cannot replace the method's result.
                    if (success && this.IsConnected)
                    {
                        this.OnlineDevice?.SharedDisconnect(_owner);
                    }
                }
                catch (Exception)
                {

                }
                if (success)
                {
                    UpdateControlStates();
                }
                _onlineDevice = null;
            }
            // Reached after a normal run or a user cancel; cancelling the file or password dialog
            // returns false from inside the try.
            return true;
        }

        private bool UploadUserManagement()
        {
            // Without an established connection the upload first connects and gives up with false
            // if that fails; after a successful upload the control is cleared.
            if (!RightSettingsPageHelper.Instance.GetConnectionEstablished(Control))
            {
                this.OnlineDevice?.SharedConnect(_owner);
                if (!this.IsConnected)
                {
                    return false;
                }
                var synchronizer = new UserManagementSynchronizer(Control);
                synchronizer.UploadActionRedo(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                Reflection.InvokePrivateMethod(Control, "Clear");
                return true;
            }
            else
            {
                // With a connection already established, the upload runs over it and returns
                // false, so success is not set on this path.
                var synchronizer = new UserManagementSynchronizer(Control);
                synchronizer.UploadActionRedo(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                return false;
            }
        }

        private bool Connect()
        {
            if (!RightSettingsPageHelper.Instance.GetConnectionEstablished(Control))
            {
                this.OnlineDevice?.SharedConnect(_owner);
                return this.IsConnected;
            }
            return false;
        }

        /// <summary>
        /// True only when the helper could build the password dialog and the user closed it with
        /// OK; the dialog object is passed on so RestoreBackup can read its Password.
        /// </summary>
        private bool InputPassword(out object enterBackupPasswordDialog)
        {
            return RightSettingsPageHelper.Instance.TryInitEnterBackupPasswordDialog(Control, Resource.RIGHT_SETTINGS_UM_RESTORE_BACKUP, out enterBackupPasswordDialog) && (enterBackupPasswordDialog as Form).ShowDialog(Control) == DialogResult.OK;
        }

        /// <summary>
        /// Imports the file through IDeviceUserManagement4, taking the password from the dialog's
        /// non-public Password property.
        /// </summary>
        private void RestoreBackup(string fileName, object enterBackupPasswordDialog)
        {
            ((IDeviceUserManagement4)(object)_userMgmt).ImportUserManagement(
                (string) PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateProperty(enterBackupPasswordDialog, "Password"),
                fileName);
        }
    }
}
