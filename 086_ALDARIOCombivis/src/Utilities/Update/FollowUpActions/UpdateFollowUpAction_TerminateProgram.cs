/*
 * Follow-up action that asks the user in a Yes/No dialog whether to terminate the application and,
 * on Yes, shuts it down through the program controller. It includes no other follow-up actions.
 * Execute returns the controller's result on Yes, and false on No or on any exception.
 */
namespace ALDARIO.Combivis.Utilities.Update.FollowUpActions
{
    using System;
    using System.Collections.Generic;
    
    using ALDARIO.Combivis.Controls.Dialogs;
    using ALDARIO.Combivis.Utilities.Properties;
    
    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid("{DF346A78-FDA4-40C4-BD19-AA8C580E3D92}")]
	public class UpdateFollowUpAction_TerminateProgram : IUpdateFollowUpAction
	{
        public Guid ID
        {
            get { return TypeGuidAttribute.FromObject(this).Guid; }
        }

        public IEnumerable<Guid> GetIncludingFollowUpActions()
        {
            yield break;
        }

        /// <summary>
        /// Executes the follow-up action.
        /// </summary>
        /// <returns>True: if no errors occurred and termination was successful, false: otherwise.</returns>
        public bool Execute()
        {
            try
            {
                // The dialog is owned by the frame form and is shown on the thread that calls
                // Execute.
                if (ALDARIODialogs.Show(APEnvironment.FrameForm, ALDARIODialogType.YesNo, Resources.rsTerminateApplicationPrompt, ALDARIODialogImage.Question) == ALDARIODialogResult.Yes)
                {
                    return ALDARIOUtilities.ProgramController.ShutDownProgram();
                }
                else
                {
                    // No shutdown takes place when the user answers No; false reports the action
                    // as not carried out.
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
		}
	}
}
