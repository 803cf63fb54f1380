// Stand-in half of the host's device object plug-in (type DataElementCollection): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The sub-elements of a data element by identifier (the stand-in's parameters have none, but the open members of a local struct type).</summary>
    internal class DataElementCollection : IDataElementCollection
    {
        readonly Dictionary<string, IDataElement> _elements = new Dictionary<string, IDataElement>();

        /// <summary>
        /// Whether the members are open: those of a struct of a local type of the device's description, whose members the
        /// stand-in does not read (it reads no type definitions): every member name is one, made empty when first named.
        /// </summary>
        readonly bool _bOpen;

        public DataElementCollection()
        {
        }

        internal DataElementCollection(bool bOpen)
        {
            _bOpen = bOpen;
        }

        public int Count
        {
            get { return _elements.Count; }
        }

        public bool Contains(string stIdentifier)
        {
            return stIdentifier != null && (_bOpen || _elements.ContainsKey(stIdentifier));
        }

        /// <summary>The sub-element of that identifier; null when there is none.</summary>
        public IDataElement this[string stIdentifier]
        {
            get
            {
                IDataElement element;
                if (!_elements.TryGetValue(stIdentifier, out element) && _bOpen && stIdentifier != null)
                {
                    element = new StructMember(stIdentifier);
                    _elements.Add(stIdentifier, element);
                }
                return element;
            }
        }

        /// <summary>The sub-element at the position, in the order they were added.</summary>
        public IDataElement this[int nIndex]
        {
            get { return new List<IDataElement>(_elements.Values)[nIndex]; }
        }

        /// <summary>Adds a member (an element of an array, a copied member).</summary>
        internal void Add(IDataElement element)
        {
            _elements[(element as IDataElement2)?.Identifier ?? element.VisibleName] = element;
        }

        public IEnumerator GetEnumerator()
        {
            return _elements.Values.GetEnumerator();
        }
    }
}
