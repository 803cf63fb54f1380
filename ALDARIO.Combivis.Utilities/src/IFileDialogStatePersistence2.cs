// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: the last folder of each file dialog.
using System;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>Remembers the folder of a file dialog, by a guid per dialog, in the user's options (part 086, FileDialogStatePersistenceManager).</summary>
    public interface IFileDialogStatePersistence2
    {
        void SaveState(FileDialog fd, Guid guid);

        /// <summary>Sets the dialog's initial folder to the one saved for the guid.</summary>
        void RestoreState(FileDialog fd, Guid guid);

        void SaveState(string fileOrDir, Guid guid);

        /// <summary>The folder saved for the guid, or an empty string.</summary>
        string RestoreState(Guid guid);
    }
}
