// Stand-in of the host (IDE core) type IDataElementCollection: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The sub-elements of a structured data element, by identifier.</summary>
    public interface IDataElementCollection : IEnumerable
    {
        int Count { get; }

        bool Contains(string stIdentifier);

        IDataElement this[string stIdentifier] { get; }

        /// <summary>The sub-element at the position.</summary>
        IDataElement this[int nIndex] { get; }
    }
}
