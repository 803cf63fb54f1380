// Written for this build: the trace editor as the trace plug-in's commands and dialogs call it.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>An open trace editor: its record, its display mode and the trace object it shows.</summary>
    public interface ITraceEditor
    {
        /// <summary>Each visible signal in a diagram of its own (true) or all in one diagram (false).</summary>
        bool MultiChannel { get; set; }

        /// <summary>The record the editor shows.</summary>
        TraceRec Record { get; }

        /// <summary>The trace manager of a device trace; null for an application trace.</summary>
        TraceManager Manager { get; }

        /// <summary>The trace object's meta object, for reading.</summary>
        IMetaObject GetObjectToRead();

        /// <summary>Whether the trace belongs to a device (its variables are fixed by the device).</summary>
        bool IsDeviceTrace();

        /// <summary>The signal selected in the editor; null when none is.</summary>
        TraceSignal GetSelectedSignal();
    }
}
