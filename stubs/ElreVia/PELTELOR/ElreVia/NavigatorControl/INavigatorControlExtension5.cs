// Stand-in of the host (IDE core) type INavigatorControlExtension5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>A navigator extension that draws object rows itself.</summary>
    public interface INavigatorControlExtension5 : INavigatorControlExtension
    {
        INavigatorControlObjectNodeRenderer GetObjectNodeRenderer(INavigatorControl control);
    }
}
