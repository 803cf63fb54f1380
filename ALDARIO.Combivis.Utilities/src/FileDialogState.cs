// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: the saved folder of one file dialog.
using System;
using System.IO;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>The folder of a file dialog (or of a file or folder path) under the dialog's guid; serialized to XML.</summary>
    public class FileDialogState
    {
        public FileDialogState()
        {
        }

        /// <summary>The folder of the file the dialog chose, or its initial folder when it chose none.</summary>
        public FileDialogState(FileDialog fd, Guid guid)
            : this(string.IsNullOrEmpty(fd.FileName) ? fd.InitialDirectory : fd.FileName, guid)
        {
        }

        /// <summary>A folder is kept as it is; of a file, its folder.</summary>
        public FileDialogState(string fileOrDir, Guid guid)
        {
            Guid = guid;
            Directory = string.IsNullOrEmpty(fileOrDir) || System.IO.Directory.Exists(fileOrDir) ? fileOrDir : Path.GetDirectoryName(fileOrDir);
        }

        public Guid Guid { get; set; }

        public string Directory { get; set; }
    }
}
