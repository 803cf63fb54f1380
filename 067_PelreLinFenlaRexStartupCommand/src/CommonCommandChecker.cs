/*
 * Holds static checks over the ordered list of command view models, each comparing entries by
 * DisplayName. CheckDuplicate adds an error for a repeated command. CheckOrder only adds warnings
 * when a factory reset is placed after a restore or before a backup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.StartupCommand.Resource;
using PelreLin.FenlaRex.StartupCommand.Service;

namespace PelreLin.FenlaRex.StartupCommand
{
    class CommonCommandChecker
    {
        /// <summary>
        /// The protected constructor keeps the class from being created except by a subclass;
        /// callers use the static methods.
        /// </summary>
        protected CommonCommandChecker() { }
        public static bool CheckDuplicate(MessageService MessageService, CommandViewModelBase cur, IEnumerable<CommandViewModelBase> list, string lineId)
        {
            //if there are same commands
            if (list.Count(a => a.DisplayName == cur.DisplayName) > 1)
            {
                // Only the last entry with a repeated name is reported, compared by reference,
                // e.g. in [A, B, A] the first A passes and the third A adds MSG_DUPLICATE_TEXT and
                // returns false.
                if (list.LastOrDefault(a => a.DisplayName == cur.DisplayName) == cur)
                {
                    MessageService.AddMessage(new CmdMessage(Severity.Error, Resources.MSG_DUPLICATE_TEXT, Resources.MSG_COMMON_SUGGESTION, lineId, cur.DisplayName));
                    return false;
                }
            }
            return true;
        }
        public static bool CheckOrder(MessageService MessageService, CommandViewModelBase cur, IList<CommandViewModelBase> list, string lineId)
        {
            // The order checks apply only when the current entry is the reset-to-factory-settings
            // command.
            if (cur.DisplayName == Resources.RESET_TO_FACTORY_SETTINGS_DISPLAYNAME)//restore reset reverse, also not support the case of only restore reset
            {
                int index = list.FindIndex(a => (a.DisplayName == Resources.RESTORE_CURRENT_CONTROLLER_APPLICATION_DISPLAYNAME || a.DisplayName == Resources.RESTORE_CURRENT_PROJECT_SOURCE_DISPLAYNAME || a.DisplayName == Resources.RESTORE_SD_CARD_APPLICATION_DISPLAYNAME || a.DisplayName == Resources.RESTORE_SD_CARD_SOURCE_DISPLAYNAME));
                // Warns when any restore command comes earlier in the list, e.g.
                // [RestoreApplication, Reset] finds index 0, which is before 1.
                if (index != -1 && index < list.IndexOf(cur))
                {
                    MessageService.AddMessage(new CmdMessage(Severity.Warning, Resources.MSG_RESET_AFTER_RESTORE_TEXT, Resources.MSG_COMMON_SUGGESTION, lineId, cur.DisplayName));
                }
                index = list.FindIndex(a => (a.DisplayName == Resources.BACKUP_APPLICATION_DISPLAYNAME || a.DisplayName == Resources.BACKUP_SOURCE_DISPLAYNAME));// reset backup reverse, also not support the case of only backup reset
                // Warns when a backup command comes later in the list than the reset.
                if (index != -1 && index > list.IndexOf(cur))
                {
                    MessageService.AddMessage(new CmdMessage(Severity.Warning, Resources.MSG_RESET_BEFORE_BACKUP_TEXT, Resources.MSG_COMMON_SUGGESTION, lineId, cur.DisplayName));
                }
            }
            // Order problems are only warnings, so this check never makes validation fail.
            return true;
        }
    }
}
