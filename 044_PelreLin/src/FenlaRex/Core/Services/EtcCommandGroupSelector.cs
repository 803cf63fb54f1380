/*
 * Picks the command group for ETC requests to a device. It reads the device's driver info from the
 * primary project and lists the libraries referenced by the driver's IO application. It returns 17
 * when any reference is an IoDrvEthercat library below a version bound, and otherwise returns 23.
 * The object manager and library loader come from the constructor, or lazily from APEnvironment.
 */
namespace PelreLin.FenlaRex.Core.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.LibManObject;

    internal class EtcCommandGroupSelector : IEtcCommandGroupSelector
    {
        /// <summary>
        /// Leaves both services unset, so the properties resolve them from APEnvironment on first
        /// use.
        /// </summary>
        public EtcCommandGroupSelector()
        {
        }

        public EtcCommandGroupSelector(ILibraryLoader13 libLoader, IObjectManager2 objectMgr)
        {
            LibraryLoader = libLoader;
            ObjectMgr = objectMgr;
        }

        /// <summary>
        /// Returns 23 when there is no primary project, when mos is null, when the object is not a
        /// device, or when the driver info is not IDriverInfo5; an empty reference list also gives
        /// 23.
        /// </summary>
        public long GetCommandGroup(IMetaObjectStub mos)
        {
            var driverInfo = GetDriverInfo(ObjectMgr, mos);
            if (driverInfo == null)
            {
                return (long)ETCOnlineService.CommandGroup.ETC_SG;
            }

            var references = this.GetReferencedLibraries(driverInfo);
            return references.Any(libInfo => IsCmdGroup17(libInfo)) ? 17L : (long)ETCOnlineService.CommandGroup.ETC_SG;
        }

        private bool IsCmdGroup17(string libInfo)
        {
            // The match ignores case and includes the comma, so a reference counts only if that
            // text, comma included, appears in it.
            if (string.IsNullOrEmpty(libInfo) || !libInfo.ToUpperInvariant().Contains("IODRVETHERCAT,"))
            {
                return false;
            }

            var verIn342 = new System.Version(3, 4, 2, 0);
            var verIn270 = new System.Version(0, 34, 2, 0);
            // Only the version text of the parsed display name is used.
            if (!LibraryLoader.ParseDisplayName(libInfo, out _, out string version, out _))
            {
                return false;
            }

            // A version text that is empty or not a dotted number cannot select group 17.
            if (!System.Version.TryParse(version, out var libVersion))
            {
                return false;
            }
            return (libVersion.Major > 0 && libVersion < verIn342) || libVersion < verIn270;
        }

        private IList<string> GetReferencedLibraries(IDriverInfo2 driverInfo)
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return new List<string>();
            }

            var projectHandle = project.Handle;
            // Copies the loader's result into a new list; with no primary project the list is
            // empty.
            return new List<string>(LibraryLoader.GetReferencedLibraries(projectHandle, driverInfo.IoApplication, null, null, false, true));
        }

        private static IDriverInfo5 GetDriverInfo(IObjectManager objMgr, IMetaObjectStub mos)
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return null;
            }

            var projectHandle = project.Handle;
            var devObj = mos != null ? objMgr.GetObjectToRead(projectHandle, mos.ObjectGuid) : null;
            return !(devObj?.Object is IDeviceObject2) ? null : ((IDeviceObject2)devObj.Object).DriverInfo as IDriverInfo5;
        }

        protected virtual IObjectManager2 ObjectMgr
        {
            // Caches the first non-null value; a null from APEnvironment is asked for again on the
            // next access.
            get => _objectMgr ?? (_objectMgr = APEnvironment.ObjectMgr);
            private set => _objectMgr = value;
        }

        protected ILibraryLoader13 LibraryLoader
        {
            get => _libraryLoader ?? (_libraryLoader = APEnvironment.LibraryLoader);
            private set => _libraryLoader = value;
        }

        private IObjectManager2 _objectMgr;
        private ILibraryLoader13 _libraryLoader;
    }
}
