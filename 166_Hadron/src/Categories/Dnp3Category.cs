/*
 * Declares a device category with a fixed numeric id and a localized name. Its type GUID is the
 * parent GUID used by the Ethernet DNP3 category.
 */
using PELTELOR.ElreVia.Core.Components;

namespace Hadron.Categories
{
    [TypeGuid("{1fc1d667-d297-4bb7-9ebe-229ea3ebfd08}")]
    public class Dnp3Category : BaseCategory
    {
        private const int CategoryId = 43200;

        public override int Category => CategoryId;
        public override string Name => Strings.DeviceCategory_Dnp3;
    }
}
