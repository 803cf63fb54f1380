// Stand-in of the host (IDE core) type TextListRowChangedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>A cell of a text list's row changed: the list (project and object), the row and the column (0: id, 1: default text, 2 on: the languages).</summary>
    public class TextListRowChangedEventArgs : EventArgs
    {
        public TextListRowChangedEventArgs(int nProjectHandle, Guid objectGuid, int nRowIndex, int nColumnIndex)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            RowIndex = nRowIndex;
            ColumnIndex = nColumnIndex;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public int RowIndex { get; }

        public int ColumnIndex { get; }
    }
}
