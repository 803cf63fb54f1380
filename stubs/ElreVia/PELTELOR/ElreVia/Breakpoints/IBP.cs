// Stand-in of the host (IDE core) type IBP: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>A breakpoint: where it is (line id and offset, length) and whether it is enabled.</summary>
    public interface IBP
    {
        long Position { get; }

        int Length { get; }

        bool IsEnabled { get; }

        Guid ApplicationGuid { get; }

        int ProjectHandle { get; }

        /// <summary>The object (POU) the breakpoint is in.</summary>
        Guid ObjectGuid { get; }

        /// <summary>The instance the breakpoint halts in, or null for any instance.</summary>
        string InstancePath { get; }

        /// <summary>The tasks the breakpoint halts in: null for any task.</summary>
        string[] Tasks { get; }

        HitCountCondition HitCountCondition { get; }

        int HitCount { get; }
    }
}
