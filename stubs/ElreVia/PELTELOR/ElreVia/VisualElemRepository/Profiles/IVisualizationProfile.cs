// Stand-in of the host (IDE core) type IVisualizationProfile: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    /// <summary>A visualization profile (a set of element versions) that a project can use.</summary>
    public interface IVisualizationProfile
    {
    }
}
