/*
 * Builds a Module element that points either to another device, through a DeviceRefIdentification,
 * or to a local module id. SetBasename may add one basename attribute.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    internal class ModuleBuilder : BuilderBase, IBuilderModule2
    {
        public ModuleBuilder(BuilderContext context, int nDeviceType, string stDeviceId, string stVersion) : base(context)
        {
            _xmlElement = new NodeBuilder("Module");            
            DeviceRefIdentificationBuilder deviceRefIdentification = new DeviceRefIdentificationBuilder(_context, nDeviceType, stDeviceId, stVersion);            
            _xmlElement.AppendChild(deviceRefIdentification.Value);
        }

        public ModuleBuilder(BuilderContext context, string stModuleId) : base(context)
        {
            _xmlElement = new NodeBuilder("Module");
            _xmlElement.AppendChild("LocalModuleId", stModuleId);
        }

        public void SetBasename(string stBasename)
        {
            string basenameControl = _xmlElement.GetAttribute("basename");
            // Throws when a basename is already present, and also when the given value is null or
            // empty.
            if (basenameControl == null && stBasename != null && stBasename != "")
            {
                _xmlElement.AddStringAttribute("basename", stBasename);
            }
            else
            {
                throw new ApplicationException("Only one basename Attribute per Module is allowed");
            }
        }
    }
}
