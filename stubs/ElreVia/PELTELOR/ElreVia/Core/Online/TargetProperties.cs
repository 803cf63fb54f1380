// Stand-in of the host (IDE core) type TargetProperties: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The names of target properties a device may have (<see cref="IOnlineDevice5.HasProperty"/>).</summary>
    public static class TargetProperties
    {
        /// <summary>The target can run a halted application for a single cycle.</summary>
        public const string CanSingleCycle = "CanSingleCycle";

        /// <summary>The target resolves pointers to pointers in its memory (the memory view needs it).</summary>
        public const string PointerToPointer = "PointerToPointer";
    }
}
