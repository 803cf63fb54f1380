// Stand-in of the host (IDE core) type INetVarNetworkConfigItemCheckerInformation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Safety
{
    /// <summary>One network item (list identifiers, port, address) of a safety network variable list.</summary>
    public interface INetVarNetworkConfigItemCheckerInformation
    {
        INetVarListIdentPairCheckerInformation CIAssociatedListIdent { get; }

        string CIPort { get; }

        string CIIPAddress { get; }
    }
}
