// Missing vendor code (ALDARIO.Combivis.Base.Communication), written for part 086: access to the communication scheduler.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.Communication
{
    /// <summary>The communication scheduler of the program (a system instance of part 086) and its request factory.</summary>
    public static class ALDARIOCommScheduler
    {
        static readonly Guid GUID_CommRequestFactory = new Guid("{D9236035-CF9C-40B7-804A-744AE7AECA90}");
        static IKEBCommRequestFactory2 s_commRequestFactory2;

        public static IKEBCommScheduler SINGLETON
        {
            get { return (IKEBCommScheduler)ComponentManager.Singleton.GetSystemInstance(typeof(IKEBCommScheduler).FullName); }
        }

        public static IKEBCommRequestFactory2 CommRequestFactory2
        {
            get { return s_commRequestFactory2 ?? (s_commRequestFactory2 = ComponentManager.Singleton.CreateInstance<IKEBCommRequestFactory2>(GUID_CommRequestFactory)); }
        }
    }
}
