// Stand-in of the host (IDE core) type IFdtAdditionalControl2: a plain replacement so the parts compile and run; not the real host.
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>An additional control with custom parameters of its own, kept in the DTM's parameter document.</summary>
    public interface IFdtAdditionalControl2 : IFdtAdditionalControl
    {
        event FdtAdditionalControlIsModifed IsModified;

        void ReloadCustomParameter();

        XmlDocument SaveCustomParameter(IConnector connector, XmlDocument dtmParameterXml);

        void UpdateControlStates(bool bEnable);
    }
}
