using ELREVIA.OpcUaInformationModelRepository;
using Opc.Ua;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace ELREVIA.OpcUaClientEditor.Datasources
{
    /// <summary>
    /// The settings of an OPC UA client data source: the server (endpoint and security, or a
    /// variable that holds the configuration at run time) and where its address space is read
    /// (from the server, or from an installed information model).
    /// </summary>
    [TypeGuid("{5E2A9C14-7B3F-4D80-A6E1-0F9C3B7D2E45}"), StorageVersion("4.0.0.0")]
    public class ProviderSettings : GenericObject2, IProviderSettings
    {
        public ProviderSettings()
        {
            ServerURI = string.Empty;
            InformationModelSourceUri = string.Empty;
            MessageSecurityMode = MessageSecurityMode.None;
            SecurityPolicy = SecurityPolicy.None;
        }

        public string ServerURI { get; set; }

        public MessageSecurityMode MessageSecurityMode { get; set; }

        public SecurityPolicy SecurityPolicy { get; set; }

        public IUserAuthentification UserAuthentification { get; set; }

        /// <summary>True: the address space is browsed on the server; false: it is the installed model.</summary>
        public bool UseOnlineAddressSpace { get; set; }

        public string InformationModelSourceUri { get; set; }

        public InformationModelId OfflineModelIdentification { get; set; }

        /// <summary>True: the server configuration is read at run time from the variable below.</summary>
        public bool UseDynamicConfiguration { get; set; }

        public string DynamicConfigVariable { get; set; }
    }
}
