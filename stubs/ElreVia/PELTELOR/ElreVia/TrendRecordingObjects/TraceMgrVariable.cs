// Stand-in of the host (IDE core) type TraceMgrVariable (of the trend recording plug-in): a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    /// <summary>A variable of a packet of the trace manager (archived with its packet; the style color is not).</summary>
    [TypeGuid("{D06B7F38-25A4-4E91-9C3E-81F5A2B7C04D}")]
    public class TraceMgrVariable : GenericObject2, ITraceMgrVariable5
    {
        [DefaultSerialization("VariableName")]
        public string VariableName { get; set; }

        [DefaultSerialization("LineWidth")]
        public byte LineWidth { get; set; } = 1;

        [DefaultSerialization("LineStyle")]
        public EPenStyle LineStyle { get; set; } = EPenStyle.eElmSolid;

        [DefaultSerialization("GraphType")]
        public EGraphType GraphType { get; set; } = EGraphType.eElmLineChart;

        [DefaultSerialization("GraphColor")]
        public int GraphColor { get; set; }

        public INamedStyleColor2 GraphStyleColor { get; set; }

        [DefaultSerialization("ActivateMaxWarning")]
        public bool ActivateMaxWarning { get; set; }

        [DefaultSerialization("MaxWarningArea")]
        public float MaxWarningArea { get; set; }

        [DefaultSerialization("MaxColor")]
        public int MaxColor { get; set; }

        [DefaultSerialization("ActivateMinWarning")]
        public bool ActivateMinWarning { get; set; }

        [DefaultSerialization("MinWarningArea")]
        public float MinWarningArea { get; set; }

        [DefaultSerialization("MinColor")]
        public int MinColor { get; set; }
    }
}
