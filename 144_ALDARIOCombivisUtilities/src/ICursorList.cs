/*
 * Declares an interface of two get-only cursor properties; referring to the interface type only
 * warns, but reading either property through it fails compilation, and each message names a
 * replacement.
 */
using System.Windows.Forms;

namespace ALDARIO.Combivis.Utilities
{
    [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> CursorList instead", false)]
    public interface ICursorList
    {
        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> CursorList instead", true)]
        Cursor PasteParameterList { get; }
        [System.Obsolete("This is only available in Versions <= 6.1.2.0. Use ALDARIOGeneralUtils -> CursorList instead", true)]
        Cursor PasteParameter { get; }
    }
}
