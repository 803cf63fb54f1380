// Stand-in of the host (IDE core) type INavigatorControlExtension4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>A navigator extension that adds action buttons to rows.</summary>
    public interface INavigatorControlExtension4 : INavigatorControlExtension
    {
        NavigatorActionButtonCallback GetAdditionalActionButtonCallback(INavigatorControl control);
    }
}
