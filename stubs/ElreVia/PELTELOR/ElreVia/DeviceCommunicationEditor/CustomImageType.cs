// Stand-in of the host (IDE core) type CustomImageType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>Which picture of the communication page a custom image provider is asked for.</summary>
    public enum CustomImageType
    {
        PC,
        Gateway,
        Plc,
    }
}
