// Written for this build: 005's own contract, a trend recording a module declares (tre.Trend: TrendRecording : name) (not shipped), with the members its code calls.
using System;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>A trend recording: its task and cycle, its storage limit, its condition and visualization; per instance its application and instance.</summary>
    public interface ITrendRecording
    {
        string Name { get; }

        /// <summary>The task it records in.</summary>
        string Task { get; }

        /// <summary>The values are stored every so many milliseconds.</summary>
        uint CycleTime { get; }

        IFileLimit FileLimit { get; }

        /// <summary>It records while this holds (a variable's path; empty: always).</summary>
        string RecordCondition { get; set; }

        /// <summary>The visualization made for it; null when none.</summary>
        ITrendRecordingVisu TrendRecordingVisu { get; }

        Guid AppGuid { get; set; }

        /// <summary>The module instance that declares it.</summary>
        Guid ModuleInstanceGuid { get; set; }
    }
}
