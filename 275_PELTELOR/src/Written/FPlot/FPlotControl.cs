// Written for this build: the plot control of the plot library, in its plainest form: it keeps its configuration and draws the diagram background, axes' intervals and graphs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.FPlot
{
    /// <summary>
    /// A plot of graphs over time. In multi-channel mode each graph gets a diagram of its own, stacked; else all share
    /// one. Configuration set between BeginUpdate and EndUpdate is applied once, at EndUpdate.
    /// </summary>
    public class FPlotControl : UserControl
    {
        readonly PlotAxis _tAxis = new PlotAxis(true);
        readonly PlotAxis _yAxis = new PlotAxis(false);
        readonly List<KeyValuePair<Color, IList<PointF>>> _graphs = new List<KeyValuePair<Color, IList<PointF>>>();
        int _nUpdate;
        bool _bMultiChannel;

        public FPlotControl()
        {
            DoubleBuffered = true;
        }

        public bool MultiChannel
        {
            get { return _bMultiChannel; }
            set { _bMultiChannel = value; Changed(); }
        }

        public FixedScaler Scaler { get; private set; }

        public int LeftBorder { get; private set; }

        public DiagramConfig DiagramConfig { get; private set; }

        public AxisConfig XAxisConfig { get; private set; }

        public AxisConfig YAxisConfig { get; private set; }

        /// <summary>How many times the configuration was applied (once per outermost EndUpdate or single change).</summary>
        public int ApplyCount { get; private set; }

        /// <summary>The number of diagrams drawn: one per graph in multi-channel mode, else one.</summary>
        public int DiagramCount
        {
            get { return _bMultiChannel ? Math.Max(1, _graphs.Count) : 1; }
        }

        public void ChangeScaler(FixedScaler scaler)
        {
            Scaler = scaler;
            Changed();
        }

        public void SetLeftBorder(int nBorder)
        {
            LeftBorder = nBorder;
            Changed();
        }

        public void BeginUpdate()
        {
            _nUpdate++;
        }

        public void EndUpdate()
        {
            if (_nUpdate > 0 && --_nUpdate == 0)
                Changed();
        }

        public void SetCommonDiagramConfig(DiagramConfig config)
        {
            DiagramConfig = config;
            Changed();
        }

        public void SetCommonXAxisConfig(AxisConfig config)
        {
            XAxisConfig = config;
            Changed();
        }

        public void SetCommonYAxisConfig(AxisConfig config)
        {
            YAxisConfig = config;
            Changed();
        }

        /// <summary>Replaces the graphs (colour, points of time and value).</summary>
        public void SetGraphs(IEnumerable<KeyValuePair<Color, IList<PointF>>> graphs)
        {
            _graphs.Clear();
            _graphs.AddRange(graphs);
            Changed();
        }

        /// <summary>The time interval of the plot (the scaler's, else 0..1).</summary>
        public Interval TInterval
        {
            get { return Scaler != null ? Scaler.GetInterval(_tAxis) : Interval.Identity(); }
        }

        /// <summary>The Y interval of the plot (the scaler's, else 0..1).</summary>
        public Interval YInterval
        {
            get { return Scaler != null ? Scaler.GetInterval(_yAxis) : Interval.Identity(); }
        }

        void Changed()
        {
            if (_nUpdate > 0)
                return;
            ApplyCount++;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Color back = DiagramConfig != null ? DiagramConfig.BgColor : Color.White;
            Rectangle area = new Rectangle(LeftBorder, 0, Math.Max(1, Width - LeftBorder), Math.Max(1, Height));
            int nDiagrams = DiagramCount;
            int nHeight = Math.Max(1, area.Height / nDiagrams);
            Interval t = TInterval, y = YInterval;
            using (var brush = new SolidBrush(back))
                e.Graphics.FillRectangle(brush, area);
            for (int i = 0; i < _graphs.Count; i++)
            {
                int nDiagram = _bMultiChannel ? i : 0;
                var box = new Rectangle(area.X, area.Y + nDiagram * nHeight, area.Width, nHeight);
                var points = new List<PointF>();
                foreach (PointF p in _graphs[i].Value)
                {
                    float x = (float)(box.X + (t.Length == 0 ? 0 : (p.X - t.Min) / t.Length * box.Width));
                    float v = (float)(box.Bottom - (y.Length == 0 ? 0 : (p.Y - y.Min) / y.Length * box.Height));
                    points.Add(new PointF(x, v));
                }
                if (points.Count > 1)
                    using (var pen = new Pen(_graphs[i].Key))
                        e.Graphics.DrawLines(pen, points.ToArray());
            }
        }
    }
}
