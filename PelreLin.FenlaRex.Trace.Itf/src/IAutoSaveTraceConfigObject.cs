// Written for this build (missing family code, PelreLin.FenlaRex.Trace.Itf): the auto-save settings stored beside a trace, as 068 uses them.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Trace.Itf
{
    public interface IAutoSaveTraceConfigObject : IObject
    {
        Guid TraceObjectGuid { get; set; }
        bool IsAutoSave { get; set; }
        string OutputPath { get; set; }
        uint SamplePerFile { get; set; }
        double FreeSizeLimit { get; set; }
        bool IsSamperPerFile { get; set; }
        uint SizePerFile { get; set; }
        bool IsOverWrite { get; set; }
        Guid InstanceId { get; set; }
        List<string[]> CDSAdvancedTraceSettings { get; set; }
    }
}
