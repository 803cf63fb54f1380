// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (a row of the repository dialog's tree).
using System.Drawing;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>The row of a device family of a vendor.</summary>
    internal class DeviceFamilyNode : AbstractDeviceGroupNode
    {
        public DeviceFamilyNode(AbstractDeviceGroupNode parent, IDeviceFamily family)
            : base(parent)
        {
            DeviceFamily = family;
        }

        public IDeviceFamily DeviceFamily { get; }

        public override string Name
        {
            get { return DeviceFamily.Name; }
        }

        public override Icon Icon
        {
            get { return DeviceFamily.SmallIcon ?? base.Icon; }
        }
    }
}
