// Missing code of part 263 (not shipped), written for this build with only the members its callers use: the ways
// AbstractLibraryTestRunner (src/Testrunner/AbstractLibraryTestRunner.cs, a partial class) hands out the library
// manager of a path, for reading or for changing, and the resolution of a placeholder in it.
using System;
using System.Linq;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.TMLibman.Testrunner
{
    abstract partial class AbstractLibraryTestRunner
    {
        /// <summary>The library manager at the dotted path, to read; a precondition failure if there is none.</summary>
        protected static ILibManObject GetLibManObjectToRead(string stPath)
        {
            return GetLibManObject(stPath, (nHandle, guid) => APEnvironment.ObjectMgr.GetObjectToRead(nHandle, guid));
        }

        /// <summary>
        /// The library manager at the dotted path, to change; the caller hands it back with SetObject. A
        /// precondition failure if there is none.
        /// </summary>
        protected static ILibManObject GetLibManObjectToWrite(string stPath)
        {
            return GetLibManObject(stPath, (nHandle, guid) => APEnvironment.ObjectMgr.GetObjectToModify(nHandle, guid));
        }

        /// <summary>The library manager at the dotted path, to read, or null if there is none.</summary>
        internal static ILibManObject TryGetLibManObjectToRead(string stPath)
        {
            return TryGetLibManObject(stPath, (nHandle, guid) => APEnvironment.ObjectMgr.GetObjectToRead(nHandle, guid));
        }

        /// <summary>
        /// The library a placeholder of the library manager at the path resolves to, or null if the placeholder is
        /// not referenced there or does not resolve.
        /// </summary>
        protected static IManagedLibrary GetLibManResolution(string stPlaceholder, string stLibManPath)
        {
            IPlaceholderLibManItem placeholder = GetLibManObjectToRead(stLibManPath).GetAllLibraries(false)
                .OfType<IPlaceholderLibManItem>()
                .FirstOrDefault(item => item.Name == stPlaceholder);
            return placeholder != null ? placeholder.EffectiveResolution : null;
        }
    }
}
