// Stand-in of the host (IDE core) type ILibManEditorExtensionPage2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditorExtensionPage2 : ILibManEditorExtensionPage
    {
        /// <summary>Whether the page holds the position (a library id).</summary>
        bool ContainsRange(long nPosition, int nLength);

        void Select(long nPosition, int nLength);

        /// <summary>The position selected in the page; left unchanged when nothing is selected.</summary>
        void GetSelection(ref long nPosition, ref int nLength);
    }
}
