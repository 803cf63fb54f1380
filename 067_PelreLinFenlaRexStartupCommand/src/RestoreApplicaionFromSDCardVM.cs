/*
 * Checks and prepares a restore-application command whose source is a folder on the selected
 * portable device. Validate keeps the message service and command list in fields and warns when
 * this is the later of two restore commands. When this is the last restore command and no
 * backup-application command comes before it, Validate also scans the device folder for
 * application subfolders and the device info ini. CreateIniConfigContent reads those scan results
 * from fields, so Validate must run first. Execute reuses the stored list to delete the target
 * folder of the restore-current-controller command when this command is the later restore.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PelreLin.FenlaRex.StartupCommand.Resource;
using PelreLin.FenlaRex.StartupCommand.Service;

namespace PelreLin.FenlaRex.StartupCommand
{
    internal class RestoreApplicaionFromSDCardVM : CommandViewModelBase
    {
        /// <summary>
        /// Section name passed to every Ini.Read of the decrypted device info file.
        /// </summary>
        private const string DEVICE_INFO = "DeviceInfo";
        private MessageService _messageService;
        /// <summary>
        /// Set true only when IsExistCorrespondingFile finds the device info ini. It is reset at
        /// each Validate, so a result from an earlier run does not carry over.
        /// </summary>
        private bool _isExistDeviceInfoFile;
        private string _deviceInfoIniPath;
        private IList<CommandViewModelBase> _cmdList;
        /// <summary>
        /// Names of device subfolders that hold both an .scmd and a .crc file. Only
        /// IsExistCorrespondingFile fills it, and CreateIniConfigContent reads it only when
        /// _isExistDeviceInfoFile was set by that same scan.
        /// </summary>
        private IList<string> _applicationNameList;

        public RestoreApplicaionFromSDCardVM(IStartupCmd cmd) : base(cmd)
        {
        }

        public override bool Validate(MessageService messageService, string lineId, IList<CommandViewModelBase> list)
        {
            _messageService = messageService;
            _isExistDeviceInfoFile = false;
            // Execute and CreateIniConfigContent take no list parameter and read this stored one.
            // IsLastRestoreApplicationCommand, called next, reads it too, so it must be assigned
            // first.
            _cmdList = list;
            //Duplicated
            if (IsLastRestoreApplicationCommand())
            {
                messageService.AddMessage(new CmdMessage(
                    Severity.Warning,
                    Resources.MSG_RESTORE_APPLICATION_DUPLICATE_TEXT,
                    Resources.MSG_COMMON_SUGGESTION,
                    lineId, DisplayName));
            }

            // LastOrDefault picks the later of the two restore command kinds, and only that one
            // checks the device files. Example: with [SD restore, current-controller restore], the
            // second is the target, so the SD restore skips the check.
            var targetCmd = list.LastOrDefault(c => c.DisplayName == Resources.RESTORE_SD_CARD_APPLICATION_DISPLAYNAME ||
                                                    c.DisplayName == Resources.RESTORE_CURRENT_CONTROLLER_APPLICATION_DISPLAYNAME);
            if (targetCmd != null && targetCmd == this)
            {
                CommandViewModelBase backupAppCmd = list.LastOrDefault(c => c.DisplayName == Resources.BACKUP_APPLICATION_DISPLAYNAME);
                // The file check runs when there is no backup command or the last backup comes
                // after this restore. Example: backup at index 1 and restore at 3 skips the check;
                // backup at 4 and restore at 3 runs it.
                if (backupAppCmd == null || list.IndexOf(backupAppCmd) > list.IndexOf(targetCmd))
                {
                    if (!IsExistCorrespondingFile())
                    {
                        // Base validation is skipped here; IsExistCorrespondingFile has already
                        // added the error messages.
                        return false;
                    }
                }
            }

            return base.Validate(messageService, lineId, list);
        }

        public override bool Execute(MessageService messageService, string lineId)
        {
            var CurrentControllerAppCmd = _cmdList.FirstOrDefault(c => c.DisplayName.Equals(Resources.RESTORE_CURRENT_CONTROLLER_APPLICATION_DISPLAYNAME, StringComparison.InvariantCulture));

            // IsLastRestoreApplicationCommand is true only when both restore kinds are present, so
            // CurrentControllerAppCmd is non-null whenever the && reaches it.
            if (IsLastRestoreApplicationCommand() && Directory.Exists(CurrentControllerAppCmd.TargetDir))
            {
                // Recursive delete removes that command's target folder together with everything
                // in it.
                Directory.Delete(CurrentControllerAppCmd.TargetDir, true);
            }

            // Returns true whatever happened above; this command copies no files here.
            return true;
        }

        public override void CreateIniConfigContent()
        {
            base.CreateIniConfigContent();

            // True only when the last Validate ran the file scan and found the ini, so device
            // identity and application names are written only in that case.
            if (_isExistDeviceInfoFile)
            {
                // Plain concatenation, not Path.Combine, so the pieces must carry their own
                // separators.
                string deviceInfoIniDecryptPath = SelectedPortableDevice + SpecificDir + Constants.DEVICE_INFO_INI_FILE_DECRYPT_NAME;
                // One-based position of this command, used as the message line id. Example: index
                // 2 gives "3".
                string cmdIndex = (_cmdList.IndexOf(this) + 1).ToString(CultureInfo.InvariantCulture);

                try
                {
                    // Decrypts the device ini into a separate file, which is read below and
                    // deleted after the try block.
                    APEnvironment.SimpleEncryptor.Decrypt(Constants.CIPHER_TEXT,
                                            _deviceInfoIniPath,
                                            deviceInfoIniDecryptPath);

                    string typeInfoText = Ini.Read(DEVICE_INFO, Constants.TYPE, string.Empty, deviceInfoIniDecryptPath);
                    string idInfoText = Ini.Read(DEVICE_INFO, Constants.ID, string.Empty, deviceInfoIniDecryptPath);
                    string verInfoText = Ini.Read(DEVICE_INFO, Constants.VERSION, string.Empty, deviceInfoIniDecryptPath);

                    // All three keys must be present; a missing key or section returns the empty
                    // default and counts as invalid.
                    if (string.IsNullOrEmpty(typeInfoText) ||
                        string.IsNullOrEmpty(idInfoText) ||
                        string.IsNullOrEmpty(verInfoText))
                    {
                        _messageService.AddMessage(new CmdMessage(
                            Severity.Error,
                            Resources.MSG_DEVICE_INFO_INI_FILE_INVALID,
                            string.Empty,
                            cmdIndex, DisplayName));
                    }
                    else
                    {
                        // Each key is read again from the same unchanged file, so the values match
                        // the ones checked above.
                        IniConfigDic.Add(Constants.TYPE, Ini.Read(DEVICE_INFO, Constants.TYPE, string.Empty, deviceInfoIniDecryptPath));
                        IniConfigDic.Add(Constants.ID, Ini.Read(DEVICE_INFO, Constants.ID, string.Empty, deviceInfoIniDecryptPath));
                        IniConfigDic.Add(Constants.VERSION, Ini.Read(DEVICE_INFO, Constants.VERSION, string.Empty, deviceInfoIniDecryptPath));
                    }
                }
                catch
                {
                    // Any failure while decrypting or reading gets the same message as missing
                    // values, and the application names below are still added.
                    _messageService.AddMessage(new CmdMessage(
                        Severity.Error,
                        Resources.MSG_DEVICE_INFO_INI_FILE_INVALID,
                        string.Empty,
                        cmdIndex, DisplayName));
                }

                // Keys are numbered from 1 in scan order. Example: two folders give
                // APPLICATION_KEY + 1 and APPLICATION_KEY + 2.
                int cnt = 1;
                foreach (var item in _applicationNameList)
                {
                    IniConfigDic.Add(Constants.APPLICATION_KEY + cnt, item);
                    cnt++;
                }

                // Runs after the try/catch, so the decrypted copy is removed even when reading
                // failed.
                File.Delete(deviceInfoIniDecryptPath);
            }
        }

        /// <summary>
        /// True only when both restore kinds are in the list and this instance is the later one; a
        /// list with just one kind gives false.
        /// </summary>
        private bool IsLastRestoreApplicationCommand()
        {
            if (_cmdList.Any(c => c.DisplayName == Resources.RESTORE_CURRENT_CONTROLLER_APPLICATION_DISPLAYNAME) &&
                _cmdList.Any(c => c.DisplayName == Resources.RESTORE_SD_CARD_APPLICATION_DISPLAYNAME))
            {
                var targetCmd = _cmdList.Last(c => c.DisplayName == Resources.RESTORE_SD_CARD_APPLICATION_DISPLAYNAME ||
                                                    c.DisplayName == Resources.RESTORE_CURRENT_CONTROLLER_APPLICATION_DISPLAYNAME);

                if (targetCmd == this)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Scans the device folder and records _applicationNameList, _deviceInfoIniPath and
        /// _isExistDeviceInfoFile for CreateIniConfigContent. Both checks run and report on their
        /// own, so one call can add two errors; the result is false if either fails.
        /// </summary>
        private bool IsExistCorrespondingFile()
        {
            bool rlt = true;

            // check application exist or not
            bool isExistCorrespondingFile = false;
            _applicationNameList = new List<string>();
            if (Directory.Exists(Path.Combine(SelectedPortableDevice + SpecificDir)))
            {
                // On a folder that already exists, CreateDirectory only returns its DirectoryInfo.
                var specificDir = Directory.CreateDirectory(SelectedPortableDevice + SpecificDir);
                var targetDirs = specificDir.GetDirectories();
                foreach (var targetDir in targetDirs)
                {
                    // A subfolder qualifies only when it holds an .scmd file and a .crc file whose
                    // names both contain the folder name, and the extension match is
                    // case-sensitive. Example: folder App1 with App1.app.scmd and App1.crc
                    // qualifies.
                    if (targetDir.GetFiles().Any(f => Path.GetExtension(f.FullName).Equals(".scmd", StringComparison.InvariantCulture) &&
                            f.Name.Contains(targetDir.Name)) &&
                        targetDir.GetFiles().Any(f => Path.GetExtension(f.FullName).Equals(".crc", StringComparison.InvariantCulture) &&
                            f.Name.Contains(targetDir.Name)))
                    {
                        isExistCorrespondingFile = true;
                        _applicationNameList.Add(targetDir.Name);
                    }
                }
            }
            if (!isExistCorrespondingFile)
            {
                rlt = false;
                string cmdIndex = (_cmdList.IndexOf(this) + 1).ToString(CultureInfo.InvariantCulture);
                _messageService.AddMessage(new CmdMessage(
                    Severity.Error,
                    Resources.MSG_NOT_CORRESPONDING_APPLICATION_FILE,
                    Resources.RESTORE_APPLICATION_FROM_PORTABLE_DEVICE_SUGGESTION,
                    cmdIndex, DisplayName));

            }

            // check device info ini file exist or not
            _deviceInfoIniPath = SelectedPortableDevice + SpecificDir + Constants.DEVICE_INFO_INI_FILE_NAME;
            // The ini path is stored whatever the result, but the flag below is set only when the
            // file exists.
            if (!File.Exists(_deviceInfoIniPath))
            {
                rlt = false;
                string cmdIndex = (_cmdList.IndexOf(this) + 1).ToString(CultureInfo.InvariantCulture);
                _messageService.AddMessage(new CmdMessage(
                    Severity.Error,
                    Resources.MSG_NOT_DEVICE_INFO_INI_FILE,
                    Resources.RESTORE_APPLICATION_FROM_PORTABLE_DEVICE_NOT_INI_SUGGESTION,
                    cmdIndex, DisplayName));
            }
            else
            {
                _isExistDeviceInfoFile = true;
            }

            return rlt;
        }
    }
}
