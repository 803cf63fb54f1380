// Stand-in of the host (IDE core) type ICommunicationSettings6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ICommunicationSettings6 : ICommunicationSettings5
    {
        /// <summary>Whether the communication with the device is encrypted.</summary>
        bool IsCommunicationEncrypted { get; set; }
    }
}
