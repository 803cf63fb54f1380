// Stand-in half of the host's device object plug-in (type DataElementCollection): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The sub-elements of a data element by identifier (the stand-in's parameters have none).</summary>
    internal class DataElementCollection : IDataElementCollection
    {
        readonly Dictionary<string, IDataElement> _elements = new Dictionary<string, IDataElement>();

        public int Count
        {
            get { return _elements.Count; }
        }

        public bool Contains(string stIdentifier)
        {
            return stIdentifier != null && _elements.ContainsKey(stIdentifier);
        }

        public IDataElement this[string stIdentifier]
        {
            get { return _elements[stIdentifier]; }
        }

        public IEnumerator GetEnumerator()
        {
            return _elements.Values.GetEnumerator();
        }
    }
}
