// Stand-in half of the host's visual editor plug-in (type BoundObjectProgrammingSystemAccessWebView2): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode
{
    /// <summary>
    /// The object the browser page's script reaches the editor through: the page tells it the id its client got on
    /// the controller, and hands it the keys it does not use.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class BoundObjectProgrammingSystemAccessWebView2
    {
        readonly IBrowserOnlineContextWebView2 _context;

        internal BoundObjectProgrammingSystemAccessWebView2(IBrowserOnlineContextWebView2 context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            _context = context;
        }

        /// <summary>The id of the page's client on the controller; uint.MaxValue while none is registered.</summary>
        public uint ExternId { get; set; } = uint.MaxValue;

        /// <summary>A key the page does not use: true when the editor took it.</summary>
        public bool HandleKey(bool down, int keyCode, int keyFlags)
        {
            return !_context.Closed && _context.KeyboardHandling.HandleKey(down, keyCode, keyFlags);
        }
    }
}
