// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
using PELTELOR.ElreVia.Core.Device;

namespace NextoSet
{
    /// <summary>Recognises the special modules that count as modules of any set.</summary>
    public interface INextoSpecialModule
    {
        bool IsSpecialModule(IDeviceIdentification deviceIdentification);
    }
}
