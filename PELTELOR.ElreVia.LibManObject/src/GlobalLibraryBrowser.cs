// Missing code of part 180 (not shipped): the library browser over all repositories, written for this build from its callers.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// The libraries of every available repository, in the repositories' order; a library found in an earlier
    /// repository hides one of the same display name in a later one. Incomplete (null) when a repository's browser
    /// could not be completed.
    /// </summary>
    internal class GlobalLibraryBrowser : ILibraryBrowser
    {
        internal GlobalLibraryBrowser(UnderlyingManagedLibraryManager manager, IProgressCallback callback, bool newestVersionsOnly)
        {
            var libraries = new List<ILibraryBrowserLibrary>();
            var names = new HashSet<string>(DisplayNameComparer.Singleton);
            foreach (AbstractFileBasedManagedLibraryRepository repository in manager.GetAllRepositories().OfType<AbstractFileBasedManagedLibraryRepository>())
            {
                if (!repository.CheckAvailability(false))
                    continue;
                ILibraryBrowserLibrary[] repositoryLibraries = repository.GetLibraryBrowser(callback, newestVersionsOnly, true).Libraries;
                if (repositoryLibraries == null)
                {
                    libraries = null;
                    break;
                }
                libraries.AddRange(repositoryLibraries.Where(library => names.Add(library.Name)));
            }
            Libraries = libraries?.ToArray();
        }

        public ILibraryBrowserLibrary[] Libraries { get; }
    }
}
