// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>A section holding memory that a pointer of the controller can point into.</summary>
    internal interface IIECPointerDestination
    {
        bool IsPointerInsideSection(object pointerValue);

        byte[] DeRefPointer(object nativePointer, int offset, int size);
    }
}
