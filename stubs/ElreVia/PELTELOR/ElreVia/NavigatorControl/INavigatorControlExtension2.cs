// Stand-in of the host (IDE core) type INavigatorControlExtension2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>A navigator extension that also changes object icons. Implemented by parts: a member added here must be in every implementer.</summary>
    public interface INavigatorControlExtension2 : INavigatorControlExtension
    {
        NavigatorIconCallback GetAdditionalIconCallback(INavigatorControl control);
    }
}
