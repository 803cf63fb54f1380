/*
 * View model for a startup command with no state of its own; its validation passes only when the
 * shared order check passes and then the base checks pass.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.StartupCommand.Resource;
using PelreLin.FenlaRex.StartupCommand.Service;

namespace PelreLin.FenlaRex.StartupCommand
{
    internal class ResetToFactorySettingVM : CommandViewModelBase
    {
        public ResetToFactorySettingVM(IStartupCmd cmd) : base(cmd)
        {
        }

        public override bool Validate(MessageService messageService, string lineId, IList<CommandViewModelBase> list)
        {
            // The && short-circuits, so base validation and its messages are skipped when the
            // order check fails.
            return CommonCommandChecker.CheckOrder(messageService, this, list, lineId) && base.Validate(messageService, lineId, list);
        }
    }
}
