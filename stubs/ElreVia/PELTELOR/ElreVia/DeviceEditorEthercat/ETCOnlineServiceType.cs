// Stand-in of the host (IDE core) type ETCOnlineServiceType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
    /// <summary>The kind of an EtherCAT online service request.</summary>
    public enum ETCOnlineServiceType
    {
        CoEService,
        MailboxService,
        eoeStation
    }
}
