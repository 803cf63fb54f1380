// Stand-in of the host (IDE core) type NVLPositions: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Safety
{
    /// <summary>The items of a safety network variable list whose position a message can point at.</summary>
    public enum NVLPositions
    {
        ListOfIdents,
        LstIdents,
        LstIdentsWithPorts,
        ReceiverIdents,
        CMDHReceiverLstIdent,
        CfgNameTarget,
        RemoteDevice,
        SafetyAddress
    }
}
