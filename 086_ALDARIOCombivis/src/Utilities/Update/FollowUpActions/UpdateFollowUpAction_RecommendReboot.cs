/*
 * Follow-up action that shows the user an information message about restarting the computer. It
 * reports the restart-program and terminate-program actions as included in it. Execute returns
 * false in every path, whether the message call succeeds or throws.
 */
namespace ALDARIO.Combivis.Utilities.Update.FollowUpActions
{
    using System;
    using System.Windows.Forms;
    using System.Collections.Generic;
    
    using ALDARIO.Combivis.Utilities.Properties;
    using ALDARIO.Combivis.Controls.Dialogs;

    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid("{46B37CBC-FDBA-4C76-B02F-75F5311999F8}")]
	public class UpdateFollowUpAction_RecommendReboot : IUpdateFollowUpAction
	{
        public Guid ID
        {
            get { return TypeGuidAttribute.FromObject(this).Guid; }
        }

        public IEnumerable<Guid> GetIncludingFollowUpActions()
        {
            yield return UpdateUtilities.UpdateFollowUpAction_RestartProgram.ID;
            yield return UpdateUtilities.UpdateFollowUpAction_TerminateProgram.ID;
        }

        /// <summary>
        /// Executes the follow-up action.
        /// </summary>
        /// <returns>False: after showing an information message to user, to prevent following follow-up actions signaling a reboot.</returns>
        public bool Execute()
		{
            try
            {
                // The message is handed to the engine's primary-thread invoker rather than shown
                // on the calling thread. Any exception that reaches this frame is caught below and
                // also yields false.
                APEnvironment.Engine.InvokeInPrimaryThread(new Action(() =>
                {
                    APEnvironment.Engine.MessageService.Information(Resources.rsAfterUpdateRestartComputerPrompt);
                }), null, false);
                return false;
            }
            catch (Exception)
            {
                return false;
            }
		}
	}
}
