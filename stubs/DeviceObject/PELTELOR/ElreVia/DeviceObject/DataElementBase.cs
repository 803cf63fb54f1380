// Stand-in half of the host's device object plug-in (type DataElementBase): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The data of a parameter: its type.</summary>
    internal class DataElementBase
    {
        readonly string _stTypeName;

        public DataElementBase(string stTypeName)
        {
            _stTypeName = stTypeName;
        }

        /// <summary>Whether the element has a type of the IEC language.</summary>
        public bool HasIecType
        {
            get { return !string.IsNullOrEmpty(_stTypeName); }
        }

        /// <summary>The type name as the description gives it (empty for none).</summary>
        public string Type
        {
            get { return _stTypeName; }
        }

        public string GetTypeName(string stPrefix)
        {
            return stPrefix + _stTypeName;
        }
    }
}
