// Stand-in of the host (IDE core) type ManagedLibraryManagerRepositories: a plain replacement so the parts compile and run; not the real host.
using System.Linq;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The repositories of the library manager by kind.</summary>
    public static class ManagedLibraryManagerRepositories
    {
        /// <summary>
        /// The system repository is the one that cannot be edited (the program's own); the user's repository is the first
        /// editable one — the stand-in host falls back to the system repository when there is none.
        /// </summary>
        public static IManagedLibraryRepository GetRepository(this IManagedLibraryManager manager, EnumLibraryRepository which)
        {
            IManagedLibraryRepository[] all = manager.GetAllRepositories() ?? new IManagedLibraryRepository[0];
            IManagedLibraryRepository system = all.FirstOrDefault(r => !r.Editable);
            if (which == EnumLibraryRepository.SystemRepository)
                return system;
            return all.FirstOrDefault(r => r.Editable) ?? system;
        }
    }
}
