/*
 * Declares a device category with a fixed numeric id and a localized name. It keeps the base
 * class's default parent GUID, description and icons.
 */
using PELTELOR.ElreVia.Core.Components;

namespace Hadron.Categories
{
    [TypeGuid("{57140fbb-1f0f-4dcf-a96c-cc5ba40d40cd}")]
    public class Iec61850Category : BaseCategory
    {
        private const int CategoryId = 43300;

        public override int Category => CategoryId;
        public override string Name => Strings.DeviceCategory_Iec61850;
    }
}
