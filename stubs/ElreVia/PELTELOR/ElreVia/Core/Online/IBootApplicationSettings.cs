// Stand-in of the host (IDE core) type IBootApplicationSettings: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The boot application settings of an application.</summary>
    public interface IBootApplicationSettings
    {
        bool CreateBootApplicationOnDownload { get; }
    }
}
