/*
 * Installs a downloaded library file through the managed library manager and reports the highest
 * installed version of a library by title. It plugs into UpdateComponent_DeviceLib_Base by
 * supplying InstallComponent and the type label. The manager is created on first use and shared by
 * all instances. Both static operations run their manager calls on the engine's primary thread.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LibManObject;
using static PELTELOR.ElreVia.Core.SystemInstances;
using System;
using System.Drawing;
using System.IO;
using ALDARIO.Utilities.BaseTypeExtensions; using Aldario.Common.BaseTypeExtensions;
using ALDARIO.Combivis.Utilities.Update;

namespace ALDARIO.Combivis.Base.Update.Components
{
    public class UpdateComponent_Library : UpdateComponent_DeviceLib_Base
    {
        /// <summary>
        /// Class identifier passed to ComponentManager when creating the library manager.
        /// </summary>
        private static readonly Guid GUID_MANAGEDLIBRARYMANAGER = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
        /// <summary>
        /// Static cache behind LibManager, so every component and both static methods use one
        /// manager instance.
        /// </summary>
        private static IManagedLibraryManager6 _libManager;

        public UpdateComponent_Library(string category, Icon icon, string fileName, Version localVersion, Version onlineVersion, string serverFileLocation
                                      , bool zipped, string fileNamePattern
                                      , Action detailsHandler = null, params IUpdateFollowUpAction[] followUpActions)
            : base(category, icon, fileName, localVersion, onlineVersion, serverFileLocation
                  ,zipped, fileNamePattern, detailsHandler, followUpActions)
        {
        }

        protected override string GetComponentTypeString()
        {
            return UpdateResources.ComponentType_Library;
        }

        /// <summary>
        /// A failure returns false with the full message shown and the status set to FAILED, so the
        /// base loop continues with the next matching file.
        /// </summary>
        protected override bool InstallComponent(FileInfo file)
        {
            try
            {
                InstallLibraryFromFile(file);
                return true;
            }
            catch (Exception ex)
            {
                SetStatusAndMessage(ex.GetFullMessage(" "), Severity.Error);
                Status = UpdateStatus.FAILED;
                return false;
            }
        }

        /// <summary>
        /// Library installation has no interruptible step, so CanCancel is false and Cancel does
        /// nothing.
        /// </summary>
        public override bool CanCancel
        {
            get { return false; }
        }

        public override void Cancel()
        {
        }

        /// <summary>
        /// Creates the manager on first access and returns the cached instance afterwards.
        /// </summary>
        public static IManagedLibraryManager6 LibManager
        {
            get
            {
                if (_libManager == null)
                {
                    _libManager = ComponentManager.Singleton.CreateInstance<IManagedLibraryManager6>(GUID_MANAGEDLIBRARYMANAGER);
                }
                return _libManager;
            }
        }

        /// <summary>
        /// Matches titles case-insensitively and keeps the highest Version among them; for example,
        /// installed versions 2.0 and 2.1 give "2.1". Returns "---" when no title matches.
        /// </summary>
        public static string GetLocalLibraryVersion(string libraryTitle)
        {
            string result = string.Empty;
            Version resultVersion = new Version(0, 0, 0, 0);
            Engine.InvokeInPrimaryThread(new System.Threading.ThreadStart(() =>
            {
                foreach (IManagedLibrary l in ((IManagedLibraryManager)LibManager).GetAllLibraries(true))
                {
                    if (l.Title.Equals(libraryTitle, StringComparison.OrdinalIgnoreCase)
                       && l.Version > resultVersion)
                    {
                        resultVersion = l.Version;
                        result = l.Version.ToString();
                    }
                }
            }), new object[0], false);

            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            return "---";
        }

        /// <summary>
        /// Installs into repository 0. An exception raised on the primary thread is captured and
        /// thrown again on the caller's thread. A null result without an exception is also turned
        /// into an error, so InstallComponent reports a failure either way.
        /// </summary>
        public static void InstallLibraryFromFile(FileInfo file)
        {
            IManagedLibrary lib = null;
            Exception tmpExc = null;
            Engine.InvokeInPrimaryThread(new System.Threading.ThreadStart(() =>
            {
                try
                {
                    lib = ((IManagedLibraryManager)LibManager).InstallLibrary(((IManagedLibraryManager)LibManager).GetRepository(0), file.FullName, true);
                }
                catch(Exception ex)
                {
                    tmpExc = ex;
                }
            }), new object[0], false);
            if (tmpExc != null)
                throw tmpExc;
            if (lib == null)
                throw new InvalidOperationException("Error installing library!");
        }
    }
}
