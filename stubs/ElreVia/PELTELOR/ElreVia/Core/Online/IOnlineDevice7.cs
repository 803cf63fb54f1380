// Stand-in of the host (IDE core) type IOnlineDevice7: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An online device that can be reset to its state as delivered.</summary>
    public interface IOnlineDevice7 : IOnlineDevice6
    {
        /// <summary>Resets the controller to origin (removes its applications and files).</summary>
        void ResetOrigin();
    }
}
