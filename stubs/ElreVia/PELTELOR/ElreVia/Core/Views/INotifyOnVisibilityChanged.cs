// Stand-in of the host (IDE core) type INotifyOnVisibilityChanged: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A view that is told when it is shown or hidden (after it asked for it).</summary>
    public interface INotifyOnVisibilityChanged
    {
        void OnVisibilityChanged(bool bVisible);

        void EnableVisibilityChangeNotification();
    }
}
