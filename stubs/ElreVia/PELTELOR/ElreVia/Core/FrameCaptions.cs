// Stand-in of the host (IDE core) type FrameCaptions: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>The caption of a view shown by a frame, an extension member like the other views of a frame (see FrameViews).</summary>
    public static class FrameCaptions
    {
        extension(IFrame frame)
        {
            /// <summary>Shows the view's caption again: on its tab, and as the window's title when it is the active view.</summary>
            public void UpdateCaption(IView view)
            {
                if ((view as System.Windows.Forms.Control)?.Parent is System.Windows.Forms.TabPage page)
                    page.Text = view.Caption;
                if (view != null && frame.Form != null && frame.ActiveView == view)
                    frame.Form.Text = view.Caption;
            }
        }
    }
}
