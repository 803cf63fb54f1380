/*
 * Writes the host's user management to a backup file, picking one of two writers by whether
 * runtime and user management are at least SP16. The older writer saves the user-management model
 * as indented XML to the given path, but only when at least one group and one user exist. The SP16
 * writer asks for a target file when none is given and for a backup password, then has
 * IDeviceUserManagement4 export to a path it chooses itself, copies that file to the target and
 * deletes it.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    /// <summary>
    /// Uses the same SP16 test as the reader factory, so writing and reading pick the same file
    /// format, .dum or .dum2.
    /// </summary>
    internal static class UsersConfigWriterFactory
    {
        internal static UsersConfigWriter Create(Control control)
        {
            var runtimeAndUtilityManagementAtLeastSP16 = RightSettingsPageHelper.Instance.AreRuntimeAndUserMgmtAtLeastSP16(control);
            if (!runtimeAndUtilityManagementAtLeastSP16)
            {
                return new UsersConfigWriter(control);
            }
            return new UsersConfigWriterSP16(control);
        }
    }

    internal class UsersConfigWriter : ConfigWriter
    {
        protected readonly IDeviceUserManagement _userMgmt;

        public UsersConfigWriter(Control control) : base(control)
        {
            _userMgmt = PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateFieldValue(Control, "_userMgmt") as IDeviceUserManagement;
        }

        public override string FileName => "UserManagement.dum";

        public override bool Write(string fileName)
        {
            var success = false;
            try
            {
                // 检查是否存在至少一个用户和一个组
                if (_userMgmt.GroupList is null || _userMgmt.GroupList.Count <= 0 || _userMgmt.UserList is null || _userMgmt.UserList.Count <= 0)
                {
                    // success is still false here, so a null or empty group or user list returns
                    // false without creating a file.
                    return success;
                }
                // The using block disposes the writer, and with it the stream from
                // AuthFile.OpenWrite, even when Save throws.
                using (var xmlWriter = new XmlTextWriter(AuthFile.OpenWrite(fileName), null))
                {
                    xmlWriter.Formatting = Formatting.Indented;
                    xmlWriter.WriteStartDocument();
                    _userMgmt.Save(xmlWriter);
                    xmlWriter.WriteEndDocument();
                }

                success = true;
            }
            catch (Exception e)
            {
                // Any failure is logged at info level only and reported to the caller through the
                // false return.
                LogWrapper.Info(this.ToTypeFullName(), e.Message);
            }
            return success;
        }
    }

    internal class UsersConfigWriterSP16 : UsersConfigWriter
    {
        public UsersConfigWriterSP16(Control control) : base(control)
        {

        }


        public override string FileName => "UserManagement.dum2";

        /// <summary>
        /// A blank name opens a save dialog; cancelling either dialog returns false. Any exception
        /// is shown under Error_SavingBackupToDiskFailed and turned into false.
        /// </summary>
        public override bool Write(string fileName)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(fileName) && !TrySelectExportFile(out fileName))
                {
                    return false;
                }
                object enterBackupPasswordDialog;
                if (!AskPassword(out enterBackupPasswordDialog))
                {
                    return false;
                }
                ExportToDisk(fileName, enterBackupPasswordDialog);

                return true;
            }
            catch (Exception e)
            {
                APEnvironment.MessageService.Error(e.Message, "Error_SavingBackupToDiskFailed");
                return false;
            }
        }

        /// <summary>
        /// fileName starts as empty, so a cancelled dialog hands the caller an empty string, not
        /// null.
        /// </summary>
        private bool TrySelectExportFile(out string fileName)
        {
            fileName = string.Empty;
            // 弹出保存对话框
            using (var saveDatabaseDialog = new SaveFileDialog
            {
                Title = Resource.SAVE_DIALOG_CAPTION,
                InitialDirectory = RightSettingsPageHelper.Instance.BrowserFolder,
                DefaultExt = "dum2",
                Filter = Resource.DEVICE_USER_MGMT_FILES + " (*.dum2)|*.dum2"
            })
            {
                if (saveDatabaseDialog.ShowDialog(Control) != DialogResult.OK)
                {
                    return false;
                }

                // Stores the chosen folder as the shared BrowserFolder, so the next load or save
                // dialog starts there.
                RightSettingsPageHelper.Instance.BrowserFolder = Path.GetDirectoryName(saveDatabaseDialog.FileName);
                fileName = saveDatabaseDialog.FileName;
            }

            return !string.IsNullOrWhiteSpace(fileName);
        }

        /// <summary>
        /// True only when the password dialog could be built and the user closed it with OK; its
        /// Password property is read later by ExportToDisk.
        /// </summary>
        private bool AskPassword(out object enterBackupPasswordDialog)
        {
            return RightSettingsPageHelper.Instance.TryInitEnterBackupPasswordDialog(Control, Resource.RIGHT_SETTINGS_UM_CREATE_BACKUP, out enterBackupPasswordDialog) && (enterBackupPasswordDialog as Form).ShowDialog(Control) == DialogResult.OK;
        }

        /// <summary>
        /// text receives the path of the file the export wrote; stylesheetFile is not used here.
        /// </summary>
        private void ExportToDisk(string fileName, object enterBackupPasswordDialog)
        {
            
            string text;
            string stylesheetFile;
            ((IDeviceUserManagement4)(object)_userMgmt).ExportUserManagement(
                (string)PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateProperty(enterBackupPasswordDialog, "Password"),
                out text, out stylesheetFile);
            // The export writes to a path of its own choosing; if no file appears there, nothing
            // is copied and an error is raised.
            if (!AuthFile.Exists(text))
            {
                throw new FileNotFoundException(null, text);
            }
            // Copy overwrites any file already at the target, and the exported file is then
            // deleted, so only the chosen path keeps the backup.
            AuthFile.Copy(text, fileName, true);
            AuthFile.Delete(text);

        }

    }

}
