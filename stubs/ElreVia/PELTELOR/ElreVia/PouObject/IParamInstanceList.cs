// Stand-in of the host (IDE core) type IParamInstanceList: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.PouObject
{
    /// <summary>A list of parameters with their values (e.g. those of a task's trigger).</summary>
    public interface IParamInstanceList : IEnumerable
    {
        int Count { get; }

        IParamInstance this[int nIndex] { get; }
    }
}
