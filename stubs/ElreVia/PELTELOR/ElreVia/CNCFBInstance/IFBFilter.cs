// Stand-in of the host (IDE core) type IFBFilter: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A path preprocessing stage: reads elements from the stage before, writes them changed into its queue.</summary>
    public interface IFBFilter : IFBProducer
    {
        /// <summary>Reads from the stage before it.</summary>
        void Connect(IFBProducer producer);
    }
}
