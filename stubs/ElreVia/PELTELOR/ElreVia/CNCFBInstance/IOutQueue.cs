// Stand-in of the host (IDE core) type IOutQueue: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>The out queue of a pipeline stage.</summary>
    public interface IOutQueue
    {
        bool Full { get; }

        /// <summary>The producer has handed out its last element.</summary>
        bool EndOfList { get; }

        int Count { get; }

        /// <summary>Takes the first element out (null if empty).</summary>
        IGeoData Dequeue();


        /// <summary>The first element, left in the queue (null if empty).</summary>
        IGeoData Peek();
    }
}
