/*
 * Declares a device category nested under the DNP3 category, because its parent GUID equals that
 * category's type GUID. The client and server categories in turn use this class's type GUID as
 * their parent.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace Hadron.Categories
{
    [TypeGuid("{b0d3bf3d-ab83-4c97-ac27-2c0826402af6}")]
    public class Dnp3EthernetCategory : BaseCategory
    {
        private const int CategoryId = 43210;
        private readonly Guid _parentCategoryId = new Guid("{1fc1d667-d297-4bb7-9ebe-229ea3ebfd08}");

        public override int Category => CategoryId;
        public override string Name => Strings.DeviceCategory_Dnp3Ethernet;
        public override Guid ParentDeviceCategory => _parentCategoryId;
    }
}
