// Missing code of part 141 (library manager editor), written for this build: the command behind the editor's "download missing libraries" button.
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Reports the libraries the library manager in front references but that are not installed. The host has no library
    /// download servers, so nothing is downloaded: the message names the missing libraries.
    /// </summary>
    [TypeGuid("{711f1a2c-c09c-4e05-b5d2-a30ceba08bcf}")]
    public class OpenDownloadMissingLibrariesDialogCommand : AbstractLibraryCategoryCommand, IStandardCommand
    {
        static readonly string[] BATCH_COMMAND = new string[] { "libman", "downloadmissinglibraries" };

        /// <summary>The command's type guid (it is found by it in the command manager).</summary>
        public static Guid Guid
        {
            get { return TypeGuidAttribute.FromType(typeof(OpenDownloadMissingLibrariesDialogCommand)).Guid; }
        }

        public string Name
        {
            get { return Strings.DownloadMissingLibraries_Name; }
        }

        public string Description
        {
            get { return Strings.DownloadMissingLibraries_Description; }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public bool Enabled
        {
            get { return APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront is LibManControl; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu && Enabled;
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(params string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            var control = APEnvironment.Engine.Frame == null ? null : APEnvironment.Engine.Frame.EditorViewInFront as LibManControl;
            if (control != null)
                OpenDownloadMissingLibrariesDialog(control.GetLibManObject(false) as ILibManObjectSupportsLibraryDownload, false);
        }

        /// <summary>The display names of the references of the library manager that have no library file; unless silent, a message lists them.</summary>
        public string[] OpenDownloadMissingLibrariesDialog(ILibManObjectSupportsLibraryDownload libManObject, bool bSilent)
        {
            var lmo = libManObject as ILibManObject;
            if (lmo == null)
                return new string[0];
            string[] missing = lmo.GetAllLibraries(true).Where(IsMissing).Select(item => item.Name).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
            if (!bSilent)
            {
                if (missing.Length == 0)
                    APEnvironment.Engine.MessageService.Information(Strings.NoLibrariesMissing);
                else
                    APEnvironment.Engine.MessageService.Warning(string.Format(Strings.MissingLibrariesNotDownloadable, Environment.NewLine + string.Join(Environment.NewLine, missing)));
            }
            return missing;
        }

        static bool IsMissing(ILibManItem item)
        {
            try
            {
                if (item.FileReference != null)
                    return false;
            }
            catch (ApplicationException)
            {
            }
            var placeholder = item as IPlaceholderLibManItem3;
            return placeholder == null || !placeholder.ResolutionNotRequired;
        }
    }
}
