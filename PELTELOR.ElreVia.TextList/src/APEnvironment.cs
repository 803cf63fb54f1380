// Written for this build: 274's access to the host services it uses (the part's generated APEnvironment was not shipped).
namespace PELTELOR.ElreVia.TextList
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;

    /// <exclude/>
    static class APEnvironment
    {
        public static IEngine Engine
        {
            get { return SystemInstances.Engine; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return SystemInstances.ObjectMgr; }
        }

        public static IMessageStorage MessageStorage
        {
            get { return SystemInstances.MessageStorage; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return SystemInstances.MessageService; }
        }
    }
}
