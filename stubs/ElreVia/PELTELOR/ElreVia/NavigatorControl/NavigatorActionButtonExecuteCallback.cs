// Stand-in of the host (IDE core) type NavigatorActionButtonExecuteCallback: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>Run when an action button of a navigator row is clicked.</summary>
    public delegate void NavigatorActionButtonExecuteCallback(INavigatorControl control, int projectHandle, System.Guid objectGuid);
}
