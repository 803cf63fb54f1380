// Stand-in of the host (IDE core) type ILocalizationManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectLocalization
{
    /// <summary>The project localization manager. (Members are added as parts need them.)</summary>
    public interface ILocalizationManager
    {
        ILocalizationHelper Helper { get; }
    }
}
