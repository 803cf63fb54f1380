/*
 * Fills in the single Device element owned by the context rather than creating a new one. The
 * constructor sets the hideInCatalogue flag and appends the identification and info nodes taken
 * from their concrete builders. The setters add further attributes.
 */
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class DeviceBuilder : DeviceBuilderBase, IBuilderDevice4
    {
        public DeviceBuilder(BuilderContext context, bool bHideInCatalogue, IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo) : base(context)
        {
            // Because Device is shared, a second DeviceBuilder on the same context would add its
            // attributes and children to the same element.
            _xmlElement = _context.Device;
            _xmlElement.AddBoolAttribute("hideInCatalogue", bHideInCatalogue);
            // Both arguments must be the concrete builders from this namespace, or the casts
            // throw.
            _xmlElement.AppendChild(((DeviceIdentificationBuilder)deviceIdentification).Value);
            _xmlElement.AppendChild(((DeviceInfoBuilder)deviceInfo).Value);
        }

        public void SetShowParamsInDevDescOrder(bool bEnable)
        {
            _xmlElement.AddBoolAttribute("showParamsInDevDescOrder", bEnable);
        }

        public void SetDownloadParamsInDevDescOrder(bool bEnable)
        {
            _xmlElement.AddBoolAttribute("downloadParamsDevDescOrder", bEnable);
        }

        public void SetOnlineHelpUrl(string stUrl)
        {
            _xmlElement.AddStringAttribute("onlineHelpUrl", stUrl);
        }
    }
}
