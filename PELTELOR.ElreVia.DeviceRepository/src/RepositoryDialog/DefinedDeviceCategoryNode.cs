// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (a row of the repository dialog's tree).
using System.Drawing;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>The row of a device category that a plug-in defines.</summary>
    internal class DefinedDeviceCategoryNode : AbstractDeviceGroupNode
    {
        readonly IDeviceCategory _category;

        public DefinedDeviceCategoryNode(AbstractDeviceGroupNode parent, IDeviceCategory category)
            : base(parent)
        {
            _category = category;
        }

        public override string Name
        {
            get { return _category.Name; }
        }

        public override Icon Icon
        {
            get { return _category.SmallIcon ?? base.Icon; }
        }

        public override IDeviceCategory DeviceCategory
        {
            get { return _category; }
        }
    }
}
