// Written for this build: a trace record (its name, signals, recording settings and appearance), as its callers use it.
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>A trace record as the editor holds it: name, signals, and the record's settings with its appearance.</summary>
    public class TraceRec
    {
        readonly List<TraceSignal> _signals = new List<TraceSignal>();
        readonly TraceRecord _record;

        public TraceRec(string stRecordName, bool bMicroSeconds)
        {
            RecordName = stRecordName;
            _record = new TraceRecord(bMicroSeconds);
        }

        public string RecordName { get; set; }

        /// <summary>The signals in display order.</summary>
        public List<TraceSignal> Signals
        {
            get { return _signals; }
        }

        /// <summary>Time stamps of the record are in microseconds (else milliseconds).</summary>
        public bool MicroSeconds
        {
            get { return _record.bMicroSeconds; }
        }

        /// <summary>The record's settings.</summary>
        public TraceRecord Record
        {
            get { return _record; }
        }

        /// <summary>The record's appearance (axes, diagram colours).</summary>
        public TraceAppearance Appearance
        {
            get { return _record.Appearance; }
        }

        /// <summary>The diagram of the plot, from the appearance.</summary>
        public DiagramConfig DiagramConfig
        {
            get { return new DiagramConfig(Appearance.Diagram.BgColor, Appearance.Diagram.BgColorSel); }
        }

        /// <summary>The time axis of the plot, from the appearance.</summary>
        public AxisConfig TAxisConfig
        {
            get { return AxisConfig.From(Appearance.TimeAxis); }
        }

        /// <summary>The Y axis that all signals share, from the appearance.</summary>
        public AxisConfig YAxisCommonConfig
        {
            get { return AxisConfig.From(Appearance.YAxisCommon); }
        }
    }

    /// <summary>The settings of a trace record: time unit and appearance, with a default appearance for new traces.</summary>
    public class TraceRecord
    {
        static TraceAppearance s_defaultAppearance = new TraceAppearance();

        public bool bMicroSeconds;

        public TraceRecord(bool bMicro)
        {
            bMicroSeconds = bMicro;
            Appearance = s_defaultAppearance.Clone();
        }

        public TraceAppearance Appearance { get; private set; }

        /// <summary>Sets the appearance back to the default one (the values are copied, not shared).</summary>
        public void ResetAppearance()
        {
            Appearance.CopyFrom(s_defaultAppearance);
        }

        /// <summary>Makes the current appearance the default for new traces and for reset.</summary>
        public void UseAsDefaultAppearance()
        {
            s_defaultAppearance = Appearance.Clone();
        }
    }

    /// <summary>The appearance of a trace: time axis, common Y axis and diagram colours.</summary>
    public class TraceAppearance
    {
        public IAxisSettings TimeAxis { get; private set; } = new AxisSettings { Mode = EAxisScaleMode.AutoOffset, MinVal = 0, MaxVal = 10, Range = 10 };

        public IAxisSettings YAxisCommon { get; private set; } = new AxisSettings();

        public DiagramAppearance Diagram { get; private set; } = new DiagramAppearance();

        public TraceAppearance Clone()
        {
            var copy = new TraceAppearance();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>Takes over the values of another appearance (the objects stay this appearance's own).</summary>
        public void CopyFrom(TraceAppearance other)
        {
            CopyAxis(other.TimeAxis, TimeAxis);
            CopyAxis(other.YAxisCommon, YAxisCommon);
            Diagram.BgColor = other.Diagram.BgColor;
            Diagram.BgColorSel = other.Diagram.BgColorSel;
        }

        static void CopyAxis(IAxisSettings from, IAxisSettings to)
        {
            to.Mode = from.Mode;
            to.MinVal = from.MinVal;
            to.MaxVal = from.MaxVal;
            to.Range = from.Range;
            if (from is IAxisSettings2 f2 && to is IAxisSettings2 t2)
                t2.TickMarkFixedSpacing = f2.TickMarkFixedSpacing;
        }
    }

    /// <summary>The colours of a trace diagram.</summary>
    public class DiagramAppearance
    {
        public Color BgColor { get; set; } = Color.White;

        public Color BgColorSel { get; set; } = Color.Beige;
    }
}
