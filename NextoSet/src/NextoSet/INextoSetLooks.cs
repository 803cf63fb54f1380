// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
using CodeObject;

namespace NextoSet
{
    /// <summary>Tells whether an object is a device of a set, by role.</summary>
    public interface INextoSetLooks
    {
        DeviceLook Target { get; }

        DeviceLook Bus { get; }

        DeviceLook Cpu { get; }

        DeviceLook Module { get; }
    }
}
