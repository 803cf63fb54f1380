/*
 * Constant strings name three OPC UA information models by namespace URI: the core model, Device
 * Integration, and PLCopen IEC 61131-3.
 */
namespace ELREVIA.OpcUaSymbolPublishing.Domain
{
    internal static class WellKnownModelUri
    {
        internal const string OPC_UA = "http://opcfoundation.org/UA/";
        internal const string OPC_UA_DI = "http://opcfoundation.org/UA/DI/";
        internal const string PLCOPEN_IEC61131 = "http://PLCopen.org/OpcUa/IEC61131-3/";
    }
}
