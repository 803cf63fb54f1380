// Written for this build: part of the device description builder's code that was not shipped with 176 (the builder itself, the host's plug-in that parts create by its type guid).
using System;
using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// The device description builder: the strings, files, identification, info and device given to it make one device
    /// description of the repository's format (DeviceDescription with its Types, Strings, Files, Device and Modules).
    /// </summary>
    [TypeGuid("{7bac9d1c-3d8c-4ce4-b614-108cf39eeef3}")]
    public class Builder : IBuilder5
    {
        readonly BuilderContext _context = new BuilderContext();
        Version _importPluginVersion;
        bool _bBuilt;

        public Builder()
        {
            _context.DeviceDescription.AppendChild(_context.Strings);
            _context.DeviceDescription.AppendChild(_context.Files);
            _context.DeviceDescription.AppendChild(_context.Device);
        }

        public void SetStringsNamespace(string stNamespace)
        {
            _context.StringNamespace = stNamespace;
        }

        public void SetTypesNamespace(string stNamespace)
        {
            _context.TypeNamespace = stNamespace;
        }

        public void SetFilesNamespace(string stNamespace)
        {
            _context.FileNamespace = stNamespace;
        }

        public void SetImportPluginVersion(Version version)
        {
            _importPluginVersion = version;
        }

        public IBuilderDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion)
        {
            return new DeviceIdentificationBuilder(_context, nType, stId, stVersion);
        }

        public IBuilderStringRef AddStringRef(string stLanguage, string stIdentifier, string stValue)
        {
            return new StringRefBuilder(_context, stLanguage, stIdentifier, stValue);
        }

        public IBuilderFileRef AddFileRef(string stLanguage, string stFileRefType, string stIdentifier, string stFileName)
        {
            return new FileRefBuilder(_context, stLanguage, stFileRefType, stIdentifier, stFileName);
        }

        public IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon)
        {
            return new DeviceInfoBuilder(_context, name, description, vendor, stOrderNumber, image, icon);
        }

        public IBuilderDevice2 CreateDevice2(bool bHideInCatalogue, IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo)
        {
            return new DeviceBuilder(_context, bHideInCatalogue, deviceIdentification, deviceInfo);
        }

        public IBuilderValueType CreateValueType(string stType)
        {
            return new ValueTypeBuilder(_context, stType);
        }

        public IBuilderStructType AddStructType(string stName)
        {
            return new StructTypeBuilder(_context, stName);
        }

        public IBuilderEnumType AddEnumType(string stName, string stBaseType)
        {
            return new EnumTypeBuilder(_context, stName, stBaseType);
        }

        public IBuilderBitfieldType AddBitfieldType(string stName, string stBaseType)
        {
            return new BitfieldTypeBuilder(_context, stName, stBaseType);
        }

        public IBuilderModuleDevice AddModuleDevice(string stModuleId, IBuilderDeviceInfo deviceInfo)
        {
            return new ModuleDeviceBuilder(_context, stModuleId, deviceInfo);
        }

        /// <summary>
        /// Writes the description as UTF-8 XML to the stream (left open, at its end). The types and parameter filters go
        /// before the strings when there are any; the version of the importing plug-in, when set, is an attribute of the
        /// root. A builder builds once.
        /// </summary>
        public void BuildDeviceDescription(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (!_bBuilt)
            {
                _bBuilt = true;
                if (_context.ParameterFilter.HasChildNodes)
                    _context.DeviceDescription.PrependChild(_context.ParameterFilter);
                if (_context.Types.HasChildNodes)
                    _context.DeviceDescription.PrependChild(_context.Types);
                if (_importPluginVersion != null)
                    _context.DeviceDescription.AddStringAttribute("importPluginVersion", _importPluginVersion.ToString());
            }
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = false };
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                _context.DeviceDescription.Dump(writer);
                writer.WriteEndDocument();
            }
        }
    }
}
