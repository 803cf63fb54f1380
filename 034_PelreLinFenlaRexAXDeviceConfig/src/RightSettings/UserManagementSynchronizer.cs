/*
 * Synchronizes the user management page, reading its user management object, user and group list
 * models and linked rights page from private fields on each access. When the helper reports
 * runtime and user management at SP16 or later, Synchronize skips connection handling and
 * SynchronizeInternal just invokes the page's refresh button handler. Otherwise the base
 * connect-or-disconnect flow runs and uploads or downloads. After an upload, CheckActiveUser may
 * ask to activate a sole Administrator user and reconnect the device for it. IsActived holds the
 * outcome, and UploadActionRedo runs the page assembly's UploadAction through reflection as
 * another route.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.CommonUtilities;
using System;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    internal class UserManagementSynchronizer : RightSettingsSynchronizer
    {
        public bool IsActived { get; private set; }

        public UserManagementSynchronizer(Control control, IDeviceEditor editor) : base(control, editor)
        {
            // IsActived starts true and is left unchanged by a download.
            IsActived = true;
        }

        /// <summary>
        /// Builds the synchronizer without an editor; nothing in this class reads _editor.
        /// </summary>
        public UserManagementSynchronizer(Control control) : this(control, null) { }

        private IDeviceUserManagement UserMgmt => Reflection.GetPrivateFieldValue(_control, "_userMgmt") as IDeviceUserManagement;

        private ITreeTableModel GroupListModel => Reflection.GetPrivateFieldValue(_control, "_groupListModel") as ITreeTableModel;

        private ITreeTableModel UserListModel => Reflection.GetPrivateFieldValue(_control, "_userListModel") as ITreeTableModel;

        private Control RightsMgmtPage => Reflection.GetPrivateFieldValue(_control, "_rightsMgmtPage") as Control;

        public override bool HasData()
        {
            // Both lists must exist and each must hold at least one entry.
            return GroupListModel != null && GroupListModel.Sentinel.ChildCount > 0
                && UserListModel != null && UserListModel.Sentinel.ChildCount > 0;
        }

        public override void Synchronize(bool? isUpload = null)
        {
            // On SP16 or later the base toggle is bypassed, so this path never disconnects and
            // CompleteSynchronize does not run.
            if (RightSettingsPageHelper.Instance.AreRuntimeAndUserMgmtAtLeastSP16(_control))
            {
                _isUpload = isUpload;
                SynchronizeInternal();
            }
            else
            {
                base.Synchronize(isUpload);
            }
        }

        #region override methods

        protected override void Download()
        {
            UserMgmt?.Download();
        }

        protected override void Upload()
        {
            // After the device upload, both lists are refilled and the linked rights page, if any,
            // invalidates its groups.
            UserMgmt.Upload();
            Reflection.InvokePrivateMethod(UserListModel, "Refill");
            Reflection.InvokePrivateMethod(GroupListModel, "Refill");
            var rightsMgmtPage = RightsMgmtPage;
            if (rightsMgmtPage != null)
            {
                Reflection.InvokePrivateMethod(rightsMgmtPage, "InvalidateGroups");
            }
        }

        #endregion

        /// <summary>
        /// Lets other classes run Upload alone, without connection handling or the active user
        /// check.
        /// </summary>
        internal void UserMgmtUpload()
        {
            Upload();
        }

        internal bool UploadActionRedo(BindingFlags bindingFlags)
        {
            try
            {
                // The type is looked up by full name in the page's assembly; if it is absent, the
                // failure is logged and false is returned.
                var type = _control.GetType().Assembly.GetType("PELTELOR.ElreVia.DeviceCommunicationEditor.UploadAction");
                if (type == null)
                {
                    APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), "Failed to get type: PELTELOR.ElreVia.DeviceCommunicationEditor.UploadAction.");
                    return false;
                }

                // bindingFlags lets the caller reach a non-public constructor; the arguments go in
                // the order group list, user list, rights page, user management.
                var instance = Reflection.CreateInstance(type, bindingFlags, GroupListModel, UserListModel, RightsMgmtPage, UserMgmt);
                if (instance == null)
                {
                    APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), "Failed to create UploadAction class instance.");
                    return false;
                }

                // 执行Upload
                Reflection.InvokeMethod(instance, "Redo");
                return true;
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.ErrorFormat(this.ToTypeFullName(), "Failed to run UploadAction Redo: " + ex.Message);
                return false;
            }
        }

        protected override void SynchronizeInternal()
        {
            if (RightSettingsPageHelper.Instance.AreRuntimeAndUserMgmtAtLeastSP16(_control))
            {
                //不依赖RightsMgmt，直接触发刷新按钮实现更新。
                try
                {
                    // The wait cursor is reset in finally even when the click handler throws.
                    _control.Cursor = Cursors.WaitCursor;
                    Reflection.InvokePrivateMethod(_control, "_refreshButton_Click", new object(), EventArgs.Empty);
                    // IsActived mirrors the page's connection flag after the refresh.
                    IsActived = IsConnected;
                }
                finally
                {
                    _control.Cursor = Cursors.Default;
                }
            }
            else
            {
                if (_isUpload == null || _isUpload.Value)
                {
                    Upload();
                    IsActived = CheckActiveUser();
                }
                else
                {
                    Download();
                }
            }
        }

        #region private methods

        private bool CheckActiveUser()
        {
            try
            {
                // Only a list with exactly one user is checked; zero or several users count as
                // active.
                if (UserListModel.Sentinel.ChildCount != 1)
                {
                    return true;
                }
                var device = GetOnlineDevice();
                var currentUserName = RightSettingsPageHelper.GetOnlineUserName(device);
                var userName = (Reflection.GetPrivateFieldValue(UserListModel.Sentinel.GetChild(0), "_user") as IDeviceUser).Name;
                // For example, a sole user named Operator returns true, as does Administrator when
                // that is the logged-in user; a sole Administrator while another user is logged in
                // leads to the prompt.
                if (currentUserName == userName || userName != "Administrator")
                {
                    return true;
                }
                if (PromptResult.Yes == APEnvironment.MessageService.Prompt(Resource.RIGHT_SETTINGS_ACTIVE_USER_PROMPT, PromptChoice.YesNo, PromptResult.Yes, "Prompt_ActivateUserManagement"))
                {
                    // 确认激活Administrator用户
                    Download();
                    // A device without IOnlineDevice11 is left connected, yet the method still
                    // returns true.
                    if (device is IOnlineDevice11 device11)
                    {
                        IsConnected = false;
                        device11.ForceDisconnect();
                        if (device is IOnlineDevice19 device19)
                        {
                            device19.ResetLoggedOnUser();
                            // With IOnlineDevice19 the logged-on user is reset, the device is
                            // reconnected and the lists are uploaded again, so the page ends
                            // connected.
                            device.SharedConnect(_control);
                            Upload();
                            IsConnected = true;
                        }
                        else
                        {
                            // Otherwise the device stays force-disconnected with IsConnected
                            // false, and the page is cleared.
                            Reflection.InvokePrivateMethod(_control, "Clear");
                        }
                    }
                    return true;
                }
                else
                {
                    try
                    {
                        // On refusal the device is disconnected, errors are swallowed, the page is
                        // cleared and false is returned.
                        if (device != null && device.IsConnected)
                        {
                            device.SharedDisconnect(_control);
                        }

                        if (device != null)
                        {
                            IsConnected = device.IsConnected;
                        }
                    }
                    catch
                    {
                    }
                    Reflection.InvokePrivateMethod(_control, "Clear");
                    return false;
                }
            }
            catch (Exception)
            {
                // Any failure, such as a null list model or device user, counts as not active.
                return false;
            }
        }

        #endregion
    }
}
