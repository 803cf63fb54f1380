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

        /// <summary>Where breakpoints may be set in an object (positions and their flags).</summary>
        void GetBreakpointPositions(Guid applicationGuid, int nProjectHandle, Guid objectGuid, out long[] positions, out int[] flags);

        /// <summary>The position of the implicit return at the end of an object's code; false when it has none.</summary>
        bool GetImplicitReturnPosition(int nProjectHandle, Guid objectGuid, out long nPosition, out int nLength);

        /// <summary>The statement the application stopped at (on the top of the call stack, or the one selected in it); false while it runs.</summary>
        bool GetStatementOnCallstack(Guid applicationGuid, ref int nProjectHandle, ref Guid objectGuid, ref long nPosition, ref int nLength, ref string stInstancePath, ref string stFunctionName, ref int nLine, ref bool bIsOnStackTop);
    }
}
