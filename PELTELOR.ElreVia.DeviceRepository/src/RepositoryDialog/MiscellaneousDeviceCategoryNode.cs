// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (a row of the repository dialog's tree).
namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>The row of the devices whose category no plug-in defines.</summary>
    internal class MiscellaneousDeviceCategoryNode : AbstractDeviceGroupNode
    {
        public MiscellaneousDeviceCategoryNode()
            : base(null)
        {
        }

        public override string Name
        {
            get { return Strings.MiscellaneousCategoryName; }
        }
    }
}
