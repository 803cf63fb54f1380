/*
 * Exported through MEF as a patcher built with EventId.UIReady; its DoPatching applies both manual
 * patches. It also keeps the RecipeSaveValuesPatch cache in step with the project. A removed
 * object drops the cache entry under its ObjectGuid. The whole cache is cleared before the primary
 * project switches away from a non-null old project.
 */
using System.ComponentModel.Composition;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.HarmonyExtension.RecipeSaveValuesPatch
{
    // IObjectEventHandler: we want to do something when an object is removed
    [DiaPatcher("{0E2072C2-7F97-4FC9-B600-2D2BE24CC9D6}")]
    [Export(typeof(IDIAPatcher))]
    public class UiReadyManualPatcher : DIAPatcher<UiReadyManualPatcher>, IObjectEventHandler, IPrimaryProjectSwitchedEventHandler
    {
        public UiReadyManualPatcher() : base(EventId.UIReady) { }

        protected override void DoPatching(object targetObj)
        {
            // RecipeSaveValuesPatch is applied first. Each checks its own enabled state and
            // returns without patching when disabled.
            RecipeSaveValuesPatch.DoPatching();
            RetrieveSingleOnlineValuePatch.DoPatching();
        }

        public void OnRemovedObject(object sender, ObjectRemovedEventArgs e)
        {
            if (e != null)
            {
                RecipeSaveValuesPatch.RemoveInvalidateVarList(e.MetaObject.ObjectGuid);
            }
        }

        public void AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
        }

        public void BeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (oldProject != null)
            {
                RecipeSaveValuesPatch.RemoveAllVarList();
            }
        }

        public void PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
        }
    }
}
