// Missing code of part 146 (not shipped): an install or uninstall held back until a compound operation ends, written for this build from its callers.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library installed (<see cref="Installation"/>) or uninstalled inside a compound operation of a repository.</summary>
    internal class CompoundOperationItem
    {
        internal CompoundOperationItem(bool bInstallation, IManagedLibrary managedLibrary)
        {
            Installation = bInstallation;
            ManagedLibrary = managedLibrary;
        }

        internal bool Installation { get; }

        internal IManagedLibrary ManagedLibrary { get; }
    }
}
