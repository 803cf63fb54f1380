// Stand-in of the host's application composer (an IDE core plug-in) type ITargetEmbeddedVisuInfo: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A visualization to embed in place of the placeholder element of a page visualization.</summary>
    public interface ITargetEmbeddedVisuInfo
    {
        string Placeholder { get; }

        IAdditionalEmbeddedVisuInfo EmbeddedVisuInfo { get; }
    }
}
