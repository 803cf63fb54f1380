// Part 185's own code that was not shipped, written for this build: the options of a comparison in the tree diff view.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// How the tree diff view compares two projects. By default nothing is ignored, renamed objects are matched with
    /// their old names (as in the diff view), and equal projects are reported.
    /// </summary>
    internal class ProjectDiffOptions : IProjectDiffOptions
    {
        public bool IgnoreWhitespace { get; set; }

        public bool IgnoreComments { get; set; }

        public bool IgnoreProperties { get; set; }

        public bool CollapseRenames { get; set; } = true;

        public bool ShowProjectsAreEqualMessage { get; set; } = true;

        public AssumeEqualDelegate AssumeEqualCallback { get; set; }

        public AssumeFailureDelegate MarkAsFailureCallback { get; set; }
    }
}
