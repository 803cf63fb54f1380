using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FwPkg.Update.Tests
{
    /// <summary>The program as these tests run it: the host started in the default profile with its system instances and its main
    /// window, as the launcher does.</summary>
    static class Host
    {
        static readonly Guid MAIN_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
        {
            ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
            if (SystemInstances.Engine.Frame == null)
                SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Views.IFrame>(MAIN_FRAME);
            return true;
        });

        public static void Start()
        {
            _ = s_started.Value;
        }
    }
}
