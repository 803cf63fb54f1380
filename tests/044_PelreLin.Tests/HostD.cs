using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core.Tests
{
    /// <summary>Starts the stand-in host once (the plug-ins of the test's bin folder), as the program does.</summary>
    static class HostD
    {
        static readonly object s_lock = new object();

        public static void Start()
        {
            lock (s_lock)
            {
                if (SystemInstances.EngineOrNull == null)
                    ComponentManager.Singleton.CreateSystemInstances(null);
            }
        }
    }
}
