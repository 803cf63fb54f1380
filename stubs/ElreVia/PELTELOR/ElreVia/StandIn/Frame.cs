// Stand-in of the host (IDE core) type Frame: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The frame of the stand-in host: its main window, created by the launcher under this type guid.</summary>
    [TypeGuid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}")]
    public class Frame : IFrame2
    {
        readonly MainWindow _window;

        public Frame()
        {
            _window = new MainWindow((Engine)SystemInstances.Engine);
        }

        public Form Form
        {
            get { return _window; }
        }

        public event ViewEventHandler ViewClosed;

        internal void OnViewClosed(IView view)
        {
            ViewClosed?.Invoke(this, new ViewEventArgs(view));
        }

        public event ViewEventHandler ViewOpened;

        internal void OnViewOpened(IView view)
        {
            ViewOpened?.Invoke(this, new ViewEventArgs(view));
        }
    }
}
