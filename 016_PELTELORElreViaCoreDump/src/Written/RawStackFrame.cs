// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>The stack memory of one call stack entry, read from the controller.</summary>
    internal class RawStackFrame
    {
        /// <summary>Address of the frame's first byte (the entry's stack pointer).</summary>
        internal object Pointer { get; set; }

        internal uint Size { get { return (uint)Data.Length; } }

        internal byte[] Data { get; set; } = new byte[0];
    }
}
