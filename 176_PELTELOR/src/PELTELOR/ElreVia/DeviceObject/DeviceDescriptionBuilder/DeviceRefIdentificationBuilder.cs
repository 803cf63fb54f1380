/*
 * Builds the DeviceIdentification form that refers to another device. The type, id and optional
 * version are written as attributes, not child elements. Used by ModuleBuilder.
 */
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class DeviceRefIdentificationBuilder : BuilderBase,IBuilderDeviceIdentification
    {
        public DeviceRefIdentificationBuilder(BuilderContext context, int nType, string stId, string stVersion) : base(context)
        {
            _xmlElement = new NodeBuilder("DeviceIdentification");
            _xmlElement.AddStringAttribute("deviceType", nType.ToString());
            _xmlElement.AddStringAttribute("deviceId", stId);
            // A null or empty version leaves out the version attribute.
            if (!string.IsNullOrEmpty(stVersion))
            {
                _xmlElement.AddStringAttribute("version", stVersion);
            }
        }
    }
}
