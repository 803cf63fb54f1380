// Written for this build: the EtherCAT plug-in's factory of its description converter (the device repository offers it in its
// install dialogs by its file filter and imports EtherCAT slave description files with the converter it makes).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    [TypeGuid("{3D5C8A17-6E24-4F9B-A0C3-81B7E2D4F596}")]
    public class EthercatDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
    {
        static readonly Guid GUID_CONVERTER = new Guid("{C4AFD144-43DA-4046-8C57-EDD48E9BE8ED}");

        public string Name
        {
            get { return Strings.ConverterName; }
        }

        public IDeviceDescriptionConverter Create()
        {
            return ComponentManager.Singleton.CreateInstance<IDeviceDescriptionConverter>(GUID_CONVERTER);
        }

        public string FileFilter
        {
            get { return Strings.ConverterFileFilter; }
        }
    }
}
