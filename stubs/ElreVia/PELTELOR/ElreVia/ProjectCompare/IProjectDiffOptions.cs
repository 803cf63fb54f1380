// Stand-in of the host (IDE core) type IProjectDiffOptions: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>How two projects are compared in the tree diff view.</summary>
    public interface IProjectDiffOptions
    {
        bool IgnoreWhitespace { get; set; }

        bool IgnoreComments { get; set; }

        bool IgnoreProperties { get; set; }

        /// <summary>An object renamed in one project is matched with its old name in the other (a name difference, not an addition and a deletion).</summary>
        bool CollapseRenames { get; set; }

        bool ShowProjectsAreEqualMessage { get; set; }

        /// <summary>Pairs of objects (left guid, right guid) for which this returns true are taken as equal without comparing.</summary>
        AssumeEqualDelegate AssumeEqualCallback { get; set; }

        /// <summary>Pairs of objects for which this returns exceptions are marked as failed.</summary>
        AssumeFailureDelegate MarkAsFailureCallback { get; set; }
    }
}
