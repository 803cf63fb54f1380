/*
 * Declares the configuration of a Modbus TCP slave connection on top of ConnectorConfiguration.
 * Each public property returns the ConfigurationProperty stored under its key through the base
 * indexer, and its PropertyGenerator attribute carries the type and default value for that key.
 * The constructor ties the configuration to the module name TCPMASTER_SLAVE and loads the list of
 * selectable device types.
 */
using PelreLin.FenlaRex.ConfigurableComponent.Itf.EditData;
using PelreLin.FenlaRex.ConfigurableComponent.Itf.ProjectMetaData;
using PelreLin.FenlaRex.ConfigurableComponent.PluginEditor.Implementation;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.ModbusEditor.TCPMasterSlave
{
    public class TCPSlaveConfig : ConnectorConfiguration
    {
        /// <summary>
        /// Filled in the constructor; the view model reads each entry's VisibleName and DDFValue to
        /// map combo box names to stored values.
        /// </summary>
        private List<EnumerationClass> _deviceTypeItems;

        public List<EnumerationClass> DeviceTypeItems
        {
            get
            {
                return _deviceTypeItems;
            }
            set
            {
                _deviceTypeItems = value;
            }
        }

        [PropertyGenerator("Config_SlaveAddress", "SlaveAddress", typeof(uint), 0, "Address")]
        public PelreLin.FenlaRex.Sdk.ConfigurableComponent.ConfigurationProperty SlaveAddress
        {
            get
            {
                // The indexer key is the same string as the attribute's second argument; the view
                // model reads and writes Value and Range on the returned property.
                return this["SlaveAddress"];
            }
        }

        [PropertyGenerator("Config_Port", "PortValue", typeof(uint), 0, "Unsigned")]
        public PelreLin.FenlaRex.Sdk.ConfigurableComponent.ConfigurationProperty PortValue
        {
            get
            {
                return this["PortValue"];
            }
        }
        [PropertyGenerator("Config_ResponseTimeout", "ResponseTimeout", typeof(uint), 0, "ResponseTimeout")]
        public PelreLin.FenlaRex.Sdk.ConfigurableComponent.ConfigurationProperty ResponseTimeout
        {
            get
            {
                return this["ResponseTimeout"];
            }
        }

        /// <summary>
        /// Stored as bracketed text; the view model strips the first and last character on load and
        /// adds brackets back when saving.
        /// </summary>
        [PropertyGenerator("Config_TargetId", "IpAddress", typeof(string), "[0.0.0.0]", "IPAddress")]
        public PelreLin.FenlaRex.Sdk.ConfigurableComponent.ConfigurationProperty IpAddress
        {
            get
            {
                return this["IpAddress"];
            }
        }

        /// <summary>
        /// Holds a DDF value taken from DeviceTypeItems, not the visible name shown in the editor.
        /// </summary>
        [PropertyGenerator("Config_DeviceType", "DeviceType", typeof(EnumerationClass), "RALLAVIK_Modbus_Ethernet_SlaveNOV12_128_8_24P_RTC_compact_V300 (V3.2.9)", "ServerType")]
        public PelreLin.FenlaRex.Sdk.ConfigurableComponent.ConfigurationProperty DeviceType
        {
            get
            {
                return this["DeviceType"];
            }
        }

        [PropertyGenerator("Config_isconnected", "IsAutoReconnectSelected", typeof(bool), false, "AutoReconnect")]
        public PelreLin.FenlaRex.Sdk.ConfigurableComponent.ConfigurationProperty IsAutoReconnectSelected
        {
            get
            {
                return this["IsAutoReconnectSelected"];
            }
        }

        public TCPSlaveConfig(IConnectorEditorObjectProvider editorObjectProvider, PelreLin.FenlaRex.ConfigurableComponent.Itf.IModuleProperties.IModuleProperties publicPropertiesAccess) :
          base(editorObjectProvider, publicPropertiesAccess, ModbusTCPMasterModuleNames.TCPMASTER_SLAVE)
        {

            // Looks up the device types using the DeviceType default without its bracketed suffix,
            // the provider's project handle and the category "SlaveCategory".
            _deviceTypeItems = GetDeviceTypes("RALLAVIK_Modbus_Ethernet_SlaveNOV12_128_8_24P_RTC_compact_V300", editorObjectProvider.ProjectHandle, "SlaveCategory");
        }
    }
}
