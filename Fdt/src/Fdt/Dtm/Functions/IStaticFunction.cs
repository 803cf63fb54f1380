// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
using System;
using Fdt.Frame;

namespace Fdt.Dtm.Functions
{
    /// <summary>
    /// A DTM function that runs without a DTM instance: initialised once, then executed and released asynchronously.
    /// </summary>
    public interface IStaticFunction
    {
        void Init(Guid staticFunctionTag, string dtmRootPath, ITrace trace, TraceEventType traceLevel);

        IAsyncResult BeginExecute(int functionId, FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState);

        void CancelExecute(IAsyncResult asyncResult);

        FunctionResult EndExecute(IAsyncResult asyncResult);

        IAsyncResult BeginRelease(ProgressCallback progress, AsyncCallback callback, object asyncState);

        void EndRelease(IAsyncResult asyncResult);
    }
}
