// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>The byte order of the raw values of a core dump.</summary>
    internal enum ByteOrder
    {
        Intel,
        Motorola
    }
}
