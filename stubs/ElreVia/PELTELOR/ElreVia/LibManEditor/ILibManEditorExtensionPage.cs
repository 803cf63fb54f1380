// Stand-in of the host (IDE core) type ILibManEditorExtensionPage: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditorExtensionPage
    {
        string Caption { get; }

        Control Control { get; }

        /// <summary>Names the page (to select it).</summary>
        string Identifier { get; }
    }
}
