using System;
using System.Linq;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;

namespace PelreLin.FenlaRex.Core.DDFWrapper
{
    public class BaseDDFWrapper : IDDFWrapper
    {
        
        /// <summary>
        /// When null, Load returns false.
        /// </summary>
        private readonly IDDFWrapperSource _source;

        /// <summary>
        /// Set once by Load; the lookup methods read Schemas and Parameters with no null check, so
        /// Load must succeed before they are called.
        /// </summary>
        protected DDFWrapperStructure Definition { get; private set; }

        public BaseDDFWrapper(IDDFWrapperSource source)
        {
            _source = source;
        }

        /// <summary>
        /// Loads schema defintion from embedded definition module which is given within schema source.
        /// </summary>
        public Boolean Load()
        {
            if (_source == null)
                return false;

            // A definition already loaded is kept, so the resource is read at most once per
            // wrapper.
            if (Definition != null)
                return true;

            // load file from manifest resource
            using (System.IO.Stream stream = _source.SourceAssembly.GetManifestResourceStream(_source.ConfigPath))
            {
                // A missing resource gives a null stream, so Definition stays null and Load
                // returns false.
                Definition = GetDDFWrapperDefinition(stream);
            }

            return (Definition != null);
        }

        /// <summary>
        /// Gets the parameter list for a given device identification matching in <see cref="Definition"/>.
        /// </summary>
        /// <param name="deviceId">The device identification.</param>
        /// <param name="connectorName"> The name of current connection interface </param>
        public IDDFWrapperParamList GetParameterList(IDeviceIdentification deviceId, String connectorName)
        {
            DDFWrapperDevices schema = GetDeviceInfo(deviceId, connectorName);
            if (schema == null) return null;

            // The parameter block is picked by the matched device group's identifier, ignoring
            // case; the first block wins when several match.
            DDFWrapperParameters parameters = Definition.Parameters.FirstOrDefault(f =>
                    String.Equals(schema.Identifier, f.Identifier, System.StringComparison.OrdinalIgnoreCase));
            if (parameters != null)
            {
                IDDFWrapperParamList paramList = new DDFWrapperParamList(parameters);
                return paramList;
            }
            return null;
        }

        /// <summary>
        /// Gets the assigned identifier in definitioin for a given device identification.
        /// </summary>
        /// <param name="deviceId">The device identification.</param>
        /// <param name="connectorName"> The name of current connection interface </param>
        public String GetIdentifier(IDeviceIdentification deviceId, String connectorName)
        {
            // Null when no device group matches, which the callers treat as unsupported.
            return GetDeviceInfo(deviceId, connectorName)?.Identifier;
        }

        /// <summary>
        /// Checks if the device object is matched in the <see cref="Definition"/>.
        /// </summary>
        /// <param name="deviceId">The device identification.</param>
        /// <param name="connectorName"> The name of current connection interface </param>
        public Boolean IsMatchedDevice(IDeviceIdentification deviceId, String connectorName)
        {
            return GetDeviceInfo(deviceId, connectorName) != null;
        }

        /// <summary>
        /// Gets the definition instance from stream.
        /// </summary>
        /// <param name="stream">The stream contains the definition contents.</param>
        /// <returns>Parses and returns the definition instance from the given stream contents.</returns>
        protected DDFWrapperStructure GetDDFWrapperDefinition(System.IO.Stream stream)
        {
            if (stream == null)
                return null;

            // create instance from stream
            XmlSerializer serializer = new XmlSerializer(typeof(DDFWrapperStructure));
            // Malformed XML makes Deserialize throw instead of returning null.
            return (DDFWrapperStructure)serializer.Deserialize(stream);
        }

        /// <summary>
        /// Gets the device information for a given device identification matching in the definition.
        /// </summary>
        /// <param name="deviceId">The device identification.</param>
        /// <param name="connectorName"> The name of current connection interface </param>
        /// <returns>Returns the <see cref="DDFWrapperDevices"/> containing a matching device, otherwise returns null.</returns>
        private DDFWrapperDevices GetDeviceInfo(IDeviceIdentification deviceId, string connectorName)
        {
            // Groups and devices are searched in file order and the first match returns its whole
            // group, so earlier entries take priority.
            foreach (DDFWrapperDevices schema in Definition.Schemas)
            {
                foreach (DDFWrapperDevice device in schema.DeviceList)
                {
                    // A null connector and an empty connector are treated as equal; other names
                    // match ignoring case.
                    if (((String.IsNullOrEmpty(device.ConnectorInterface) && String.IsNullOrEmpty(connectorName)) ||
                         String.Equals(connectorName, device.ConnectorInterface, System.StringComparison.OrdinalIgnoreCase)))
                    {
                        // Module identifications also compare the module id; other devices compare
                        // only type, id and version.
                        if (deviceId is IModuleIdentification)
                        {
                            IModuleIdentification module = deviceId as IModuleIdentification;
                            if (FenlaRex.ControlLib.Utility.Utility.IsMatchWithCompatibleVersion(module.Type, module.Id, module.ModuleId, 
                                                                                    module.Version, (Int32)device.Type, device.Id, device.ModuleId, device.CompatibleVersion))
                                return schema;
                        }
                        else
                        {
                            if (FenlaRex.ControlLib.Utility.Utility.IsMatchWithCompatibleVersion(deviceId.Type, deviceId.Id, deviceId.Version, (Int32)device.Type, device.Id, device.CompatibleVersion))
                                return schema;
                        }
                    }
                }
            }
            return null;
        }
    }
}
