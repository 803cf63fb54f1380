// Written for this build: a signal of a trace record (the variable it records and how it is drawn), as its callers use it.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>One recorded variable of a trace: the variable, its drawing (colour, line and point type), its warning areas and its samples.</summary>
    public class TraceSignal
    {
        public Guid guid = Guid.NewGuid();
        public int nGraphColor = Color.Blue.ToArgb();
        public int nGraphType = TH.CvtToGraphType(FPlot.PlotConfig.ELineType.Fine, FPlot.PlotConfig.EPointType.None);
        public bool bActivateMinWarning;
        public float fMinWarningArea;
        public int nMinColor = Color.Orange.ToArgb();
        public bool bActivateMaxWarning;
        public float fMaxWarningArea;
        public int nMaxColor = Color.Red.ToArgb();

        readonly ITraceVariable _variable;
        readonly bool _bMicroSeconds;
        List<KeyValuePair<long, double>> _samples = new List<KeyValuePair<long, double>>();

        public TraceSignal(ITraceVariable variable, bool bMicroSeconds)
        {
            _variable = variable ?? throw new ArgumentNullException(nameof(variable));
            _bMicroSeconds = bMicroSeconds;
            Visible = true;
        }

        /// <summary>A copy of the signal (same guid, own variable settings); its samples are its own copy when bUniqueBuffer is set, else shared.</summary>
        public TraceSignal(TraceSignal other, bool bUniqueBuffer)
            : this(CopyVariable(other.Variable), other._bMicroSeconds)
        {
            guid = other.guid;
            nGraphColor = other.nGraphColor;
            nGraphType = other.nGraphType;
            bActivateMinWarning = other.bActivateMinWarning;
            fMinWarningArea = other.fMinWarningArea;
            nMinColor = other.nMinColor;
            bActivateMaxWarning = other.bActivateMaxWarning;
            fMaxWarningArea = other.fMaxWarningArea;
            nMaxColor = other.nMaxColor;
            Visible = other.Visible;
            _samples = bUniqueBuffer ? new List<KeyValuePair<long, double>>(other._samples) : other._samples;
        }

        static ITraceVariable CopyVariable(ITraceVariable variable)
        {
            return new TraceVariable
            {
                Variable = variable.Variable,
                YAxisSettings = variable.YAxisSettings is ICloneable c ? (IAxisSettings)c.Clone() : variable.YAxisSettings
            };
        }

        /// <summary>The trace object's variable behind the signal.</summary>
        public ITraceVariable Variable
        {
            get { return _variable; }
        }

        /// <summary>The recorded expression: an IEC access path or a parameter location.</summary>
        public string VariableName
        {
            get { return _variable.Variable; }
            set { _variable.Variable = value ?? string.Empty; }
        }

        /// <summary>Whether the signal is shown in the diagram.</summary>
        public bool Visible { get; set; }

        /// <summary>Time stamps are in microseconds (else milliseconds).</summary>
        public bool MicroSeconds
        {
            get { return _bMicroSeconds; }
        }

        /// <summary>The recorded samples (time stamp, value), oldest first.</summary>
        public IList<KeyValuePair<long, double>> Samples
        {
            get { return _samples; }
        }
    }
}
