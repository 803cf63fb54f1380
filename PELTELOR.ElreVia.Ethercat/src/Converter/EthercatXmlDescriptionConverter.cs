// Written for this build: the EtherCAT plug-in's converter of description files whose root is EtherCATInfo or EtherCATModule
// (the device repository's importer of all formats creates it by this type guid for such files): it hands the file to the
// plug-in's converter of EtherCAT slave descriptions (the first IAdditionalEtherCATDevDescConverter of the program, 023's
// EthercatDeviceDescriptionConverter).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    [TypeGuid("{C4AFD144-43DA-4046-8C57-EDD48E9BE8ED}")]
    public class EthercatXmlDescriptionConverter : IDeviceDescriptionConverter4, IDeviceDescriptionConverterMessages
    {
        IDeviceDescriptionConverter4 _converter;

        IDeviceDescriptionConverter4 Converter
        {
            get
            {
                if (_converter == null)
                {
                    Guid typeGuid = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IAdditionalEtherCATDevDescConverter).FullName).FirstOrDefault();
                    if (typeGuid == Guid.Empty)
                        throw new InvalidOperationException("The program has no converter of EtherCAT slave descriptions.");
                    _converter = (IDeviceDescriptionConverter4)ComponentManager.Singleton.CreateInstance(typeGuid);
                }
                return _converter;
            }
        }

        public bool Import(Stream stream, string stStreamName)
        {
            return Converter.Import(stream, stStreamName);
        }

        public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
        {
            return Converter.Import(stream, stStreamName, handler);
        }

        public int DeviceDescriptionCount
        {
            get { return _converter == null ? 0 : _converter.DeviceDescriptionCount; }
        }

        public string GetDeviceDescription(int nIndex, Stream stream)
        {
            return Converter.GetDeviceDescription(nIndex, stream);
        }

        public void CleanUp()
        {
            _converter?.CleanUp();
        }

        public uint[] ResponsibleDeviceTypes
        {
            get { return Converter.ResponsibleDeviceTypes; }
        }

        public bool CheckUpdateImportFile(Version pluginVersionInstalled, IDeviceDescription devdesc)
        {
            return Converter.CheckUpdateImportFile(pluginVersionInstalled, devdesc);
        }

        public void StartReImport()
        {
            Converter.StartReImport();
        }

        public void EndReImport()
        {
            Converter.EndReImport();
        }

        public Version GetImportPluginVersion(IDeviceDescription devdesc)
        {
            return Converter.GetImportPluginVersion(devdesc);
        }

        public bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc)
        {
            return Converter.ReImport(stream, stStreamName, devdesc);
        }

        public bool CheckUpdateExternalConverterFile(Version externalConverterVersion, IDeviceDescription devdesc)
        {
            return Converter.CheckUpdateExternalConverterFile(externalConverterVersion, devdesc);
        }

        public Version GetExternalConverterPluginVersion(IDeviceDescription devdesc)
        {
            return Converter.GetExternalConverterPluginVersion(devdesc);
        }

        public List<ConverterMessage> Messages
        {
            get { return (Converter as IDeviceDescriptionConverterMessages)?.Messages ?? new List<ConverterMessage>(); }
        }
    }
}
