// Missing vendor code (Waa.Devices.ShapeControllers.DevicesBase), written for this build from its callers (166's
// project-constraints verifier); not the vendor's own file. Compiled into 166_Hadron.
using Waa.Devices.DeviceData.DevicesBase;

namespace Waa.Devices.ShapeControllers.DevicesBase
{
    /// <summary>The shape of a rack in the configuration diagram; its family is the family category its device lists (0: none).</summary>
    public class RackBase
    {
        public RackBase(RackDataBase rack)
        {
            Rack = rack;
            Family = rack.IsOfCategory(DeviceCategories.NextoFamilyId) ? DeviceCategories.NextoFamilyId : 0;
        }

        public RackDataBase Rack { get; }

        public int Family { get; }
    }
}
