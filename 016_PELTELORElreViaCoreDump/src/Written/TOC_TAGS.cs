// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>The kind of a section of a core dump, as its table of contents entry names it.</summary>
    internal enum TOC_TAGS : uint
    {
        AREA_DATA = 1,
        CALLSTACK = 2,
        RAWSTACK = 3,
        DEVICE_LOG = 4,
        MONITORING_CALL = 5
    }
}
