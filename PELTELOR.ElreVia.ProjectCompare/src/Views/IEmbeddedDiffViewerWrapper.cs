// Part 185's own code that was not shipped, written for this build: marks the tree diff view's wrapper of other viewers.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A viewer that wraps another plug-in's diff viewer; its differences are taken over as one whole object (toggled).</summary>
    internal interface IEmbeddedDiffViewerWrapper : IEmbeddedDiffViewer2
    {
    }
}
