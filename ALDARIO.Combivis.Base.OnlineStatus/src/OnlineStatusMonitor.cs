// Missing vendor code (ALDARIO.Combivis.Base.OnlineStatus), written for part 086: access to the online status monitor.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.OnlineStatus
{
    /// <summary>The online status monitor of the program (part 086), created at first use.</summary>
    public static class OnlineStatusMonitor
    {
        static readonly Guid GUID_OnlineStatusMonitor = new Guid("{95EF6D69-7085-4C9B-8A9D-58368D460CA6}");
        static readonly object s_lock = new object();
        static IOnlineStatusMonitor s_monitor;

        public static IOnlineStatusMonitor SINGLETON
        {
            get
            {
                lock (s_lock)
                {
                    return s_monitor ?? (s_monitor = ComponentManager.Singleton.CreateInstance<IOnlineStatusMonitor>(GUID_OnlineStatusMonitor));
                }
            }
        }
    }
}
