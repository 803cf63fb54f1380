// Missing code of part 058, written for this build from its callers: the serial settings of an adapter of the second
// kind, which also has a port id (the COM connector's parameter 2).
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.Com
{
    public class ComConfigParserV2 : ComConfigParser
    {
        public ComConfigParserV2(IDeviceObjectProvider devObjProvider, string devObjIdentifier) : base(devObjProvider, devObjIdentifier)
        {
            PortId = new UInt16Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, (int)ConnectorId.COM, ComConstants.PARAM_ID_COM_ID_NO));
            LoadProperty(PortId, "PortId");
        }

        /// <summary>The port id (which port of the selected port type the adapter uses).</summary>
        public UInt16Component PortId { get; }
    }
}
