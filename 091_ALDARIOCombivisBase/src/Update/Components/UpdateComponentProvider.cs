/*
 * Downloads and deserializes the update info file named in the update options, keeps the
 * components that are valid for this app version and profile, and lazily yields one update
 * component per entry, grouped by action: file copies, executables, libraries, then device
 * descriptions. Because GetUpdateComponents is an iterator, nothing is downloaded until it is
 * enumerated. A download or parse failure is logged, recorded in the detection exception list, and
 * ends the sequence with no items. Category names are localized on the main form's UI thread, and
 * each after-update action maps to at most one follow-up action.
 */
using ALDARIO.Combivis.Base.Update.UpdateInfoFile;
using ALDARIO.Combivis.Options;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;
using ALDARIO.Combivis.Utilities.Update;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ALDARIO.Combivis.Base.Update.Components
{
    [TypeGuid("{6C9756FA-69CF-4C4A-8261-3CCB8F6F28F5}")]
    public class UpdateComponentProvider : IUpdateComponentProvider
    {
        #region fields

        /// <summary>
        /// This class never clears the list, so UpdateComponentDetectionExceptions reports failures
        /// from every enumeration of GetUpdateComponents so far.
        /// </summary>
        private List<Exception> _updateDetectionExceptions = new List<Exception>();

        #endregion


        /// <summary>
        /// Creates the associated <see cref="UpdateComponentBase"/> object to a <see cref="UpdateComponent"/>.
        /// Each object has some default settings to configure the update process and additional attributes for detailed handling.
        /// </summary>
        /// <returns>A <see cref="UpdateComponentBase"/> object.</returns>
        public IEnumerable<IUpdateComponent> GetUpdateComponents()
        {
            UpdateInfo kui;
            try
            {
                kui = UpdateUtilities.UpdateHelper.DownloadAndDeserializeXmlFile<UpdateInfo>(OptionAccess.UpdateOptions.ConfigPath);
            }
            catch (Exception e)
            {
                // The message joins the resource text, the exception message and, if present, the
                // inner exception message, separated by single spaces.
                string errmsg = Properties.Resources.rsErrorRetrievingUpdateComponents;
                errmsg += " " + e.Message;
                if (e.InnerException != null)
                {
                    errmsg += " " + e.InnerException.Message;
                }
                MessageHandler.LogMessage(errmsg, Severity.Error);
                _updateDetectionExceptions.Add(new Exception(errmsg));
                // Callers learn of the failure only through the logged message and the detection
                // exception list.
                yield break;
            }


            //get all components that must be updated depending on the app version
            IEnumerable<UpdateComponent> componentsForThisProfile = kui.Components.Where(c => c.IsValid() && c.IsValidForThisVersion() && c.IsValidForThisProfile());
            // componentsForThisProfile is a deferred query, so each of the four action filters
            // runs the validity checks over kui.Components again.
            var filedownload = componentsForThisProfile.Where(c => c.Action == UpdateAction.UNZIP_AND_COPY || c.Action == UpdateAction.COPY);
            foreach (var fd in filedownload)
            {
                string categoryName = fd.Category;
                invokeInMainFormGUIThread(() =>
                {
                    // Blank categories fall back to the Miscellaneous resource; other categories
                    // go through GetLocalizedCategoryString.
                    categoryName = string.IsNullOrWhiteSpace(fd.Category) ? Components.UpdateResources.UpdateCategory_Miscellaneous : UpdateComponentProvider.GetLocalizedCategoryString(fd.Category);
                });
                // The unzip flag is true only for UNZIP_AND_COPY, and the follow-up actions are
                // materialized into an array.
                yield return new Components.UpdateComponent_FileDownload(categoryName, null, fd.Name, fd.GetLocalFileDate(), fd.ComponentDate, fd.Location, fd.GetAbsoluteCopyPath(), fd.Action == UpdateAction.UNZIP_AND_COPY, false, null, getFollowUpActions(fd.AfterUpdateAction).ToArray());
            }

            var exes = componentsForThisProfile.Where(c => c.Action == UpdateAction.EXECUTE || c.Action == UpdateAction.UNZIP_AND_EXECUTE);
            foreach (var exe in exes)
            {
                string categoryName = exe.Category;
                invokeInMainFormGUIThread(() =>
                {
                    categoryName = string.IsNullOrWhiteSpace(exe.Category) ? Components.UpdateResources.UpdateCategory_Miscellaneous : UpdateComponentProvider.GetLocalizedCategoryString(exe.Category);
                });
                // Unlike file downloads, the available date is parsed from DateString with the
                // invariant culture and cut to the day; a malformed string throws and stops the
                // enumeration.
                yield return new Components.UpdateComponent_DownloadAndExecute(categoryName, null, exe.Name, exe.GetLocalFileDate(), DateTime.Parse(exe.DateString, CultureInfo.InvariantCulture).Date, exe.Location, exe.GetAbsoluteCopyPath(), exe.ExecOrInstallFilePattern, exe.Action == UpdateAction.UNZIP_AND_COPY || exe.Action == UpdateAction.UNZIP_AND_EXECUTE, null, getFollowUpActions(exe.AfterUpdateAction).ToArray());
            }

            var libs = componentsForThisProfile.Where(c => c.Action == UpdateAction.INSTALL_LIB || c.Action == UpdateAction.UNZIP_AND_INSTALL_LIB);
            foreach (var lib in libs)
            {
                Version localVersion = new Version(0, 0, 0, 0);
                try
                {
                    localVersion = new Version(lib.GetLocalVersionOrDateString());
                }
                catch { }

                string categoryName = lib.Category;
                invokeInMainFormGUIThread(() =>
                {
                    categoryName = string.IsNullOrWhiteSpace(lib.Category) ? Components.UpdateResources.UpdateCategory_Libraries : UpdateComponentProvider.GetLocalizedCategoryString(lib.Category);
                });
                // The available version is parsed without a guard, so a malformed ComponentVersion
                // throws and ends the enumeration; libraries get no follow-up actions.
                yield return new Components.UpdateComponent_Library(categoryName, null, lib.Name, localVersion, new Version(lib.ComponentVersion), lib.Location, lib.Action == UpdateAction.UNZIP_AND_INSTALL_LIB, lib.ExecOrInstallFilePattern);
            }

            var devDescs = componentsForThisProfile.Where(c => c.Action == UpdateAction.INSTALL_DEVDESC || c.Action == UpdateAction.UNZIP_AND_INSTALL_DEVDESC);
            foreach (var device in devDescs)
            {
                Version localVersion = new Version(0, 0, 0, 0);
                try
                {
                    localVersion = new Version(device.GetLocalVersionOrDateString());
                }
                catch { }

                string categoryName = device.Category;
                invokeInMainFormGUIThread(() =>
                {
                    // Blank device categories fall back to the Devices resource rather than to
                    // Miscellaneous.
                    categoryName = string.IsNullOrWhiteSpace(device.Category) ? Components.UpdateResources.UpdateCategory_Devices : UpdateComponentProvider.GetLocalizedCategoryString(device.Category);
                });
                yield return new Components.UpdateComponent_Device(categoryName, null, device.Name, localVersion, new Version(device.ComponentVersion), device.Location, device.Action == UpdateAction.UNZIP_AND_INSTALL_DEVDESC, device.ExecOrInstallFilePattern);
            }


        }

        public IEnumerable<Exception> UpdateComponentDetectionExceptions
        {
            get
            {
                return _updateDetectionExceptions;
            }
        }

        /// <summary>
        /// Reads the resource key UpdateCategory_&lt;name&gt;; for example, name "Tools" reads
        /// "UpdateCategory_Tools". A missing key, a blank value or a lookup exception returns name
        /// unchanged.
        /// </summary>
        public static string GetLocalizedCategoryString(string name)
        {
            string localizedName = name;
            try
            {
                localizedName = Components.UpdateResources.ResourceManager.GetString(string.Format("UpdateCategory_{0}", name));
            }
            catch { }
            if (!string.IsNullOrWhiteSpace(localizedName))
            {
                return localizedName;
            }
            return name;
        }

        private static void invokeInMainFormGUIThread(Action action)
        {
            try
            {
                // Marshals to the frame form's thread when called from another thread; Invoke
                // waits for the action to finish, so the caller's categoryName is set before the
                // component is yielded.
                if (SystemInstances.FrameForm.InvokeRequired)
                {
                    SystemInstances.FrameForm.Invoke(action);
                }
                else
                {
                    action();
                }
            }
            catch (ObjectDisposedException)
            {
                // If the frame form is already disposed, the action runs on the calling thread
                // instead.
                action();
            }
        }

        /// <summary>
        /// Each known value yields exactly one follow-up action; any other value yields an empty
        /// sequence.
        /// </summary>
        private IEnumerable<IUpdateFollowUpAction> getFollowUpActions(AfterUpdateAction action)
        {
            switch (action)
            {
                case AfterUpdateAction.RESTART_APP:
                    yield return UpdateUtilities.UpdateFollowUpAction_RestartProgram;
                    break;
                case AfterUpdateAction.RELOAD_PARAMETERDESCRIPTION:
                    yield return UpdateUtilities.UpdateFollowUpAction_ReloadParameters;
                    break;
                case AfterUpdateAction.SHUTDOWN_APP:
                    yield return UpdateUtilities.UpdateFollowUpAction_TerminateProgram;
                    break;
                case AfterUpdateAction.RESTART_SYSTEM:
                    yield return UpdateUtilities.UpdateFollowUpAction_RecommendReboot;
                    break;
            }
        }

    }
}
