// Stand-in of the host (IDE core) type PlotLib: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace PELTELOR.ElreVia._PlotLib
{
    /// <summary>
    /// The host's plot control: axis systems (with the ranges shown) and graphs of points in them, drawn as lines or
    /// marks, with the axes' descriptions.
    /// </summary>
    public class PlotLib : Control
    {
        readonly List<AxisSystem> _axes = new List<AxisSystem>();
        readonly List<PlotGraph> _graphs = new List<PlotGraph>();
        int _nUpdateDepth;
        Rectangle _view;

        public PlotLib()
        {
            DoubleBuffered = true;
        }

        public AxisSystemInterface AddAxis()
        {
            var axis = new AxisSystem();
            _axes.Add(axis);
            return axis;
        }

        /// <summary>The axis system of the index, or null.</summary>
        public AxisSystemInterface GetAxis(int nIndex)
        {
            return nIndex >= 0 && nIndex < _axes.Count ? _axes[nIndex] : null;
        }

        public PlotGraph AddGraph(AxisSystemInterface axis, GraphTypeConfigClass config)
        {
            var graph = new PlotGraph(axis, config);
            _graphs.Add(graph);
            return graph;
        }

        public PlotGraph GetGraph(int nIndex)
        {
            return _graphs[nIndex];
        }

        public int GetGraphCount()
        {
            return _graphs.Count;
        }

        public void ClearGraphList()
        {
            _graphs.Clear();
            InvalidateIfNotUpdating();
        }

        /// <summary>Sets the points of the graph: the X values and the Y values of its first data row.</summary>
        public void FillData(int nGraphIndex, object[][] dataX, object[][] dataY)
        {
            PlotGraph graph = _graphs[nGraphIndex];
            graph.Xs.Clear();
            graph.Ys.Clear();
            if (dataX == null || dataY == null || dataX.Length == 0 || dataY.Length == 0)
                return;
            int n = Math.Min(dataX[0].Length, dataY[0].Length);
            for (int i = 0; i < n; i++)
            {
                graph.Xs.Add(Convert.ToDouble(dataX[0][i] ?? 0.0, CultureInfo.InvariantCulture));
                graph.Ys.Add(Convert.ToDouble(dataY[0][i] ?? 0.0, CultureInfo.InvariantCulture));
            }
            InvalidateIfNotUpdating();
        }

        public void BeginUpdate()
        {
            _nUpdateDepth++;
        }

        public void EndUpdate()
        {
            if (_nUpdateDepth > 0 && --_nUpdateDepth == 0)
                Invalidate();
        }

        /// <summary>Sizes the plot area: its far corner (the origin's X and the height used), within the width and height.</summary>
        public void ResizeView(Point farCorner, int nWidth, int nHeight, bool bRepaint)
        {
            _view.Width = Math.Max(1, farCorner.X);
            _view.Height = Math.Max(1, farCorner.Y);
            Size = new Size(Math.Max(1, nWidth), Math.Max(1, nHeight));
            if (bRepaint)
                InvalidateIfNotUpdating();
        }

        /// <summary>Moves the plot area to the offset.</summary>
        public void MoveView(Point offset, int nReserved1, int nReserved2)
        {
            _view.Location = offset;
            InvalidateIfNotUpdating();
        }

        /// <summary>The area the graphs are drawn in (the whole control until it is sized).</summary>
        internal Rectangle PlotArea
        {
            get { return _view.Width > 1 && _view.Height > 1 ? _view : ClientRectangle; }
        }

        void InvalidateIfNotUpdating()
        {
            if (_nUpdateDepth == 0)
                Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_axes.Count == 0)
                return;
            AxisSystem axis = _axes[0];
            AxisSystemConfigClass config = axis.GetProperties();
            Rectangle area = PlotArea;
            e.Graphics.DrawRectangle(config.pPen ?? Pens.Black, area);
            foreach (PlotGraph graph in _graphs)
            {
                var points = new List<PointF>();
                for (int i = 0; i < graph.Xs.Count; i++)
                    points.Add(axis.VirtualToReal(new PointF((float)graph.Xs[i], (float)graph.Ys[i]), this));
                Pen pen = graph.Config.pPen ?? Pens.Black;
                if (graph.Config.nType == 2 && points.Count > 1)
                    e.Graphics.DrawLines(pen, points.ToArray());
                else
                    foreach (PointF p in points)
                        e.Graphics.DrawEllipse(pen, p.X - 2, p.Y - 2, 4, 4);
            }
            using (var font = new Font(FontFamily.GenericSansSerif, 8))
            {
                if (!string.IsNullOrEmpty(config.stDescriptionXText))
                    e.Graphics.DrawString(config.stDescriptionXText, config.fDescriptionXFont ?? font, Brushes.Black, area.Right - 80, area.Bottom - 14);
                if (!string.IsNullOrEmpty(config.stDescriptionYText))
                    e.Graphics.DrawString(config.stDescriptionYText, config.fDescriptionYFont ?? font, Brushes.Black, area.Left + 2, area.Top + 2);
            }
        }

        /// <summary>An axis system: the X and Y ranges it shows, mapped onto the plot area.</summary>
        public class AxisSystem : AxisSystemInterface
        {
            AxisSystemConfigClass _config = new AxisSystemConfigClass();

            public AxisSystemConfigClass GetProperties()
            {
                return _config.Clone();
            }

            public void EditProperties(AxisSystemConfigClass config)
            {
                _config = config == null ? new AxisSystemConfigClass() : config.Clone();
            }

            public object[] GetViewPort(bool bY)
            {
                object[] range = bY ? _config.YFrontiers : _config.XFrontiers;
                return new object[] { range[0], range[1] };
            }

            public void SetViewPort(object[] newRange, object[] currentRange, out object[] newMin, out object[] newMax)
            {
                if (newRange != null && newRange.Length >= 2)
                    _config.XFrontiers = new object[] { newRange[0], newRange[1] };
                newMin = new object[] { _config.XFrontiers[0], _config.YFrontiers[0] };
                newMax = new object[] { _config.XFrontiers[1], _config.YFrontiers[1] };
            }

            /// <summary>Tells the plot that the range shown changed: it is drawn again.</summary>
            public void OnViewPortChanged(PlotLib plot)
            {
                plot?.Invalidate();
            }

            /// <summary>The point of the plot (in the axes' values) in the plot control's coordinates.</summary>
            public PointF VirtualToReal(PointF point, PlotLib plot)
            {
                Rectangle area = plot.PlotArea;
                double x0 = Value(_config.XFrontiers[0]), x1 = Value(_config.XFrontiers[1]);
                double y0 = Value(_config.YFrontiers[0]), y1 = Value(_config.YFrontiers[1]);
                double fx = x1 == x0 ? 0.5 : (point.X - x0) / (x1 - x0);
                double fy = y1 == y0 ? 0.5 : (point.Y - y0) / (y1 - y0);
                return new PointF((float)(area.Left + fx * area.Width), (float)(area.Bottom - fy * area.Height));
            }

            static double Value(object o)
            {
                return Convert.ToDouble(o ?? 0.0, CultureInfo.InvariantCulture);
            }
        }
    }
}
