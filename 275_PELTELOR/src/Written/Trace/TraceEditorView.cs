// Written for this build: the trace editor view in its plainest form (the host's stand-in editor with a plot of the record's visible signals).
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.FPlot;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>
    /// The editor of a trace object: it plots the visible signals of its record, all in one diagram or (multi-channel)
    /// each in a diagram of its own.
    /// </summary>
    public class TraceEditorView : TraceEditor, ITraceEditor
    {
        readonly FPlotControl _plot = new FPlotControl { Dock = DockStyle.Fill };
        readonly IMetaObject _moTrace;
        readonly TraceRec _record;
        readonly TraceManager _manager;

        public TraceEditorView(IMetaObject moTrace, TraceRec record, TraceManager manager)
        {
            _moTrace = moTrace;
            _record = record;
            _manager = manager;
            Controls.Add(_plot);
            _plot.BringToFront();
            RefreshPlot();
        }

        public FPlotControl Plot
        {
            get { return _plot; }
        }

        public bool MultiChannel
        {
            get { return _plot.MultiChannel; }
            set
            {
                _plot.MultiChannel = value;
                RefreshPlot();
            }
        }

        public TraceRec Record
        {
            get { return _record; }
        }

        public TraceManager Manager
        {
            get { return _manager; }
        }

        /// <summary>The signal selected in the editor (null: none).</summary>
        public TraceSignal SelectedSignal { get; set; }

        public IMetaObject GetObjectToRead()
        {
            return _moTrace;
        }

        public bool IsDeviceTrace()
        {
            return _manager != null;
        }

        public TraceSignal GetSelectedSignal()
        {
            return SelectedSignal;
        }

        /// <summary>Draws the record's visible signals anew, with the record's appearance.</summary>
        public void RefreshPlot()
        {
            double dUnit = _record.MicroSeconds ? 1e-6 : 1e-3;
            _plot.BeginUpdate();
            _plot.SetCommonDiagramConfig(_record.DiagramConfig);
            _plot.SetCommonXAxisConfig(_record.TAxisConfig);
            _plot.SetCommonYAxisConfig(_record.YAxisCommonConfig);
            _plot.SetGraphs(_record.Signals.Where(s => s.Visible).Select(s => new KeyValuePair<Color, IList<PointF>>(
                Color.FromArgb(s.nGraphColor), s.Samples.Select(p => new PointF((float)(p.Key * dUnit), (float)p.Value)).ToList())).ToList());
            _plot.EndUpdate();
        }
    }
}
