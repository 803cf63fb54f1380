// Written for this build: 034's helper of the right settings page (not shipped; only the members its callers use): the
// host's access-control page types it has seen, the communication editors of the device editors, the page's folder,
// the online user name, and the calls into the host's user management page that the page makes by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class RightSettingsPageHelper
    {
        private static readonly Lazy<RightSettingsPageHelper> s_instance = new Lazy<RightSettingsPageHelper>(() => new RightSettingsPageHelper());

        private readonly Dictionary<Guid, ICommunicationEditor> _communicationEditors = new Dictionary<Guid, ICommunicationEditor>();

        public static RightSettingsPageHelper Instance => s_instance.Value;

        /// <summary>The host's user management page type, once a device editor showed it.</summary>
        public static Type UserManagementPageType { get; set; }

        /// <summary>The host's rights management page type, once a device editor showed it.</summary>
        public static Type RightsManagementPageType { get; set; }

        /// <summary>The host's symbol set authorization page type, once a device editor showed it.</summary>
        public static Type SymbolSetAuthorizationPageType { get; set; }

        /// <summary>The folder the page's open and save dialogs start in (the last one chosen).</summary>
        public string BrowserFolder { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>The name of the user logged in on the device; null when there is no connected device.</summary>
        public static string GetOnlineUserName(IOnlineDevice device)
        {
            if (device == null || !device.IsConnected)
            {
                return null;
            }
            return GetMember(device, "UserName") as string ?? GetMember(device, "CurrentUser") as string;
        }

        /// <summary>Keeps the communication editor of the device editor of the object.</summary>
        public void CacheCommunicationEditor(Guid objectGuid, ICommunicationEditor communicationEditor)
        {
            if (communicationEditor == null)
            {
                _communicationEditors.Remove(objectGuid);
                return;
            }
            _communicationEditors[objectGuid] = communicationEditor;
        }

        public bool TryFindCommunicationEditor(Guid objectGuid, out ICommunicationEditor communicationEditor)
        {
            return _communicationEditors.TryGetValue(objectGuid, out communicationEditor);
        }

        /// <summary>Ready once the device editor of the object showed its user management page (its communication editor is known).</summary>
        public bool IsDeviceRightSettingsPageReady(Guid objectGuid)
        {
            return UserManagementPageType != null && _communicationEditors.ContainsKey(objectGuid);
        }

        /// <summary>Whether the runtime and the user management of the page's device are at least of the SP16 format (the page says so).</summary>
        public bool AreRuntimeAndUserMgmtAtLeastSP16(Control userManagementPage)
        {
            return GetMember(userManagementPage, "AreRuntimeAndUserMgmtAtLeastSP16") as bool? ?? false;
        }

        /// <summary>Asks the host page to connect to its device.</summary>
        public void Connect(Control page)
        {
            page?.GetType().GetMethod("Connect", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null)?.Invoke(page, null);
        }

        /// <summary>Whether the host page is connected to its device.</summary>
        public bool GetConnectionEstablished(Control page)
        {
            return GetMember(page, "ConnectionEstablished") as bool? ?? false;
        }

        /// <summary>Makes the dialog that asks the password of a user management backup (a form; its Tag holds the password once accepted).</summary>
        public bool TryInitEnterBackupPasswordDialog(Control owner, string title, out object dialog)
        {
            var form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, Width = 320, Height = 140 };
            var password = new TextBox { UseSystemPasswordChar = true, Left = 10, Top = 10, Width = 280 };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 130, Top = 45 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 210, Top = 45 };
            form.Controls.AddRange(new Control[] { password, ok, cancel });
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.FormClosing += (s, e) => form.Tag = form.DialogResult == DialogResult.OK ? password.Text : null;
            dialog = form;
            return true;
        }

        private static object GetMember(object target, string name)
        {
            if (target == null)
            {
                return null;
            }
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            PropertyInfo property = target.GetType().GetProperty(name, flags);
            if (property != null && property.GetIndexParameters().Length == 0)
            {
                return property.GetValue(target);
            }
            MethodInfo method = target.GetType().GetMethod(name, flags, null, Type.EmptyTypes, null);
            return method?.Invoke(target, null);
        }
    }
}
