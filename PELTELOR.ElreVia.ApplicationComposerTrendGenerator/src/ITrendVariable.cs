// Written for this build: 005's own contract, a trend variable a module declares (tre.Trend: TrendVariable : id) (not shipped), with the members its code calls.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>A variable recorded by a trend recording, with how its graph is drawn and its warnings.</summary>
    public interface ITrendVariable
    {
        /// <summary>The id of its declaration (the section's target).</summary>
        string TrendId { get; }

        /// <summary>The variable's path (per instance with the instance's path in front).</summary>
        string TrendVariableAccess { get; set; }

        /// <summary>The name of the trend recording that records it (declared by its instance or one above).</summary>
        string TrendRecording { get; }

        /// <summary>The instance that declares its trend recording.</summary>
        Guid TrendRecordingModuleInstance { get; set; }

        Guid AppGuid { get; set; }

        int Color { get; }

        EGraphType GraphType { get; }

        int LineWidth { get; }

        EPenStyle LineStyle { get; }

        IDictionary<EWarningType, ITrendVariableWarning> TrendWarnings { get; }
    }
}
