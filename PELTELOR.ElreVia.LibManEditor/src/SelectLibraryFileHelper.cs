// Missing code of part 141 (library manager editor), written for this build: the file dialog that picks libraries to install.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Lets the user choose library files (several at once).</summary>
    internal static class SelectLibraryFileHelper
    {
        internal const string LIBRARY_FILTER = "Libraries (*.library;*.compiled-library;*.compiled-library-ge33)|*.library;*.compiled-library;*.compiled-library-ge33|All files (*.*)|*.*";

        /// <summary>The chosen files, none when the user cancels. The files are installed as they are (no converter: Guid.Empty).</summary>
        public static string[] SelectLibrariesToInstall(IWin32Window owner, out Guid converterGuid)
        {
            converterGuid = Guid.Empty;
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = LIBRARY_FILTER;
                dialog.Multiselect = true;
                dialog.CheckFileExists = true;
                return dialog.ShowDialog(owner) == DialogResult.OK ? dialog.FileNames : new string[0];
            }
        }
    }
}
