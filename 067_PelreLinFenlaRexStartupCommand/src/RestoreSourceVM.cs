/*
 * Handles the startup command that restores the current project's source. It warns when both kinds
 * of restore command are present and this is the later one. On execution it writes the project
 * archive into TargetDir through ProjectArchive and, when Protect is set, swaps it for an
 * encrypted copy.
 */
using System.IO;
using System.Linq;
using PelreLin.FenlaRex.StartupCommand.Resource;
using PelreLin.FenlaRex.StartupCommand.Service;

namespace PelreLin.FenlaRex.StartupCommand
{
    class RestoreSourceVM : CommandViewModelBase
    {
        public RestoreSourceVM(IStartupCmd cmd) : base(cmd)
        {
        }


        public override bool Validate(MessageService messageService, string lineId, System.Collections.Generic.IList<CommandViewModelBase> list)
        {
            if (list.Any(c => c.DisplayName == Resources.RESTORE_SD_CARD_SOURCE_DISPLAYNAME))
            {
                if (list.Any(c => c.DisplayName == Resources.RESTORE_CURRENT_PROJECT_SOURCE_DISPLAYNAME))
                {
                    // Same duplicate rule as the portable-device restore: the warning goes on
                    // whichever restore command comes last.
                    if (list.Last(c => 
                        c.DisplayName == Resources.RESTORE_SD_CARD_SOURCE_DISPLAYNAME ||
                        c.DisplayName == Resources.RESTORE_CURRENT_PROJECT_SOURCE_DISPLAYNAME) == this)
                    {
                        messageService.AddMessage(new CmdMessage(Severity.Warning, Resources.MSG_RESTORE_SOURCE_DUPLICATE_TEXT, Resources.MSG_COMMON_SUGGESTION, lineId, DisplayName));
                    }
                }
            }
            return base.Validate(messageService, lineId, list);
        }


        public override bool Execute(MessageService messageService, string lineId)
        {
            // The base result is ignored; only the archive outcome decides the return value.
            base.Execute(messageService, lineId);
            ProjectArchive projectArchiveApp = new ProjectArchive();
            bool isSuccessful = projectArchiveApp.CreateArchiveFile(messageService, DisplayName, TargetDir, Dispatcher);
            if (isSuccessful && Protect)
            {
                // Encrypt the archive file.
                var archiveFile = Path.Combine(TargetDir, Constants.ARCHIVE_NAME);
                // Writes the encrypted copy first and then deletes the plain archive, so only the
                // encrypted file remains; an exception from either step propagates.
                APEnvironment.SimpleEncryptor.Encrypt(Constants.CIPHER_TEXT, archiveFile, Path.Combine(TargetDir, Constants.ARCHIVE_ENCRYPT_NAME));
                File.Delete(archiveFile);
            }
            return isSuccessful;
        }
    }
}
