// Stand-in of the host (IDE core) type ICommunicationSettings2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>Communication settings that also name the target node.</summary>
    public interface ICommunicationSettings2 : ICommunicationSettings
    {
        string Name { get; set; }
    }
}
