// Stand-in of the host (IDE core) type IBPManager: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>The breakpoints of the online applications and the statement they stopped at.</summary>
    public interface IBPManager
    {
        event BPEventHandler BreakpointSet;

        event BPEventHandler BreakpointCleared;

        event BPEventHandler BreakpointChanged;

        /// <summary>Raised when the application stops at (or leaves) a statement.</summary>
        event EventHandler CurrentStatementChanged;

        /// <summary>The breakpoints of an object (and instance) in an application.</summary>
        IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid, string stInstancePath);

        /// <summary>All breakpoints of the application.</summary>
        IBP[] GetBreakpoints(Guid applicationGuid);

        /// <summary>A new breakpoint at a position of an object (not yet set: see <see cref="SetBreakpoint"/>).</summary>
        IBP CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath, string[] astTasks, HitCountCondition hitCountCondition, int nHitCount);

        void SetBreakpoint(IBP breakpoint);

        void ClearBreakpoint(IBP breakpoint);

        void EnableBreakpoint(IBP breakpoint);

        void DisableBreakpoint(IBP breakpoint);

        /// <summary>Where the halted application stands; false when it does not stand at a statement.</summary>
        bool GetCurrentStatement(Guid applicationGuid, out int nProjectHandle, out Guid objectGuid, out long nPosition, out int nLength, out string stInstancePath, out string stTask, out int nHitCount);

        void StepOver(Guid applicationGuid);

        void StepInto(Guid applicationGuid);

        void StepOut(Guid applicationGuid);

        /// <summary>Where breakpoints may be set in an object (positions and their flags).</summary>
        void GetBreakpointPositions(Guid applicationGuid, int nProjectHandle, Guid objectGuid, out long[] positions, out int[] flags);

        /// <summary>The position of the implicit return at the end of an object's code; false when it has none.</summary>
        bool GetImplicitReturnPosition(int nProjectHandle, Guid objectGuid, out long nPosition, out int nLength);

        /// <summary>The statement the application stopped at (on the top of the call stack, or the one selected in it); false while it runs.</summary>
        bool GetStatementOnCallstack(Guid applicationGuid, ref int nProjectHandle, ref Guid objectGuid, ref long nPosition, ref int nLength, ref string stInstancePath, ref string stFunctionName, ref int nLine, ref bool bIsOnStackTop);
    }
}
