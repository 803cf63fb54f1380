// Stand-in of the host (IDE core): converting a library of another format before installing it, as an extension member of
// the library UI services (part 141 implements them).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    public static class LibraryUIServicesConversion
    {
        extension(ILibraryUIServices services)
        {
            /// <summary>
            /// Converts the file with the converter of the type guid and installs the result. The stand-in host's project
            /// converters only name their files (they convert nothing), so this refuses.
            /// </summary>
            public IManagedLibrary ConvertAndInstallLibrary(IWin32Window owner, IManagedLibraryRepository repository, string stPath, Guid converterFactoryGuid)
            {
                var factory = ComponentManager.Singleton.CreateInstance(converterFactoryGuid) as IProjectConverterFactory;
                if (factory == null)
                    throw new InvalidOperationException(string.Format("No project converter {0} is loaded.", converterFactoryGuid.ToString("B")));
                throw new NotSupportedException(string.Format("The library '{0}' cannot be converted: the converter {1} converts no files here.", stPath, converterFactoryGuid.ToString("B")));
            }
        }
    }
}
