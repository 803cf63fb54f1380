/*
 * Follow-up action that asks the user, in a Yes/No dialog owned by the main frame form, whether to
 * restart the application. On Yes it restarts through the program controller. It reports the
 * terminate action as included. Execute returns the controller's result on Yes, and false on No or
 * on any exception.
 */
namespace ALDARIO.Combivis.Utilities.Update.FollowUpActions
{
    using System;
    using System.Collections.Generic;
    
    using ALDARIO.Combivis.Controls.Dialogs;
    using ALDARIO.Combivis.Utilities.Properties;
    
    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid("{301DB26E-3626-4332-8EF6-BE7343242B83}")]
	public class UpdateFollowUpAction_RestartProgram : IUpdateFollowUpAction
	{
        public Guid ID
        {
            get { return TypeGuidAttribute.FromObject(this).Guid; }
        }

        public IEnumerable<Guid> GetIncludingFollowUpActions()
        {
            yield return UpdateUtilities.UpdateFollowUpAction_TerminateProgram.ID;
        }

        /// <summary>
        /// Executes the follow-up action.
        /// </summary>
        /// <returns>True: if no errors occurred and restart was done successfully, false: otherwise.</returns>
        public bool Execute()
		{
            try
            {
                // The dialog is shown directly on whatever thread calls Execute, not through
                // InvokeInPrimaryThread.
                if (ALDARIODialogs.Show(APEnvironment.FrameForm, ALDARIODialogType.YesNo, Resources.rsRestartApplicationPrompt, ALDARIODialogImage.Question) == ALDARIODialogResult.Yes)
                {
                    return ALDARIOUtilities.ProgramController.RestartProgram();
                }
                else
                {
                    // Declining counts as not done, the same result as an exception.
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
