// Stand-in of the host (IDE core) type IEnumerationDataElement: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A data element whose value is one of the values of an enumeration.</summary>
    public interface IEnumerationDataElement : IDataElement
    {
        /// <summary>The values of the enumeration (of <see cref="IEnumerationValue"/>).</summary>
        IEnumerable EnumerationValues { get; }

        /// <summary>The value text of the element for that enumeration value.</summary>
        string GetValueForEnumeration(IEnumerationValue enumerationValue);
    }
}
