// Stand-in of the host (IDE core) type ISupportOnlineInstancePreselection2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineUI
{
    /// <summary>An editor view that shows an instance chosen from outside.</summary>
    public interface ISupportOnlineInstancePreselection2
    {
        /// <summary>Shows the instance under the name.</summary>
        void SetInstancePath(string stInstanceName, bool bUpdate);
    }
}
