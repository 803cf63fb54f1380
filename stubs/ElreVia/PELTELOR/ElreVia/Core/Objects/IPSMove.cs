// Stand-in of the host (IDE core) type IPSMove: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A move of a node in the project structure, as handed to validators.</summary>
    public interface IPSMove
    {
        /// <summary>The node it is moved below.</summary>
        IPSNode NewParentNode { get; }

        /// <summary>The position among the new parent's children it is moved to.</summary>
        int NewIndex { get; }
    }
}
