// Stand-in of the host (IDE core) type IFBProducer: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A stage of the path pipeline that produces elements into its out queue.</summary>
    public interface IFBProducer
    {
        /// <summary>The queue of elements this stage has produced.</summary>
        IOutQueue GetOutQueue();

        /// <summary>Produces (fills its queue) once.</summary>
        void Run();
    }
}
