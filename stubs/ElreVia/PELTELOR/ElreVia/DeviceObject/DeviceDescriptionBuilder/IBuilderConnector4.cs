// Stand-in of the host (IDE core) type IBuilderConnector4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>A connector that can be left out of the device's status page.</summary>
    public interface IBuilderConnector4 : IBuilderConnector3
    {
        void SetHideInStatusPage(bool bHide);
    }
}
