// Stand-in of the host (IDE core) type IIECTextEditor: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>The IEC text editor as other plug-ins use it: the edited object, marks and the selection (positions are line id and offset).</summary>
    public interface IIECTextEditor : IEditorView, IEditor
    {
        IEditor Editor { get; }

        void Mark(long nPosition, int nLength, object tag);

        void UnmarkAll(object tag);

        void Select(long nPosition, int nLength);

        void GetSelection(out long nPosition, out int nLength);

        int ComparePositions(long nPosition1, long nPosition2);
    }
}
