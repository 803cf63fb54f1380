using System.Collections.Generic;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core.DDF
{
    /// <summary>
    /// Provides the DDF reader for reading particular device.
    /// </summary>
    class DeltaDDFReader : IDDFReader
    {
        /// <summary>
        /// Reads the device information from DDF for the given device identification.
        /// </summary>
        /// <param name="id">
        /// The device identification for reading. <see cref="IDiaDeviceIdentification"/>
        /// </param>
        /// <returns>Returns the device description if the given device identification is identical to that in DDF. Otherwise returns null.</returns>
        public IDiaDeviceDescription ReadDDFfile(IDiaDeviceIdentification id)
        {
            // The product description file is looked up by product class, product code and version
            // together.
            IDeviceDescription deltaDDF = PelreLin.DranoVel.Product.DDF.DDFManager.CreateDDFByFullProductCode(id.ProductClass,
                id.ProductCode, id.DDFVersion);

            if (deltaDDF == null) { return null; }

            DeviceDescription devDesc = new DeviceDescription(id)
            {
                PortList = InitPortList(deltaDDF),
                Parser = (deltaDDF as PelreLin.DranoVel.Product.DDF.DeviceDescription).Parser
            };

            return devDesc;
        }

        /// <summary>
        /// Initailizes port list from DDF.
        /// </summary>
        /// <param name="deltaDDFData">The DDF DeviceDescription instance to read the port list from.</param>
        /// <returns>Returns port list for a particular device.</returns>
        private List<IPort> InitPortList(IDeviceDescription deltaDDFData)
        {
            List<IPort> portList = new List<IPort>();
            NetworkInfoManager nim = new NetworkInfoManager(deltaDDFData as PelreLin.DranoVel.Product.DDF.DeviceDescription);

            foreach (var keyValue in nim.NetworkInfoCollectionDict)
            {
                foreach (NetworkInfo netInfo in keyValue.Value)
                {
                    // Network entries that share a port id are merged into the first port built
                    // for that id, not added again.
                    IPort targetPort = portList.Find(p => p.PortId == keyValue.Key);
                    if (targetPort != null)
                    {
                        FBusType deltaType = netInfo.FieldbusType;
                        // Only fieldbus types the helper supports are added to an existing port;
                        // the first entry's type is always used, even when unsupported.
                        if (APEnvironment.FieldbusHelper.IsSupportedFieldbusType(deltaType))
                        {
                            // Fieldbus is used as a flag set, so one port can hold several bus
                            // types.
                            targetPort.Fieldbus = targetPort.Fieldbus | deltaType;
                        }
                        continue;
                    }

                    // Address, master flag and station data come only from the first network entry
                    // for a port.
                    targetPort = PortFactory.Create(keyValue.Key, ConvertToElreViaPortType(netInfo.InterfaceType), netInfo.FieldbusType, System.Guid.NewGuid());
                    targetPort.IPAddress = netInfo.IPAddress;
                    targetPort.IsMaster = netInfo.IsMaster;
                    targetPort.StationInfo = netInfo.StationInfo;
                    targetPort.StationSubInfo = netInfo.StationSubInfo;
                    portList.Add(targetPort);
                }
            }

            return portList;
        }


        private PortType ConvertToElreViaPortType(InterfaceType type)
        {
            PortType porttype = default(PortType);
            // Maps the enum by member name; a name absent from PortType leaves the default value.
            System.Enum.TryParse(System.Enum.GetName(typeof(InterfaceType), type), out porttype);

            return porttype;
        }

        /// <summary>
        /// Gets the port factory.
        /// </summary>
        /// <returns>Returns the <see cref="IPortFactory"/>.</returns>
        protected IPortFactory PortFactory
        {
            // Each access asks the component manager for a new factory instance.
            get { return ComponentManager.Singleton.CreateInstance<IPortFactory>(TypeGuidConstants.GUID_PORT_FACTORY_TYPEGUID); }
        }
    }
}
