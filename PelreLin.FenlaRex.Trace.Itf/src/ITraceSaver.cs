// Written for this build (missing family code, PelreLin.FenlaRex.Trace.Itf): the recorded-data saver the trace process monitor drives.
using System;
using System.Collections;

namespace PelreLin.FenlaRex.Trace.Itf
{
    public interface ITraceSaver
    {
        uint DataCount { get; }
        void Reset(ulong maxTimestamp);
        void ResetCSVWriter();
        void ConfigChanged(IAutoSaveTraceConfigObject autoSaveTraceConfigObject);
        void StoreTraceVariableData(IList signals);
        void ExportCurrentData(uint dataCount, bool newFile);
    }
}
