/*
 * Builds a DeviceIdentification element with Type, Id and Version as child elements. The type
 * number is written as decimal text.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class DeviceIdentificationBuilder : BuilderBase, IBuilderDeviceIdentification
    {
        public DeviceIdentificationBuilder(BuilderContext context, int nType, string stId, string stVersion) : base(context)
        {
            _xmlElement = new NodeBuilder("DeviceIdentification");
            _xmlElement.AppendChild("Type", nType.ToString());
            _xmlElement.AppendChild("Id", stId);
            _xmlElement.AppendChild("Version", stVersion);
        }
    }
}
