// Written for this build (family code, from its callers in 091's parameter-list editor): the cursors shown while parameters are dragged (the family's pictures are not in the repository: system cursors stand for them).
using System.Windows.Forms;

namespace ALDARIO.Utilities.Cursors
{
    public static class CursorList
    {
        /// <summary>Dropping list entries (moves them).</summary>
        public static Cursor PasteParameterList { get { return System.Windows.Forms.Cursors.SizeNS; } }

        /// <summary>Dropping device parameters (adds them).</summary>
        public static Cursor PasteParameter { get { return System.Windows.Forms.Cursors.Hand; } }
    }
}
