// Stand-in of the host (IDE core) type IFrameInformation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>The settings of a frame element.</summary>
    public interface IFrameInformation
    {
        /// <summary>The names of the visualizations the frame can show.</summary>
        string[] ContainedVisualizations { get; }
    }
}
