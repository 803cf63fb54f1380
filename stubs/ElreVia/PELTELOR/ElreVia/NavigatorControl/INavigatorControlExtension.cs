// Stand-in of the host (IDE core) type INavigatorControlExtension: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>A plug-in that adds a filter and a rendering callback to the navigators.</summary>
    public interface INavigatorControlExtension
    {
        NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control);

        NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control);
    }
}
