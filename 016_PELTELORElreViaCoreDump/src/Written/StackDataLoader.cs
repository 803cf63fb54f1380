// Written for this build: the part uses this type but does not hold it (the part is a fragment of the core dump plug-in).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>
    /// Reads the stack memory of the call stack of a logged-in application. The entries come innermost first and
    /// the stack grows down, so a frame spans from its entry's stack pointer up to the next entry's one; the
    /// outermost frame has no such bound and is stored empty.
    /// </summary>
    internal class StackDataLoader
    {
        readonly Guid _appGuid;
        readonly int _pointerSize;

        internal StackDataLoader(Guid appGuid, int pointerSize)
        {
            _appGuid = appGuid;
            _pointerSize = pointerSize;
        }

        /// <summary>
        /// False when the application is not logged in. A frame that could not be read whole keeps the bytes
        /// that were read, and bHasErrors is set.
        /// </summary>
        internal bool ReadStackValues(ICallStackEntry[] callStack, out RawStackFrame[] frames, out bool bHasErrors)
        {
            frames = new RawStackFrame[0];
            bHasErrors = false;
            IOnlineApplication22 app = APEnvironment.OnlineMgr.GetApplication(_appGuid) as IOnlineApplication22;
            if (app == null || callStack == null)
                return false;

            frames = new RawStackFrame[callStack.Length];
            for (int i = 0; i < callStack.Length; i++)
            {
                ulong stackPointer = ((ICallStackEntry2)callStack[i]).StackPointer;
                frames[i] = new RawStackFrame { Pointer = stackPointer };
                if (i + 1 >= callStack.Length)
                    continue;
                ulong nextStackPointer = ((ICallStackEntry2)callStack[i + 1]).StackPointer;
                if (nextStackPointer <= stackPointer || nextStackPointer - stackPointer > int.MaxValue)
                {
                    bHasErrors = true;
                    continue;
                }
                int size = (int)(nextStackPointer - stackPointer);
                int readSize;
                byte[] data = app.ReadFromAddress(_pointerSize, stackPointer, size, out readSize);
                if (data == null || readSize < size)
                    bHasErrors = true;
                if (data != null && readSize > 0)
                {
                    byte[] read = new byte[Math.Min(readSize, data.Length)];
                    Array.Copy(data, read, read.Length);
                    frames[i].Data = read;
                }
            }
            return true;
        }
    }
}
