// Missing code of parts 146/180 (not shipped): the install and check members the older half (part 180) calls on a repository, written for
// this build. The newer repository base (part 146) has them on its file-based repositories only, which are all the repositories there are.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    internal static class AbstractManagedLibraryRepositoryExtensions
    {
        internal static IManagedLibrary InstallLibrary(this AbstractManagedLibraryRepository repository, string stPath, bool bOverwrite)
        {
            return FileBased(repository).InstallLibrary(stPath, bOverwrite);
        }

        internal static IManagedLibrary InstallLibrary(this AbstractManagedLibraryRepository repository, string stPath, Func<bool> queryOverwriteCallback)
        {
            return FileBased(repository).InstallLibrary(stPath, () => queryOverwriteCallback == null || queryOverwriteCallback());
        }

        /// <summary>Whether the repository is consistent (or differs only in ways that are rebuilt silently); the messages about it.</summary>
        internal static bool CheckConsistency(this AbstractManagedLibraryRepository repository, out string[] messages)
        {
            EConsistencyResult result = FileBased(repository).CheckConsistency(out messages);
            return result == EConsistencyResult.Consistent || AbstractFileBasedManagedLibraryRepository.IsConsistencyResultToIgnoreSilently(result);
        }

        private static AbstractFileBasedManagedLibraryRepository FileBased(AbstractManagedLibraryRepository repository)
        {
            AbstractFileBasedManagedLibraryRepository fileBased = repository as AbstractFileBasedManagedLibraryRepository;
            if (fileBased == null)
                throw new NotSupportedException(string.Format("The repository {0} is no file-based repository.", repository?.Name));
            return fileBased;
        }
    }
}
