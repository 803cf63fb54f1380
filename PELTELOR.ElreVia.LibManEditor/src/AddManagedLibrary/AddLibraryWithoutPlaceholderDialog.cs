// Missing code of part 141 (library manager editor), written for this build: the add-library dialog that adds libraries as they are.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
    /// <summary>The add-library dialog whose libraries are always added as libraries (never as the device's placeholders).</summary>
    public class AddLibraryWithoutPlaceholderDialog : AddManagedLibraryDialog2
    {
        public AddLibraryWithoutPlaceholderDialog(int nProjectHandle, Guid objectGuid, bool bMultiSelect)
            : base(nProjectHandle, objectGuid, false, bMultiSelect)
        {
        }

        /// <summary>
        /// Shows the dialog with the libraries given already chosen (null: none); <paramref name="bMultiSelect"/>: several
        /// can be chosen. The batch arguments of the libraries chosen, or null when it is cancelled.
        /// </summary>
        public static string[] CreateAndShowDialog(IWin32Window owner, IEnumerable<string> preselectedLibraries, bool bMultiSelect, int nProjectHandle, Guid objectGuid)
        {
            using (var dialog = new AddLibraryWithoutPlaceholderDialog(nProjectHandle, objectGuid, bMultiSelect))
            {
                if (preselectedLibraries != null)
                    dialog.SelectLibraries(new List<string>(preselectedLibraries).ToArray());
                return dialog.ShowDialog(owner) == DialogResult.OK ? dialog.CreateBatchArguments() : null;
            }
        }
    }
}
