// Stand-in of the host (IDE core) type ICloseViewOnClose: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A view that is closed (not kept) when the main window closes. (Members are added as parts need them.)</summary>
    public interface ICloseViewOnClose
    {
    }
}
