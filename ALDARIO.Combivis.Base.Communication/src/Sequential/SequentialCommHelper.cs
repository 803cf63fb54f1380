// Missing vendor code (ALDARIO.Combivis.Base.Communication.Sequential), written for part 086: creates sequential communicators.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.Communication.Sequential
{
    /// <summary>Creates sequential communicators (part 086, SequentialCommunicator).</summary>
    public static class SequentialCommHelper
    {
        static readonly Guid GUID_SequentialCommunicator = new Guid("{DC18022C-846A-4aa9-AAA1-7CDFF2C115D8}");

        /// <summary>A new communicator, with the default retry settings of the DIN 66019 II protocol.</summary>
        public static ISequentialCommunicator CreateSequentialCommunicator()
        {
            return ComponentManager.Singleton.CreateInstance<ISequentialCommunicator>(GUID_SequentialCommunicator);
        }
    }
}
