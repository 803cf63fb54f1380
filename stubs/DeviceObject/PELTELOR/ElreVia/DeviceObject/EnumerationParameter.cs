// Stand-in half of the host's device object plug-in (type EnumerationParameter): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
// A parameter whose value is one of an enumeration's values (those its description gives: the stand-in reads no type
// definitions); the value text of an enumeration value is the value's Value.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    internal class EnumerationParameter : Parameter, IEnumerationDataElement
    {
        public EnumerationParameter(long lId, string stVisibleName, ChannelType channelType, DataElementBase dataElement, IEnumerationValue[] values)
            : base(lId, stVisibleName, channelType, dataElement)
        {
            Values = values ?? new IEnumerationValue[0];
        }

        /// <summary>The values of the enumeration, in the description's order.</summary>
        internal IEnumerationValue[] Values { get; }

        public IEnumerable EnumerationValues
        {
            get { return Values; }
        }

        public string GetValueForEnumeration(IEnumerationValue enumerationValue)
        {
            return enumerationValue?.Value;
        }
    }
}
