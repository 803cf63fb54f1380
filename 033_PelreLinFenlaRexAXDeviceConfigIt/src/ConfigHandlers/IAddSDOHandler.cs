using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers
{
    /// <summary>
    /// A special handler to add SDOs
    /// </summary>
    public interface IAddSDOHandler : IDeviceConfigHandler
    {
        /// <summary>
        /// Creates an SDO parameter on the connector with the given access rights, channel type,
        /// type name and section.
        /// </summary>
        IParameter AddParameter(IConnector connector, string name, string description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType,
    	    string strType, string strSectionName);
        /// <summary>
        /// return the available sdo id
        /// </summary>
        /// <param name="connector"></param>
        /// <returns></returns>
        long GetAvailableSDOId(IConnector connector);
        /// <summary>
        /// Like AddParameter, but the caller supplies the id, such as one from GetAvailableSDOId.
        /// </summary>
        IParameter AddSectionParameter(IConnector connector, long lId, string name, string description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType,
            string strType, string sectionName);
    }
}
