// Missing vendor code (ALDARIO.Combivis.Controls), written for part 091: the family's object list view with a vertical scroll event.
using System.Windows.Forms;
using BrightIdeasSoftware;

namespace ALDARIO.Combivis.Controls
{
    /// <summary>An object list view that tells when its rows were scrolled vertically (by the bar or the wheel).</summary>
    public class ObjectListViewEx : ObjectListView
    {
        private const int WM_VSCROLL = 0x115;
        private const int WM_MOUSEWHEEL = 0x20A;

        public event ScrollEventHandler ScrolledVertical;

        protected virtual void OnScrolledVertical(ScrollEventArgs e)
        {
            ScrolledVertical?.Invoke(this, e);
        }

        protected override void WndProc(ref Message m)
        {
            int top = TopItem == null ? 0 : TopItem.Index;
            base.WndProc(ref m);
            if (m.Msg == WM_VSCROLL || m.Msg == WM_MOUSEWHEEL)
            {
                int now = TopItem == null ? 0 : TopItem.Index;
                OnScrolledVertical(new ScrollEventArgs(ScrollEventType.ThumbPosition, top, now, ScrollOrientation.VerticalScroll));
            }
        }
    }
}
