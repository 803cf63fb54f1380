// Stand-in of the host (IDE core) type ContentInsertedEventHandler: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Handler of the text editor's notice that text was inserted.</summary>
    public delegate void ContentInsertedEventHandler(object sender, ContentChangedEventArgs e);
}
