// Stand-in of the host (IDE core) type IVariableMappingCollection: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The variables mapped to a data element, in order.</summary>
    public interface IVariableMappingCollection : IEnumerable
    {
        int Count { get; }

        IVariableMapping this[int nIndex] { get; }

        /// <summary>Maps the variable (a new one when <paramref name="bCreateVariable"/>, else an existing one).</summary>
        IVariableMapping AddMapping(string stVariable, bool bCreateVariable);

        void RemoveAt(int nIndex);
    }
}
