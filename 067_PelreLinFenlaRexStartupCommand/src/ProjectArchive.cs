/*
 * Writes the primary project's source archive for a restore command. CreateArchiveFile first
 * requires that the active application resolves to a device. It then gathers archive items from
 * every configured source category except the options one, and writes them into the archive file
 * in targetDir through the archive service. Any failure while gathering items or writing adds an
 * error message for the command and returns false. GetActiveDevice follows the active
 * application's guid to its object and then to the device that owns it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.StartupCommand.Resource;
using PelreLin.FenlaRex.StartupCommand.Service;

namespace PelreLin.FenlaRex.StartupCommand
{
    internal class ProjectArchive
    {
        /// <summary>
        /// Category guid left out of the archive items.
        /// </summary>
        private readonly Guid GUID_PAC_OPTIONS = new Guid("{9A035D59-E636-4a81-AF5D-B193334740A9}");

        /// <summary>
        /// Guid of the primary project's active application; Guid.Empty when there is no primary
        /// project or reading it throws.
        /// </summary>
        public Guid ActiveAppObjectGuid
        {
            get
            {
                try
                {
                    IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                    return (primaryProject != null) ? primaryProject.ActiveApplication : Guid.Empty;
                }
                catch
                {
                    return Guid.Empty;
                }
            }
        }


        /// <summary>
        /// Creates the source archive compress file.
        /// </summary>
        /// <param name="messageService">The message service.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="targetDir">The target dir.</param>
        /// <param name="dispatcher">The dispatcher that creates the archive.</param>
        /// <returns><c>true</c> if the archive file was created; otherwise <c>false</c>.</returns>
        public bool CreateArchiveFile(MessageService messageService, string displayName, string targetDir, Dispatcher dispatcher)
        {
            #region Check if current device is valid

            // Stops before any file is opened, without adding a message, when the
            // application-to-device chain cannot be resolved.
            if (GetActiveDevice() == null)
            {
                return false;
            }

            #endregion


            // Fetch the source compression categories.
            Guid[] SourceDownloadContent = ProjectOptionsHelper.SourceDownloadContent;

            // Create project archive.
            IProjectArchiveService archiveService = APEnvironment.CreateProjectArchiveService();
            // Read here on the calling thread, so the dispatcher callback gets a plain handle
            // value.
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            List<IProjectArchiveItem> aItems = new List<IProjectArchiveItem>();
            // A null category list gives an empty item list, and the archive is still written.
            if (SourceDownloadContent != null)
            {
                foreach (Guid CatGuid in SourceDownloadContent)
                {
                    // The options category is skipped, so project options are never added as
                    // archive items.
                    if (CatGuid == GUID_PAC_OPTIONS)
                    {
                        continue;
                    }

                    // A failure on any category ends the call with an error message and false,
                    // before the archive file is created.
                    try
                    {
                        // Create project archive category.
                        IProjectArchiveCategory cat = APEnvironment.CreateProjectArchiveCategory(CatGuid);
                        // Create project archive item.
                        string[] stIds = System.Linq.Enumerable.ToArray( // (this build: the host gives the ids as a sequence)
                            cat.GetArchiveItemIds(APEnvironment.Engine.Projects.PrimaryProject.Handle));
                        // Each id the category gives for the project becomes one archive item
                        // paired with that category.
                        foreach (string stId in stIds)
                        {
                            ProjectArchiveItem item =
                                new ProjectArchiveItem(cat, stId);
                            aItems.Add(item);
                        }
                    }
                    catch
                    {
                        messageService.AddMessage(new CmdMessage(Severity.Error, Resources.MSG_GENERATE_ARCHIVE_FILE_FAILED, string.Empty, displayName));
                        return false;
                    }
                }
            }

            // Create archive file.
            AuthFileStream fileStream = new AuthFileStream(Path.Combine(targetDir, Constants.ARCHIVE_NAME), FileMode.Create);
            try
            {
                // Dispatcher.Invoke runs the write on the dispatcher's thread and waits for it; an
                // exception there is rethrown here. With a null dispatcher nothing is written, and
                // the method still returns true.
                dispatcher?.Invoke(() =>
                    {
                        archiveService.CreateArchiveFile(nProjectHandle, true, aItems, null, null, fileStream);
                    });
            }
            catch
            {
                messageService.AddMessage(new CmdMessage(Severity.Error, Resources.MSG_GENERATE_ARCHIVE_FILE_FAILED, string.Empty, displayName));
                return false;
            }
            finally
            {
                // Closes the stream on success and on failure, so the file is released before any
                // encryption step reads it.
                fileStream?.Close();
            }

            return true;
        }

        #region Check connected device.

        /// <summary>
        /// Gets the parent device of the source object.
        /// </summary>
        /// <returns>IDeviceObject.</returns>
        private IDeviceObject GetActiveDevice()
        {
            // Each check returns null at the first missing link: no object manager, no primary
            // project, no active application.
            if (APEnvironment.ObjectMgr == null)
                return null;

            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return null;

            // ActiveAppObjectGuid is evaluated again on each use; each read queries the engine.
            if (ActiveAppObjectGuid == Guid.Empty)
                return null;

            IMetaObject appObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, ActiveAppObjectGuid);
            
            if (appObject == null)
                return null;

            // Application object
            IApplicationObject applicationObject = appObject.Object as IApplicationObject;
            if (applicationObject == null || applicationObject.DeviceGuid == Guid.Empty)
                return null;

            // Reads the device from the same project as the application object, using the device
            // guid the application stores.
            IMetaObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(appObject.ProjectHandle, applicationObject.DeviceGuid);
            if (deviceObject == null)
                return null;

            // A device object that is not an IDeviceObject also gives null.
            return deviceObject.Object as IDeviceObject;
        }

        #endregion
    }
}
