/*
 * Runs the interpolator over a geometry queue, takes one axis's set position per cycle, and plots
 * position, velocity, acceleration and jerk on four stacked graphs that share one time window.
 * Init stores the parameters and calls Rebuild, and each setter rebuilds only when its value
 * actually changes. Rebuild derives velocity, acceleration and jerk by repeated backward
 * differences over the cycle time, and marks the first cycle of each source line as a circle on
 * the position graph. The window is kept in m_displayedDuration and applied to all four graphs,
 * and hovering near a circle shows its line, time and position. Range is a start/end pair whose
 * constructor rejects start greater than end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using System.Globalization;

namespace PELTELOR.ElreVia.CNCEditor
{
    public class AnalyzeDynamics : UserControl
    {
        public AnalyzeDynamics()
        {
            InitializeComponent();
        }

        public void Init(
            IFBAccess acc,
            IEnumerable<IGeoInfo> queue,
            IEnumerable<IFBConfigData> cfgs,
            int iQueueCapacity,
            int iAxis,
            long lIPOTimeMikros, 
            IpoVelocityMode velMode,
            double dJerkMax,
            Range displayedTime
            )
        {
            // The allowed range 0..12 matches the cases in SelectAxis, where 12 selects the path
            // length instead of a coordinate.
            Trace.Assert(0 <= iAxis && iAxis < 13);
            m_iAxis = iAxis;
            m_lIPOTimeMikros = lIPOTimeMikros;
            m_velMode = velMode;
            m_dJerkMax = dJerkMax;
            m_acc = acc;
            m_queue = queue;
            m_cfgs = cfgs;
            m_iQueueCapacity = iQueueCapacity;
            m_dPathDuration = 0.0;
            // Clearing the window makes RebuildI derive it from displayedTime instead of keeping
            // one from an earlier build.
            m_displayedDuration = null;
            m_elems = null;

            m_tt = new ToolTip();
            // Only the position graph gets a hover handler, because only it carries the element
            // circles.
            m_graphPos.Control.MouseMove += new MouseEventHandler(m_graphPos_MouseMove);

            m_graphPos.Init("Time [s]", "Position [u]", Pens.Black);
            m_graphVel.Init("Time [s]", "Velocity [u/s]", Pens.Blue);
            m_graphAcc.Init("Time [s]", "Acceleration [u/s²]", Pens.Green);
            m_graphJerk.Init("Time [s]", "Jerk [u/s³]", Pens.Orange);

            Rebuild(displayedTime);
        }

        /// <summary>
        /// Method to fill out all graph data with the result of the IPO (when an exception occurs rebuild the dynamics
        /// with default values).
        /// </summary>
        /// <param name="displayedTimeInitial">for the initial value we could send the displayed time and we use it to display in the visible range</param>
        private void Rebuild(Range displayedTimeInitial) 
        {
            try
            {
                RebuildI(displayedTimeInitial);
            }
            catch(FBException e)
            {
                APEnvironment.Engine.MessageService.Error(Strings.CNCED_TitleErrorIpo + " : " + e.Message);
                // On an interpolator error the graphs keep their previous data, and the window
                // falls back to the requested range or to [0, 1].
                m_displayedDuration = displayedTimeInitial == null ? new Range(0, 1) : displayedTimeInitial;
            }
        }

        private void RebuildI(Range displayedTimeInitial)
        {
            // The processor fills m_elems while positions are enumerated, so the list is complete
            // once this List has been built.
            List<double> pos = new List<double>(CreatePos(m_iAxis, m_acc, m_queue, m_cfgs,
                m_iQueueCapacity, m_lIPOTimeMikros, m_velMode, m_dJerkMax, out m_elems));
            // The cycle time is converted from microseconds to seconds; for example, 2000 µs gives
            // a step of 0.002 s.
            double dDeltaSeconds = m_lIPOTimeMikros / 1E6;
            List<double> vel = new List<double>(Diff.Backward(pos, dDeltaSeconds));
            List<double> acc = new List<double>(Diff.Backward(vel, dDeltaSeconds));
            List<double> jerk = new List<double>(Diff.Backward(acc, dDeltaSeconds));

            // vel.Count sets the sample count for the time axis and for all four SetData calls.
            var time = new List<double>(Fun.Seq(0.0, dDeltaSeconds, vel.Count));

            m_graphPos.SetData(time, pos, vel.Count);
            m_graphPos.AddCircleData(Fun.Map<ElemInfo, double>(ElemInfo.Time, m_elems), Fun.Map<ElemInfo, double>(ElemInfo.Pos, m_elems), m_elems.Count);          

            m_graphVel.SetData(time, vel, vel.Count);
            m_graphAcc.SetData(time, acc, vel.Count);
            m_graphJerk.SetData(time, jerk, vel.Count);

            // For example, 500 samples at 0.002 s give a path duration of 1.0 s.
            m_dPathDuration = dDeltaSeconds * vel.Count;
            // The window is computed only when none is stored. Rebuilds from the setters pass null
            // but keep the current window.
            if(m_displayedDuration == null)
            {
                Range range = displayedTimeInitial;
                // With a 1.0 s path, a request of [0.4, 2.0] becomes [0.4, 1.0], while [1.5, 2.0]
                // starts past the end and becomes [0, 1.0]. Because Range guarantees End ≥ Start
                // and Start < duration here, the clamped Range is always valid.
                if(range == null || range.Start >= m_dPathDuration)
                {
                    m_displayedDuration = new Range(0.0, m_dPathDuration);
                }
                else
                {
                    m_displayedDuration = new Range(range.Start, Math.Min(m_dPathDuration, range.End));
                }
            }
            ApplyDisplayedDuration(m_displayedDuration);
        }

        public double PathDuration
        {
            get { return m_dPathDuration; }
        }

        public Range GetDisplayedDuration()
        {
            return m_displayedDuration;
        }

        /// <summary>
        /// The value is stored and applied as given, with no clamping to PathDuration.
        /// </summary>
        public void SetDisplayedDuration(Range value)
        {
            m_displayedDuration = value;
            ApplyDisplayedDuration(value);
        }

        private void ApplyDisplayedDuration(Range value)
        {
            // Every graph gets the same stored window, so their time axes stay aligned.
            m_graphPos.SetXRange(m_displayedDuration);
            m_graphVel.SetXRange(m_displayedDuration);
            m_graphAcc.SetXRange(m_displayedDuration);
            m_graphJerk.SetXRange(m_displayedDuration);
        }

        public void SetAxis(int iAxis)
        {
            Trace.Assert(0 <= iAxis && iAxis < 13);
            // An unchanged axis returns early, which avoids re-running the whole interpolation.
            if(m_iAxis != iAxis)
            {
                m_iAxis = iAxis;
                Rebuild(null);
            }
        }

        public void SetVelocityMode(IpoVelocityMode velMode)
        {
            if(velMode != m_velMode)
            {
                m_velMode = velMode;
                Rebuild(null);
            }
        }

        public void SetJerkMax(double dJerkMax)
        {
            if(dJerkMax != m_dJerkMax)
            {
                m_dJerkMax = dJerkMax;
                Rebuild(null);
            }
        }

        /// <summary>
        /// A new cycle time changes the sample spacing, so positions and every derivative are
        /// recomputed.
        /// </summary>
        public void SetCycleTime(long lIPOTimeMikros)
        {
            if(lIPOTimeMikros != m_lIPOTimeMikros)
            {
                m_lIPOTimeMikros = lIPOTimeMikros;
                Rebuild(null);
            }
        }

        private static IEnumerable<double> CreatePos(
            int iAxis,
            IFBAccess acc,
            IEnumerable<IGeoInfo> queue,
            IEnumerable<IFBConfigData> cfgs,
            int iQueueCapacity,
            long lIPOTimeMikros,
            IpoVelocityMode velMode,
            double dJerkMax,
            out List<ElemInfo> elems
            )
        {
            // The per-axis positions and element markers both come from this one interpolator
            // sequence.
            IEnumerable<IpoOut> enu = IpoUtils.Enu(acc, queue, cfgs,
                iQueueCapacity, lIPOTimeMikros, velMode, dJerkMax);

            double dCycleTime = lIPOTimeMikros / 1E6;
            IpoOutProcessor ipoOutProcessor = new IpoOutProcessor(iAxis, dCycleTime);
            var axisValues = Fun.Map<IpoOut, double>(ipoOutProcessor.Map, enu);

            // The returned list is the processor's own list, which grows as axisValues is
            // enumerated.
            elems = ipoOutProcessor.Elems;
            return axisValues;
        }

        /// <summary>
        /// Cases 0–2 read X/Y/Z through an IVector3 cast, 3–5 read AA/BB/CC, 6–11 read entries 0–5
        /// of A, and 12 reads len. Any other index hits Trace.Fail and returns null.
        /// </summary>
        private static Fun1<IpoOut, double> SelectAxis(int iAxis)
        {
            switch (iAxis)
            {
            case 0:
                return (IpoOut io) => ((IVector3)io.setPos).X;
            case 1:
                return (IpoOut io) => ((IVector3)io.setPos).Y;
            case 2:
                return (IpoOut io) => ((IVector3)io.setPos).Z;
            case 3:
                return (IpoOut io) => io.setPos.AA;
            case 4:
                return (IpoOut io) => io.setPos.BB;
            case 5:
                return (IpoOut io) => io.setPos.CC;
            case 6:
                return (IpoOut io) => io.setPos.A[0];
            case 7:
                return (IpoOut io) => io.setPos.A[1];
            case 8:
                return (IpoOut io) => io.setPos.A[2];
            case 9:
                return (IpoOut io) => io.setPos.A[3];
            case 10:
                return (IpoOut io) => io.setPos.A[4];
            case 11:
                return (IpoOut io) => io.setPos.A[5];
            case 12:
                return (IpoOut io) => io.len;
            default:
                Trace.Fail("Internal error");
                return null;
            }
        }

        private void m_graphPos_MouseMove(object sender, MouseEventArgs e)
        {
            double dDist = 0.0;
            ElemInfo ei = GetClosestElemInfo(m_elems, m_graphPos, new PointF(e.X, e.Y), out dDist);
            // The distance is in control coordinates, because GetClosestElemInfo maps each element
            // through PlotToControl first.
            if(dDist < 10.0) // mouse is near one of the "points"
            {
                String strText = String.Format(NumberFormatInfo.InvariantInfo, Strings.AnalyzeDynamics_ElemTT_3, ei.srcLine + 1, ei.time, ei.pos);
                m_tt.SetToolTip(m_graphPos.Control, strText);
            }
        }
        /// <summary>
        /// Scans every element linearly and keeps the nearest one in control space. With no
        /// elements it returns null and infinite distance, so the caller's distance test fails and
        /// ei is never used.
        /// </summary>
        private static ElemInfo GetClosestElemInfo(IEnumerable<ElemInfo> elems, GraphControl gc, PointF pnt, out double dDist)
        {
            double dMinDist = double.PositiveInfinity;
            ElemInfo closestInfo = null;
            foreach(ElemInfo ei in elems)
            {
                PointF pntElem = new PointF((float)ei.time, (float)ei.pos);
                PointF pntCtrl = gc.PlotToControl(pntElem);
                double dist = Dist(pntCtrl, pnt);
                if(dist < dMinDist)
                {
                    dMinDist = dist;
                    closestInfo = ei;
                }
            }
            dDist = dMinDist;
            return closestInfo;
        }

        /// <summary>
        /// Euclidean distance; for example, (0,0) to (3,4) gives 5.
        /// </summary>
        private static double Dist(PointF p1, PointF p2)
        {
            float dx = p2.X - p1.X;
            float dy = p2.Y - p1.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The tooltip is created in Init rather than in InitializeComponent, so it is
                // disposed here separately from components.
                if (m_tt != null)
                {
                    m_tt.Dispose();
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnalyzeDynamics));
            this.m_tableLayout = new TableLayoutPanel();
            this.m_graphPos = new GraphControl();
            this.m_graphVel = new GraphControl();
            this.m_graphAcc = new GraphControl();
            this.m_graphJerk = new GraphControl();
            this.m_tableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tableLayout
            // 
            resources.ApplyResources(this.m_tableLayout, "m_tableLayout");
            this.m_tableLayout.Controls.Add(this.m_graphPos, 0, 0);
            this.m_tableLayout.Controls.Add(this.m_graphVel, 0, 1);
            this.m_tableLayout.Controls.Add(this.m_graphAcc, 0, 2);
            this.m_tableLayout.Controls.Add(this.m_graphJerk, 0, 3);
            this.m_tableLayout.Name = "m_tableLayout";
            // 
            // m_graphPos
            // 
            resources.ApplyResources(this.m_graphPos, "m_graphPos");
            this.m_graphPos.Name = "m_graphPos";
            // 
            // m_graphVel
            // 
            resources.ApplyResources(this.m_graphVel, "m_graphVel");
            this.m_graphVel.Name = "m_graphVel";
            // 
            // m_graphAcc
            // 
            resources.ApplyResources(this.m_graphAcc, "m_graphAcc");
            this.m_graphAcc.Name = "m_graphAcc";
            // 
            // m_graphJerk
            // 
            resources.ApplyResources(this.m_graphJerk, "m_graphJerk");
            this.m_graphJerk.Name = "m_graphJerk";
            // 
            // AnalyzeDynamics
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.m_tableLayout);
            resources.ApplyResources(this, "$this");
            this.Name = "AnalyzeDynamics";
            this.m_tableLayout.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private int m_iAxis;
        private long m_lIPOTimeMikros;
        private IpoVelocityMode m_velMode;
        private IFBAccess m_acc;
        private IEnumerable<IGeoInfo> m_queue;
        private IEnumerable<IFBConfigData> m_cfgs;
        int m_iQueueCapacity;
        /// <summary>
        /// Set by RebuildI as sample count times cycle time, and 0 until a build succeeds.
        /// </summary>
        double m_dPathDuration;
        /// <summary>
        /// null means "derive from the next build's initial range", and the setters rebuild without
        /// clearing it.
        /// </summary>
        Range m_displayedDuration;
        /// <summary>
        /// Element markers from the last build, shared by the circle overlay and the tooltip
        /// lookup.
        /// </summary>
        List<ElemInfo> m_elems;
        ToolTip m_tt;
        double m_dJerkMax;

        private IContainer components;
        private TableLayoutPanel m_tableLayout;
        private GraphControl m_graphPos;
        private GraphControl m_graphVel;
        private GraphControl m_graphAcc;
        private GraphControl m_graphJerk;


        /// <summary>
        /// A stateful mapper applied once per interpolator output in order: it returns the selected
        /// axis value and records where each new source line begins. Its time counter makes it
        /// single-use per enumeration.
        /// </summary>
        class IpoOutProcessor
        {
            public IpoOutProcessor(int iAxis, double dCycleTime)
            {
                m_selectAxis = SelectAxis(iAxis);
                m_currentLine = -1;
                m_elems = new List<ElemInfo>();
                m_time = 0.0;
                m_cycleTime = dCycleTime;
            }

            public List<ElemInfo> Elems
            {
                get { return m_elems; }
            }

            public double Map(IpoOut io)
            {
                double dPos = m_selectAxis(io);
                if(io.srcLine >= 0 && io.srcLine != m_currentLine)
                {
                    m_elems.Add(new ElemInfo(io.srcLine, m_time, dPos));
                    m_currentLine = io.srcLine;
                }
                // Time advances on every call, so a sample's time equals its index times the cycle
                // time, matching the plotted time axis.
                m_time += m_cycleTime;
                return dPos;
            }

            private Fun1<IpoOut, double> m_selectAxis;
            private int m_currentLine;
            private List<ElemInfo> m_elems;
            private double m_time;
            private double m_cycleTime;   
        }

        /// <summary>
        /// One marker: the source line where a new element starts, plus the time and axis position
        /// of its first cycle.
        /// </summary>
        class ElemInfo
        {
            public ElemInfo(int l, double t, double p)
            {
                srcLine = l;
                time = t;
                pos = p;
            }

            /// <summary>
            /// Static accessors let Fun.Map project markers into the x and y lists for
            /// AddCircleData.
            /// </summary>
            public static double Time(ElemInfo ei)
            {
                return ei.time;
            }

            public static double Pos(ElemInfo ei)
            {
                return ei.pos;
            }

            public int srcLine;
            public double time;
            public double pos;
        }
    }

    public class Range
    {
        /// <summary>
        /// Equal start and end are allowed, giving a zero Length.
        /// </summary>
        public Range(double dStart, double dEnd)
        {
            if(dStart > dEnd)
            {
                throw new System.ArgumentException("Range");
            }
            m_dStart = dStart;
            m_dEnd = dEnd;
        }

        public double Start
        {
            get { return m_dStart; }
        }

        public double End
        {
            get { return m_dEnd; }
        }

        public double Length
        {
            get { return m_dEnd - m_dStart; }
        }

        /// <summary>
        /// Shifts both ends by d, keeping Length; for example, [1 ; 3] + 2 gives [3 ; 5].
        /// </summary>
        public static Range operator+(Range lhs, double d)
        {
            return new Range(lhs.Start + d, lhs.End + d);
        }

        public static Range operator+(double d, Range rhs)
        {
            return rhs + d;
        }

        public override string ToString()
        {
            return string.Format("[{0} ; {1}]", this.Start, this.End);
        }

        private double m_dStart;
        private double m_dEnd;
    }
}
