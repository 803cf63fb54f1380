/*
 * Follow-up action run after an update that asks the package handler to install packages and then
 * reports true; it includes no other follow-up actions.
 */
namespace ALDARIO.Combivis.Utilities.Update.FollowUpActions
{
    using System;
    using System.Collections.Generic;
    
    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid("{5B710764-588F-4DF2-8D07-DD4695FA462A}")]
	public class UpdateFollowUpAction_InstallPackages : IUpdateFollowUpAction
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
        /// <returns>True: if no errors occurred, false: otherwise.</returns>
        public bool Execute()
		{
            // There is no try block here, so an exception from the package handler reaches the
            // caller instead of turning into false.
            APEnvironment.PackageHandler.InstallPackages(false);

            return true;
		}
	}
}
