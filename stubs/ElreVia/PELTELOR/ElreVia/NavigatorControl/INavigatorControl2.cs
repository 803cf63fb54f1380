// Stand-in of the host (IDE core) type INavigatorControl2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>A later version of the navigator interface. (Its member is not on INavigatorControl because test doubles of several parts implement that one.)</summary>
    public interface INavigatorControl2 : INavigatorControl
    {
        /// <summary>Builds the tree anew (e.g. after device descriptions were installed).</summary>
        void Refill();
    }
}
