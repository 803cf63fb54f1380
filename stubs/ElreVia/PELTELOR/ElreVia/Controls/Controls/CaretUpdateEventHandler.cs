// Stand-in of the host (IDE core) type CaretUpdateEventHandler: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Handler of the text editor's notice that the caret of the editor moved.</summary>
    public delegate void CaretUpdateEventHandler(object sender, EventArgs e);
}
