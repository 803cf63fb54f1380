// Stand-in of the host (IDE core) type BPManager: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The breakpoint manager of the stand-in host. The stand-in has no debugger: its applications
    /// are not downloaded and do not run, so no breakpoint can be set, none is offered, and no
    /// application stops at a statement.
    /// </summary>
    [TypeGuid("{9A4E2B63-1C7D-4D58-8F20-3B6E9D5A1C47}")]
    [SystemInterface("PELTELOR.ElreVia.Breakpoints.IBPManager")]
    public class BPManager : IBPManager5
    {
        public event BPEventHandler BreakpointSet { add { } remove { } }

        public event BPEventHandler BreakpointCleared { add { } remove { } }

        public event BPEventHandler BreakpointChanged { add { } remove { } }

        public event EventHandler CurrentStatementChanged { add { } remove { } }

        public IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid, string stInstancePath)
        {
            return new IBP[0];
        }

        public IBP[] GetBreakpoints(Guid applicationGuid)
        {
            return new IBP[0];
        }

        public IBP CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath, string[] astTasks, HitCountCondition hitCountCondition, int nHitCount)
        {
            throw NoDebugger();
        }

        public void SetBreakpoint(IBP breakpoint)
        {
            throw NoDebugger();
        }

        public void ClearBreakpoint(IBP breakpoint)
        {
            throw NoDebugger();
        }

        public void EnableBreakpoint(IBP breakpoint)
        {
            throw NoDebugger();
        }

        public void DisableBreakpoint(IBP breakpoint)
        {
            throw NoDebugger();
        }

        public bool GetCurrentStatement(Guid applicationGuid, out int nProjectHandle, out Guid objectGuid, out long nPosition, out int nLength, out string stInstancePath, out string stTask, out int nHitCount)
        {
            nProjectHandle = -1;
            objectGuid = Guid.Empty;
            nPosition = 0;
            nLength = 0;
            stInstancePath = null;
            stTask = null;
            nHitCount = 0;
            return false;
        }

        public void StepOver(Guid applicationGuid)
        {
            throw NoDebugger();
        }

        public void StepInto(Guid applicationGuid)
        {
            throw NoDebugger();
        }

        public void StepOut(Guid applicationGuid)
        {
            throw NoDebugger();
        }

        static InvalidOperationException NoDebugger()
        {
            return new InvalidOperationException("The stand-in host has no debugger: its applications do not run, so no breakpoint can be set and no step taken.");
        }

        public void GetBreakpointPositions(Guid applicationGuid, int nProjectHandle, Guid objectGuid, out long[] positions, out int[] flags)
        {
            positions = new long[0];
            flags = new int[0];
        }

        public bool GetImplicitReturnPosition(int nProjectHandle, Guid objectGuid, out long nPosition, out int nLength)
        {
            nPosition = 0;
            nLength = 0;
            return false;
        }

        public bool GetStatementOnCallstack(Guid applicationGuid, ref int nProjectHandle, ref Guid objectGuid, ref long nPosition, ref int nLength, ref string stInstancePath, ref string stFunctionName, ref int nLine, ref bool bIsOnStackTop)
        {
            return false;
        }

        /// <summary>No helper: the breakpoint views paint their own markers.</summary>
        public IBPHelper CreateBreakpointHelper()
        {
            return null;
        }
    }
}
