// Stand-in of the host (IDE core) type IVersionSelectionControl: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
    public interface IVersionSelectionControl
    {

        /// <summary>Whether a newer version is available.</summary>
        bool NewVersionAvailable(bool bAutomaticUpdate);

        void Initialize();

        void Save();

        void Cancel();
    }
}
