/*
 * Handles the startup command that restores source from a portable device. Validate stores the
 * command list that Execute and IsLastRestoreSourceCommand later use, so Validate must run before
 * Execute. It adds a warning when both kinds of restore command are present and this is the later
 * one. It reports an error when no source archive is on the device and no backup comes before it.
 * Execute removes the current-project restore's target folder when this is the later restore
 * command.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelreLin.FenlaRex.StartupCommand.Resource;
using PelreLin.FenlaRex.StartupCommand.Service;

namespace PelreLin.FenlaRex.StartupCommand
{
    class RestoreSourceFromSDCardVM : CommandViewModelBase
    {
        private IList<CommandViewModelBase> _cmdList;
        public RestoreSourceFromSDCardVM(IStartupCmd cmd) : base(cmd)
        {
        }


        public override bool Validate(MessageService messageService, string lineId, IList<CommandViewModelBase> list)
        {
            // Saved for Execute, which has no list parameter.
            _cmdList = list;
            if (IsLastRestoreSourceCommand())
            {
                messageService.AddMessage(new CmdMessage(Severity.Warning, Resources.MSG_RESTORE_SOURCE_DUPLICATE_TEXT,
                    Resources.MSG_COMMON_SUGGESTION, lineId, DisplayName));
            }

            // This is the last restore command of either kind; the file check below applies only
            // when this command is that one.
            var restoreSourceVM = _cmdList.LastOrDefault(c =>
                c.DisplayName == Resources.RESTORE_SD_CARD_SOURCE_DISPLAYNAME ||
                c.DisplayName == Resources.RESTORE_CURRENT_PROJECT_SOURCE_DISPLAYNAME);
            if (restoreSourceVM != null && restoreSourceVM == this)
            {
                var archiveSourceVM = _cmdList.LastOrDefault(c => c.DisplayName == Resources.BACKUP_SOURCE_DISPLAYNAME);
                // A backup placed before this restore skips the file check: with [Backup,
                // RestoreSD] the indexes are 0 and 1, so no check runs; with [RestoreSD, Backup],
                // or with no backup, the device must already hold the archive.
                if (archiveSourceVM == null || (_cmdList.IndexOf(archiveSourceVM) > _cmdList.IndexOf(restoreSourceVM)))
                {
                    if (!IsExistCorrespondingFile())
                    {
                        messageService.AddMessage(new CmdMessage(Severity.Error,
                            Resources.MSG_NOT_CORRESPONDING_SOURCE_FILE,
                            Resources.RESTORE_SOURCE_FROM_PORTABLE_DEVICE_SUGGESTION, lineId,
                            DisplayName));
                        return false;
                    }
                }
            }

            return base.Validate(messageService, lineId, list);
        }


        public override bool Execute(MessageService messageService, string lineId)
        {
            // Matched with invariant culture, unlike the plain == used in Validate.
            var restoreSourceVM =
                _cmdList.FirstOrDefault(c => c.DisplayName.Equals(Resources.RESTORE_CURRENT_PROJECT_SOURCE_DISPLAYNAME, StringComparison.InvariantCulture));
            // True only when a current-project restore exists, so restoreSourceVM is not null when
            // its folder is deleted with all its contents.
            if (IsLastRestoreSourceCommand() && Directory.Exists(restoreSourceVM.TargetDir))
            {
                Directory.Delete(restoreSourceVM.TargetDir, true);
            }

            // Returns true in every case that ends without an exception.
            return true;
        }


        /// <summary>
        /// True only when both restore kinds are in the list and this is the last of them; with
        /// [RestoreCurrent, RestoreSD] it holds for the SD card command, while a list with only SD
        /// card restores gives false.
        /// </summary>
        private bool IsLastRestoreSourceCommand()
        {
            if (_cmdList.Any(c => c.DisplayName == Resources.RESTORE_CURRENT_PROJECT_SOURCE_DISPLAYNAME))
            {
                if (_cmdList.Any(c => c.DisplayName == Resources.RESTORE_SD_CARD_SOURCE_DISPLAYNAME))
                {
                    if (_cmdList.Last(c =>
                            c.DisplayName == Resources.RESTORE_SD_CARD_SOURCE_DISPLAYNAME ||
                            c.DisplayName == Resources.RESTORE_CURRENT_PROJECT_SOURCE_DISPLAYNAME) ==
                        this)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        private bool IsExistCorrespondingFile()
        {
            // Builds the path by joining the two strings directly with no separator; the
            // single-argument Path.Combine returns it unchanged.
            if (Directory.Exists(Path.Combine(SelectedPortableDevice + SpecificDir)))
            {
                // CreateDirectory on a folder that exists returns its DirectoryInfo; only files
                // directly in that folder are checked for the exact name Archive.prj.scmd.
                if (Directory.CreateDirectory(SelectedPortableDevice + SpecificDir).GetFiles().Any(f => f.Name.Equals("Archive.prj.scmd", StringComparison.InvariantCulture)))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
