// Missing code of part 141 (library manager editor), written for this build: the library dialogs other plug-ins and the editor open.
using System;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>Choosing a library, exporting a library file, installing a library file that needs converting.</summary>
    [TypeGuid("{881aeb4e-87ad-46e8-aec5-486b81054262}")]
    public class LibraryUIServices : ILibraryUIServices
    {
        static readonly LibraryUIServices s_singleton = new LibraryUIServices();

        internal static LibraryUIServices Singleton
        {
            get { return s_singleton; }
        }

        /// <summary>Lets the user choose one installed library; its display name, or null when cancelled.</summary>
        public string SelectLibrary(IWin32Window owner, string stTitle, string stPrompt)
        {
            using (var dialog = new AddLibraryWithoutPlaceholderDialog(-1, Guid.Empty, false))
            {
                if (!string.IsNullOrEmpty(stTitle))
                    dialog.Text = stTitle;
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return null;
                string[] arguments = dialog.CreateBatchArguments();
                return arguments.Length >= 2 ? arguments[1] : null;
            }
        }

        /// <summary>Asks where to and writes a copy of the library's file there.</summary>
        internal void ExportLibrary(IWin32Window owner, IManagedLibrary library)
        {
            string stSource = APEnvironment.ManagedLibraryMgr.GetFilePath(library);
            if (string.IsNullOrEmpty(stSource))
            {
                APEnvironment.Engine.MessageService.Error(string.Format(Strings.LibraryFileNotFound, library.DisplayName));
                return;
            }
            using (var dialog = new SaveFileDialog())
            {
                dialog.FileName = Path.GetFileName(stSource);
                string stExtension = Path.GetExtension(stSource);
                dialog.Filter = string.Format("{0} (*{1})|*{1}", Strings.LibraryFiles, stExtension);
                dialog.DefaultExt = stExtension;
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return;
                ExportLibrary(library, dialog.FileName);
            }
        }

        /// <summary>Writes a copy of the library's file to the path (an existing file is replaced).</summary>
        internal void ExportLibrary(IManagedLibrary library, string stTargetPath)
        {
            string stSource = APEnvironment.ManagedLibraryMgr.GetFilePath(library);
            if (string.IsNullOrEmpty(stSource) || !File.Exists(stSource))
                throw new FileNotFoundException(string.Format(Strings.LibraryFileNotFound, library.DisplayName), stSource);
            File.Copy(stSource, stTargetPath, true);
        }

        /// <summary>Libraries that need converting cannot be installed: the host has no library converters (an exception says so).</summary>
        internal IManagedLibrary ConvertAndInstallLibrary(IWin32Window owner, IManagedLibraryRepository repository, string stLibraryFile, Guid converterGuid)
        {
            throw new NotSupportedException(string.Format(Strings.LibraryConverterNotAvailable, Path.GetFileName(stLibraryFile)));
        }
    }
}
