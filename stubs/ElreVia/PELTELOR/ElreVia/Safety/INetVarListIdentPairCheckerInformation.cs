// Stand-in of the host (IDE core) type INetVarListIdentPairCheckerInformation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Safety
{
    /// <summary>The pair of list identifiers (even and odd channel) of a safety network variable list.</summary>
    public interface INetVarListIdentPairCheckerInformation
    {
        string CIListIdentifierEven { get; }

        string CIListIdentifierOdd { get; }
    }
}
