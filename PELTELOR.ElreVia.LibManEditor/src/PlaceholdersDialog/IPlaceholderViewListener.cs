// Missing code of part 141 (library manager editor), written for this build: the controller of the placeholder dialog as the dialog sees it.
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    /// <summary>What the view (the dialog) tells its controller.</summary>
    public interface IPlaceholderViewListener
    {
        /// <summary>Fills the view with the placeholders of the library manager object.</summary>
        void Initialize(ILibManObject5 libManObject);

        /// <summary>Redirects the unresolved unbound placeholders to their newest candidates.</summary>
        void UpdateUnresolvedUnboundPlaceholder();

        /// <summary>Writes the changed redirections into the object; the names of the placeholders changed and the dialog's result.</summary>
        IEnumerable<string> ApplyChanges(out DialogResult dialogResult);
    }
}
