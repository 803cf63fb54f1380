/*
 * Follow-up action that reloads the parameter model on the primary thread and then adds an
 * information message saying the parameter description was reloaded. Like the reboot action, it
 * reports the restart and terminate actions as included. Execute returns true once the invoke call
 * returns and false only if that call throws.
 */
namespace ALDARIO.Combivis.Utilities.Update.FollowUpActions
{
    using System;
    using System.Collections.Generic;
    
    using ALDARIO.Combivis.Utilities.Properties;
    using ALDARIO.Combivis.ParameterModel.Utilities;

    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid("{915F2EE1-2DEA-490E-AD7E-3B91947CBE0D}")]
	public class UpdateFollowUpAction_ReloadParameters : IUpdateFollowUpAction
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
        /// <returns>True: if no errors occurred and parameters were reloaded, false: otherwise.</returns>
        public bool Execute()
		{
            try
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new Action(() =>
                {
                    ParameterModelUtilities.Initializer.ReloadParameterModel();
                    // This runs in the same delegate after the reload, so the message is only
                    // stored if ReloadParameterModel returned without throwing.
                    APEnvironment.MessageStorage.AddMessage(ALDARIOUtilities.ALDARIOMessageCategory, ALDARIOUtilities.CreateALDARIOMessage(-1, Guid.Empty, 0, PELTELOR.ElreVia.Core.Messages.Severity.Information, Resources.rsParameterDescriptionReloaded));
                }), null, false);
                // The reload has no result to check; reaching this line counts as success.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
		}
	}
}
