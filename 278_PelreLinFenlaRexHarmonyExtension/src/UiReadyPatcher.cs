/*
 * Registers, through an MEF export, a patcher created for the UIReady event that also handles
 * primary project switches. Before a switch away from an open project, it discards every online
 * watch and its stored expressions.
 */
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.UpdateWatchListPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{DBFA1E92-C016-47BE-A544-1A2B85BBA37F}")]
    public class UiReadyPatcher : DIAPatcher<UiReadyPatcher>, IPrimaryProjectSwitchedEventHandler
    {
        public UiReadyPatcher()
           : base(EventId.UIReady)
        {
        }

        public void AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
        }

        public void BeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // A null old project skips the clear; otherwise all watches are dropped before the
            // switch completes.
            if (oldProject is not null)
            {
                OnlineWatchFactory.Clear();
            }
        }

        public void PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
        }
    }
}
