/*
 * Declares a device category whose parent GUID is the Ethernet DNP3 category's type GUID, which
 * makes it a sibling of the server category. It keeps the base class's Name-based description and
 * null icons.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace Hadron.Categories
{
    [TypeGuid("{74fb0dd0-130c-48cf-896f-1977a6a5d887}")]
    public class Dnp3EthernetClientCategory : BaseCategory
    {
        private const int CategoryId = 43215;
        private readonly Guid _parentCategoryId = new Guid("{b0d3bf3d-ab83-4c97-ac27-2c0826402af6}");

        public override int Category => CategoryId;
        public override string Name => Strings.DeviceCategory_Dnp3EthernetClient;
        public override Guid ParentDeviceCategory => _parentCategoryId;
    }
}
