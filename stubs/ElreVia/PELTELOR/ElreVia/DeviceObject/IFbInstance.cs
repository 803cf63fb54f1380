// Stand-in of the host (IDE core) type IFbInstance: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>An instance of a function block that a driver's library needs.</summary>
    public interface IFbInstance
    {
        /// <summary>The name of the function block.</summary>
        string FbName { get; }

        /// <summary>The instance variable of the function block.</summary>
        IFbInstanceVariable Instance { get; }

        /// <summary>The cyclic calls of the instance (the methods called each cycle).</summary>
        IList CyclicCalls { get; }
    }
}
