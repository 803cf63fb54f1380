// Stand-in of the host (IDE core) type ITargetSettingsUser: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    /// <summary>Marks the plug-in class ([TypeGuid]) through which a plug-in reads target settings.</summary>
    public interface ITargetSettingsUser
    {
    }
}
