// Stand-in of the host (IDE core) type ILibraryUIServices: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Dialogs of the library manager that other plug-ins open.</summary>
    public interface ILibraryUIServices
    {
        /// <summary>Lets the user choose a library; returns its display name, or null if the dialog was cancelled.</summary>
        string SelectLibrary(IWin32Window owner, string stTitle, string stPrompt);
    }
}
