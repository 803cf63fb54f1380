// Stand-in half of the host's device object plug-in (type SymbolicAccessFB): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A function block generated for the symbolic access to a device's channels.</summary>
    internal class SymbolicAccessFB
    {
        public string stFbName;
        public string stPOUName;
        /// <summary>The instance the block extends (empty: none).</summary>
        public string stFBInstance;
        public LDictionary<string, LList<IParameter>> dictChannels = new LDictionary<string, LList<IParameter>>();
    }
}
