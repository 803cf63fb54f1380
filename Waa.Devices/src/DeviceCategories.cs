// Missing vendor code (Waa.Devices), written for this build from its callers (166's project-constraints verifier); not the
// vendor's own file. Compiled into 166_Hadron.
namespace Waa.Devices
{
    /// <summary>
    /// The device categories of this build's device-configuration layout (a device lists them in its description's
    /// categories): a rack, a power supply, and the family of a Nexto rack.
    /// </summary>
    public static class DeviceCategories
    {
        public const int RackCategoryId = 47000;

        public const int PowerSupplyCategoryId = 48000;

        /// <summary>A rack that also lists this category is of the Nexto family.</summary>
        public const int NextoFamilyId = 47001;
    }
}
