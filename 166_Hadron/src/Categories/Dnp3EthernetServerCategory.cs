/*
 * Declares a device category whose parent GUID is the Ethernet DNP3 category's type GUID, which
 * makes it a sibling of the client category. It keeps the base class's Name-based description and
 * null icons.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace Hadron.Categories
{
    [TypeGuid("{65f034e2-8acc-422a-a530-7ffd984d6fbb}")]
    public class Dnp3EthernetServerCategory : BaseCategory
    {
        private const int CategoryId = 43211;
        private readonly Guid _parentCategoryId = new Guid("{b0d3bf3d-ab83-4c97-ac27-2c0826402af6}");

        public override int Category => CategoryId;
        public override string Name => Strings.DeviceCategory_Dnp3EthernetServer;
        public override Guid ParentDeviceCategory => _parentCategoryId;
    }
}
