// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>A section of a loaded core dump.</summary>
    internal interface ICoreDumpSection
    {
        /// <summary>Reads the section's data from the dump.</summary>
        void Load();
    }
}
