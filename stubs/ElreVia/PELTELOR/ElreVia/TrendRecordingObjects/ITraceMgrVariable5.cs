// Stand-in of the host (IDE core) type ITraceMgrVariable5 (of the trend recording plug-in): a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    /// <summary>A variable of a packet of the trace manager, fifth version: how its graph is drawn and its warning areas.</summary>
    public interface ITraceMgrVariable5 : ITraceMgrVariable
    {
        byte LineWidth { get; set; }

        EPenStyle LineStyle { get; set; }

        EGraphType GraphType { get; set; }

        /// <summary>The graph's color (ARGB).</summary>
        int GraphColor { get; set; }

        INamedStyleColor2 GraphStyleColor { get; set; }

        bool ActivateMaxWarning { get; set; }

        /// <summary>Values above it lie in the warning area.</summary>
        float MaxWarningArea { get; set; }

        int MaxColor { get; set; }

        bool ActivateMinWarning { get; set; }

        /// <summary>Values below it lie in the warning area.</summary>
        float MinWarningArea { get; set; }

        int MinColor { get; set; }
    }
}
