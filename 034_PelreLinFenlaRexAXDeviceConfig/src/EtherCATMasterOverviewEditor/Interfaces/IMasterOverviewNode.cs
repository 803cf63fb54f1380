/*
 * An overview row that also links back to its master's overview data.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Interfaces
{
    public interface IMasterOverviewNode : IOverviewData
    {
        IECATMasterOverviewData EcatMasterOverviewData { get; }
    }
}
