// Stand-in of the host (IDE core) type INavigatorControlExtension3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>A navigator extension that also renders the project row.</summary>
    public interface INavigatorControlExtension3 : INavigatorControlExtension
    {
        NavigatorProjectRenderingCallback GetProjectRenderingCallback(INavigatorControl control);
    }
}
