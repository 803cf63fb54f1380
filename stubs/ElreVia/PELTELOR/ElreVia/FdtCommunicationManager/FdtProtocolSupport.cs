// Stand-in of the host (IDE core) type FdtProtocolSupport: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>How far a factory supports the protocols a DTM requires (the later names are those the PROFIBUS factories use).</summary>
    public enum FdtProtocolSupport
    {
        SUPPORT = 0,
        PartlySupported = 1,
        NotSupported = 2,
        NoneSupported = NotSupported,
        /// <summary>The DTM requires only protocols of the factory.</summary>
        Allowed = SUPPORT,
        /// <summary>The DTM requires a protocol of the factory beside others.</summary>
        DeviceMix = PartlySupported,
        NoSupport = NotSupported
    }
}
