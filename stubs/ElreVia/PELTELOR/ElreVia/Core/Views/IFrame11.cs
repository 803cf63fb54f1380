// Stand-in of the host (IDE core) type IFrame11: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A frame whose views can float (outside the main window).</summary>
    public interface IFrame11 : IFrame5
    {
        /// <summary>The screen area of the view when it floats; Rectangle.Empty when it is docked.</summary>
        System.Drawing.Rectangle GetFloatingRectangle(IView view, bool bScreenCoordinates);
    }
}
