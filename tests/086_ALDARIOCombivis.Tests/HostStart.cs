using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace ALDARIO.Combivis.Tests
{
    /// <summary>Starts the host as the launcher does: its profile, its system instances, and (for a test that needs it) the main window.</summary>
    static class HostStart
    {
        static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        public static void Ensure()
        {
            if (ComponentManager.Singleton.ActiveProfile == null)
                ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
        }

        /// <summary>
        /// Runs the action with the main window created (not shown, so work that the host runs
        /// later on its primary thread waits until it is); afterwards the engine has no window again.
        /// </summary>
        public static void WithFrame(Action action)
        {
            SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
            try
            {
                action();
            }
            finally
            {
                SystemInstances.Engine.Frame.Form.Dispose();
                SystemInstances.Engine.Frame = null;
            }
        }
    }
}
