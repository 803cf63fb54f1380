using System;

using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

using PelreLin.FenlaRex.NWLEditorExtension.Resources;

namespace PelreLin.FenlaRex.NWLEditorExtension.ToolBoxItemLibraryLoadService
{
    /// <summary>
    /// Builds the library import file filter and installs library files, converting them first when
    /// a converter factory applies.
    /// </summary>
    internal static partial class InstallLibraryHelper
    {
        /// <summary>
        /// Create a filter
        /// </summary>
        /// <param name="stFilter">String for file filter</param>
        /// <param name="converterFactoryGuidList">list of converter</param>
        public static void MakeFilter(out string stFilter, out LList<Guid> converterFactoryGuidList)
        {
            // Create file filter
            stFilter = Resource.FILE_OPEN_FILTER_BEFORE_CONVERTERS + @"|";
            // The three empty entries stand for the filter pairs added before the converters, so
            // that list index i matches filter entry i.
            converterFactoryGuidList = new LList<Guid> { Guid.Empty, Guid.Empty, Guid.Empty };

            var arrFactories = APEnvironment.ObjectMgr.ProjectConverterFactoryManager.Factories;         

            foreach (IProjectConverterFactory factory in arrFactories)
            {
                try
                {
                    if (factory.ProjectType != ProjectType.Library)
                    {
                        continue;
                    }

                    // Add the expression to the file filter
                    stFilter += factory.FileFilter + @"|";

                    // Addtional information: the factory for converting the file is stored
                    Guid id = PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromObject(factory).Guid;
                    // A file filter is made of description|pattern pairs, so halving the segment
                    // count gives its entry count, e.g. "A|*.a|B|*.b" gives 4/2 = 2 GUIDs.
                    int nAnz = factory.FileFilter.Split('|').Length / 2;

                    // For every file version make a new entry in the GUID-list because this list is used later 
                    // in the 'fileparsing' for 'getting' the right file filter
                    for (int i = 0; i < nAnz; i++)
                    {
                        converterFactoryGuidList.Add(id);
                    }
                }
                catch (Exception ex)
                {
                    // A failing factory is reported and skipped, so one bad converter does not
                    // stop the remaining filters from being built.
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }

            // Append the rest of the file select filter 
            stFilter += Resource.FILE_OPEN_FILTER_ATFER_CONVERTERS;
            // This closing entry lines up with the catch-all filter added just above, which needs
            // no conversion.
            converterFactoryGuidList.Add(Guid.Empty);
        }

        /// <summary>
        /// Tries to install the library and returns the installed mapped library.
        /// </summary>
        /// <param name="converterFactoryGuid">Projectconverter GUID</param>
        /// <param name="stFileName">Configuration file name</param>
        /// <returns>Installated library</returns>
        private static IManagedLibrary TryInstallLibrary(Guid converterFactoryGuid, string stFileName)
        {
            // If the factory GUID is empty than no conversion is needed
            if (converterFactoryGuid.Equals(Guid.Empty))
            {
                // Guid.Empty marks a native file that is installed straight into the first
                // repository.
                return APEnvironment.ManagedLibraryMgr.InstallLibrary(ManagedLibRepo, stFileName, true);
            }
            else
            {
                return ConvertAndInstallLibrary(SystemInstances.FrameForm, ManagedLibRepo, stFileName, converterFactoryGuid);
            }
        }

        /// <summary>
        /// Converts and installs a library.
        /// </summary>
        /// <param name="owner">Owner window</param>
        /// <param name="repos">Library repository</param>
        /// <param name="stPath">Configuration file name</param>
        /// <param name="converterFactoryGuid">Projectconverter GUID</param>
        /// <returns>Converted and installed Library</returns>
        private static IManagedLibrary ConvertAndInstallLibrary(System.Windows.Forms.IWin32Window owner, IManagedLibraryRepository repos, string stPath, Guid converterFactoryGuid)
        {
            try
            {
                return APEnvironment.LibraryUIServices.ConvertAndInstallLibrary(owner, repos, stPath, converterFactoryGuid);
            }
            catch (Exception ex)
            {
                // An exception with an empty message is swallowed without a report; either way the
                // caller receives null.
                if (ex.Message != null && ex.Message != string.Empty)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
                return null;
            }
        }

        /// <summary>
        /// Get the managed library repository
        /// </summary>
        private static IManagedLibraryRepository ManagedLibRepo
        {
            get
            {
                if (managedLibRepo == null)
                {
                    var repositories = APEnvironment.ManagedLibraryMgr.GetAllRepositories();
                    // Only the first repository is used; when there are none, null is cached and
                    // lookup runs again on the next access.
                    managedLibRepo = repositories.Length == 0 ? null : repositories[0];
                }

                return managedLibRepo;
            }
        }

        private static IManagedLibraryRepository managedLibRepo = null;
    }
}
