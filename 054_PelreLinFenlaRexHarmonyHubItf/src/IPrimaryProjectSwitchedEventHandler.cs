/*
 * Receives the old and new project around a primary project switch, through separate calls for
 * before, during and after.
 */
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    public interface IPrimaryProjectSwitchedEventHandler
    {
        void PrimaryProjectSwitched(IProject oldProject, IProject newProject);
        void BeforePrimaryProjectSwitched(IProject oldProject, IProject newProject);
        void AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject);
    }
}
