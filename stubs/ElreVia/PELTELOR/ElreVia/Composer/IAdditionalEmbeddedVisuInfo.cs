// Stand-in of the host's application composer (an IDE core plug-in) type IAdditionalEmbeddedVisuInfo: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A visualization to embed (by name, in its target application).</summary>
    public interface IAdditionalEmbeddedVisuInfo
    {
        uint LinkId { get; }

        string ProxyVisuName { get; }

        string Target { get; }

        string VisuName { get; }
    }
}
