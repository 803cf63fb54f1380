// Stand-in half of the host's device object plug-in (type IoMapping): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The I/O mapping of a data element: the variables mapped to it and its IEC address (given by the device until fixed).</summary>
    internal class IoMapping : IIoMapping
    {
        private sealed class VariableMapping : IVariableMapping3
        {
            public VariableMapping(string stVariable, bool bCreateVariable, long lId)
            {
                Variable = stVariable;
                CreateVariable = bCreateVariable;
                Id = lId;
            }

            public string DefaultVariable { get; set; } = string.Empty;

            public long Id { get; }

            public string Variable { get; set; }

            /// <summary>The function block instance whose I/O channel the mapping maps (empty: none).</summary>
            public string IoChannelFBInstance { get; set; } = string.Empty;

            public bool CreateVariable { get; set; }
        }

        private sealed class VariableMappingCollection : IVariableMappingCollection
        {
            readonly List<IVariableMapping> _mappings = new List<IVariableMapping>();
            long _lLastId;

            public int Count
            {
                get { return _mappings.Count; }
            }

            public IVariableMapping this[int nIndex]
            {
                get { return _mappings[nIndex]; }
            }

            public IVariableMapping AddMapping(string stVariable, bool bCreateVariable)
            {
                var mapping = new VariableMapping(stVariable, bCreateVariable, ++_lLastId);
                _mappings.Add(mapping);
                return mapping;
            }

            public void RemoveAt(int nIndex)
            {
                _mappings.RemoveAt(nIndex);
            }

            public IEnumerator GetEnumerator()
            {
                return _mappings.GetEnumerator();
            }
        }

        public IVariableMappingCollection VariableMappings { get; } = new VariableMappingCollection();

        public bool AutomaticIecAddress { get; set; } = true;

        public string IecAddress { get; set; } = string.Empty;
    }
}
