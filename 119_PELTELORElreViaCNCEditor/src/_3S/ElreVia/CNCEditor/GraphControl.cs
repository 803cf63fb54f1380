/*
 * Shows one line graph of x/y values in a PlotLib child control on a single axis system,
 * optionally with a second red graph of type 6 on top. Init must run first: it stores the line pen
 * and creates the axis that every other method fetches as index 0. SetData derives both axis
 * ranges and tick spacings from the data's minimum and maximum, replaces all graphs with one line
 * graph and lays the plot out again. SetXRange later narrows or widens only the visible X window.
 * Resizing the control re-lays out the plot, shifted 48 pixels from the left edge.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia._PlotLib;

namespace PELTELOR.ElreVia.CNCEditor
{
    public class GraphControl : UserControl
    {
        enum EAxis
        {
            X, Y
        }

        private PlotLib m_pl;
        /// <summary>
        /// Pen for the line graph; null until Init. It comes from the caller, so Dispose does not
        /// dispose it.
        /// </summary>
        private Pen     m_penGraph;
        private Font    m_fontDesc;
        private Font    m_fontLabel;
        /// <summary>
        /// Dashed light-gray pen used for the grid lines of the labelled (major) tick level in
        /// ConfigureAxis.
        /// </summary>
        private Pen     m_penGrid;
        private IContainer components;

        public GraphControl()
        {
            InitializeComponent();
            m_pl = new PlotLib();
            Controls.Add(m_pl);
            m_penGraph = null;

            m_fontDesc = new Font("Arial", 10.0F);
            m_fontLabel = new Font("Arial", 8.0F);
            m_penGrid = new Pen(Color.LightGray, 1.0F);
            m_penGrid.DashStyle = DashStyle.Dash;

            // Keeps the plot sized to this control whenever it is resized.
            Resize += OnResizePL;
        }

        public Control Control
        {
            get { return m_pl; }
        }
        
        /// <summary>
        /// Must be called before SetData, SetXRange or PlotToControl, because it adds the axis they
        /// read as index 0. The X description gets style 1 and the Y description style 8.
        /// </summary>
        public void Init(string stDescX, string stDescY, Pen pen)
        {
            m_penGraph = pen;
            InitPlotLib(m_pl, stDescX, 1, stDescY, 8, m_fontDesc);
        }

        public void SetData(IEnumerable<double> xs, IEnumerable<double> ys, int nElems)
        {
            CreatePlot(xs, ys, nElems);
        }

        /// <summary>
        /// Adds a type 6 graph drawn with Pens.Red to axis 0 next to the existing ones. SetData
        /// clears the graph list, so this must follow SetData or the circles are dropped.
        /// </summary>
        public void AddCircleData(IEnumerable<double> xs, IEnumerable<double> ys, int nElems)
        {
            CreateGraph(m_pl, 6, Pens.Red, xs, ys, nElems);
        }

        /// <summary>
        /// Moves only the X viewport of axis 0 to r.Start..r.End. The Y axis range set by SetData
        /// is left as it is.
        /// </summary>
        public void SetXRange(Range r)
        {
            AxisSystemInterface axis = m_pl.GetAxis(0);
            object[] cur = axis.GetViewPort(false);
            object[] new_min,new_max;

            // The requested bounds are passed together with the current viewport; the new_min and
            // new_max outputs are not used afterwards.
            axis.SetViewPort(new object[] { r.Start, r.End }, cur, out new_min, out new_max);

            ((PlotLib.AxisSystem)axis).OnViewPortChanged(m_pl);

            // After the axis is told of the viewport change, every graph gets RestoreConfig before
            // the repaint.
            for( int n = 0; n != m_pl.GetGraphCount(); n++ ){
                m_pl.GetGraph(n).RestoreConfig();
            }

            m_pl.Invalidate();
        }

		// from plot view coordinates to container coordinates
		public PointF PlotToControl(PointF pnt_plot)
		{
			PlotLib.AxisSystem axis = (PlotLib.AxisSystem) m_pl.GetAxis(0);
			
			return axis.VirtualToReal(pnt_plot, m_pl);
		}

        void OnResizePL(object o, EventArgs e)
        {
            ResizePL(m_pl);
        }

        /// <summary>
        /// pl.Parent is this GraphControl. For a 400×300 control, the view becomes 352×292 and is
        /// moved to x = 48, y = 0.
        /// </summary>
        static void ResizePL(PlotLib pl)
        {
            Control parent = pl.Parent;
            int width  = parent.Width;
            int height = parent.Height;
            pl.ResizeView(new System.Drawing.Point(width - 48, height - 8), width, height, true);
            pl.MoveView(new Point(48, 0), 0 ,0);
        }

        private void CreatePlot(IEnumerable<double> xs, IEnumerable<double> ys, int nElems)
        {
            // Each sequence is enumerated three times: for the minimum, for the maximum and again
            // when CreateGraph copies it. It must therefore give the same values on every pass.
            double dMinX = Fun.Foldl1(xs, Math.Min);
            double dMaxX = Fun.Foldl1(xs, Math.Max);
            double dMinY = Fun.Foldl1(ys, Math.Min);
            double dMaxY = Fun.Foldl1(ys, Math.Max);

            // BeginUpdate and EndUpdate bracket the axis, graph and size changes so that they are
            // applied together.
            m_pl.BeginUpdate();

            ConfigureAxis(m_pl, EAxis.X, dMinX, dMaxX, 38, m_fontLabel, m_penGrid, true/*grid*/);
            ConfigureAxis(m_pl, EAxis.Y, dMinY, dMaxY, 22, m_fontLabel, m_penGrid, true/*grid*/);

			// Removes every earlier graph, including any added by AddCircleData.
			m_pl.ClearGraphList();
			CreateGraph(m_pl, 2/*line*/, m_penGraph, xs, ys, nElems);
			ResizePL(m_pl);

			m_pl.EndUpdate();
        }

        
        private static void CreateGraph(PlotLib pl, int nType, Pen pen, IEnumerable<double> xs, IEnumerable<double> ys, int nElems)
        {
            // Adds a graph of the given type to axis 0, then fills it with nElems x and y values
            // copied into single-row object arrays.
            GraphTypeConfigClass gConfig = new GraphTypeConfigClass();
            gConfig.pPen = pen;
            gConfig.nType = nType;
			pl.AddGraph(pl.GetAxis(0), gConfig);

            object[][] dataX = new object[1][];
            dataX[0] = new object[nElems];
            Fun.Co<object, double>.py(dataX[0], xs);

            object[][] dataY = new object[1][];
            dataY[0] = new object[nElems];
            Fun.Co<object, double>.py(dataY[0], ys);

            // The data goes to the last graph index, which is the one AddGraph just appended.
            int nIndex = pl.GetGraphCount() - 1;
            pl.FillData(nIndex, dataX, dataY);
        }

        private static void InitPlotLib(PlotLib pl, string stDescX, int iDescStyleX, string stDescY, int iDescStyleY, Font font)
        {
            // The X frontiers 0..10 and Y frontiers -10..10 stay in effect only until SetData
            // calls ConfigureAxis with the data's range.
            AxisSystemInterface axis = pl.AddAxis();

            AxisSystemConfigClass aConfig = new AxisSystemConfigClass();
            aConfig.pDirection = new Point(1, -1);
            aConfig.pPen = Pens.Black;
            aConfig.pPosition = new Point(-2, 1);
            aConfig.XFrontiers = new object[]{0, 10};
            aConfig.YFrontiers = new object[]{-10, 10};
            aConfig.tcConverterX = new PlotLibTypeConverter();
            // Both axes share one converter instance.
            aConfig.tcConverterY = aConfig.tcConverterX;
            aConfig.nPaintArrow = 1;
            aConfig.nArrowSize = 3;
            aConfig.fDescriptionXFont = font;
            aConfig.fDescriptionYFont = font;
            aConfig.stDescriptionXText = stDescX;
            aConfig.nDescriptionXStyle = iDescStyleX;
            aConfig.stDescriptionYText = stDescY;
            aConfig.nDescriptionYStyle = iDescStyleY;
            aConfig.nForceFrontiers = 0;
            
            axis.EditProperties(aConfig);

            pl.BackColor = Color.WhiteSmoke;
            pl.Visible = true;
        }

        private static void ConfigureAxis(PlotLib pl, 
            EAxis axis, double dMin, double dMax, int iAlignmentType, Font font, Pen penGrid, bool bGrid)
        {
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;

            AxisSystemInterface a = pl.GetAxis(0);
            if( a == null ){
                return;
            }

			// Flat data would give a zero-width range, so the range is widened by 0.1 on each side.
			if( dMin == dMax )
			{
				dMin -= 0.1;
				dMax += 0.1;
			}

            object[] frontiers = new object[]{dMin, dMax}; 

			// Clamping the span to at least 1 keeps Log10(d) at 0 or above.
			double d = Math.Max(1.0, dMax - dMin);

			SubDivisionConfigClass[] subDiv = new SubDivisionConfigClass[2];
			
			subDiv[0] = new SubDivisionConfigClass();
			// The minor tick distance is 10^trunc(log10(d) − 1.5). For a span of 250, log10 is
			// 2.398, 2.398 − 1.5 = 0.898 truncates to 0, so the distance is 1. For the widened
			// flat span 0.2, d is 1 and trunc(−1.5) = −1, so the distance is 0.1.
			subDiv[0].fDistance         = (float)Math.Pow(10.0, (int)(Math.Log10(d) - 1.5)); 
			subDiv[0].fDivision         = 0;
			subDiv[0].nSize             = 2;
			subDiv[0].nTypeOfLabel      = 0;
			subDiv[0].pDirection        = new Point(1, -1);
			subDiv[0].pPen              = Pens.Black;
            subDiv[0].bGrid             = false;

			subDiv[1] = new SubDivisionConfigClass();
			// The labelled tick distance is at least twice the minor one. For span 250, 10^(2 − 1)
			// = 10 beats 2. For span 0.2, 2 × 0.1 = 0.2 beats 10^−1.
			subDiv[1].fDistance           = Math.Max(subDiv[0].fDistance * 2, (float)Math.Pow(10.0, (int)Math.Log10(d) - 1));
			subDiv[1].fDivision           = 0;
			subDiv[1].nSize               = 5;
            subDiv[1].nLabelAlignmentType = iAlignmentType;
			subDiv[1].pDirection          = new Point(1, -1);
			subDiv[1].pPen                = Pens.Black;
			subDiv[1].pGridPen            = penGrid;
			subDiv[1].bGrid               = bGrid;
			subDiv[1].fLabelFont          = font;
			subDiv[1].nTypeOfLabel        = 1;//AutomaticType
			subDiv[1].sfLabelFormat       = stringFormat;
            subDiv[1].bLabelColor         = (SolidBrush) Brushes.Black;

            // Reads the current configuration and changes only the chosen axis's subdivisions and
            // frontiers, so the other axis keeps its settings.
            AxisSystemConfigClass aConfig = a.GetProperties();

            if( axis == EAxis.X ){
                aConfig.psubX = subDiv;
                aConfig.XFrontiers = frontiers;
            } else {
                aConfig.psubY = subDiv;
                aConfig.YFrontiers = frontiers;
            }
			
			a.EditProperties(aConfig); 
        }

        protected override void Dispose(bool disposing)
        {
            if( disposing ){
                // The control disposes what it created: both fonts, the grid pen and the plot.
                m_fontDesc.Dispose();
                m_fontLabel.Dispose();
                m_penGrid.Dispose();

                m_pl.Dispose();

                if( components != null ){
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphControl));
			this.SuspendLayout();
			// 
			// GraphControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Name = "GraphControl";
			this.ResumeLayout(false);

		}
    }
}
