// Stand-in of the host (IDE core) type AdditionalDirInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Extra information on a directory of the controller's file system.</summary>
    public class AdditionalDirInfo
    {
    }
}
