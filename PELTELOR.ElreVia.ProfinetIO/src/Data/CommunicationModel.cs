// Written for this build: the PROFINET IO plug-in's communication model of a device: the RT classes, send clocks, reduction ratios,
// phases and watchdog (data hold) factors its interface supports, and the values chosen among them.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>The RT classes (their numbers as the parameters hold them).</summary>
    internal enum RT_Class : ushort
    {
        RT_CLASS_1_LEGACY = 0,
        RT_CLASS_1 = 1,
        RT_CLASS_2 = 2,
        RT_CLASS_3 = 3,
        RT_CLASS_UDP = 4
    }

    internal interface ICommunicationModel
    {
        RT_Class RTClass { get; }
        ushort SendClock { get; }
        ushort Reduction { get; }
        ushort Phase { get; }
        ushort DataholdFactor { get; }
        ushort VLANID { get; set; }
        ushort MaxDataholdFactor { get; }
        List<RT_Class> SupportedRTClasses { get; }
        /// <summary>The send clocks of the RT class chosen (in 31.25 µs).</summary>
        List<ushort> SendClockValues { get; }
        /// <summary>The reduction ratios of the RT class chosen.</summary>
        List<ushort> ReductionValues { get; }

        /// <summary>Each update takes a supported value (and fits the others to it) and tells whether it did.</summary>
        bool UpdateRTClass(RT_Class rtClass);
        bool UpdateSendClock(ushort sendClock);
        bool UpdateReduction(ushort reduction);
        bool UpdatePhase(ushort phase);
        bool UpdateDataholdFactor(ushort factor);
    }

    /// <summary>
    /// The model of one device: what its access point (or the controller's interface) supports, narrowed to what the
    /// controller supports when the controller's model is given. Without timing in the description: RT class 1, a send
    /// clock of 32 (1 ms), the reduction ratios 1, 2, 4 ... 512 (RT class 3: up to 16), data hold factors 1..255.
    /// </summary>
    internal class CommunicationModel : ICommunicationModel
    {
        static readonly ushort[] s_reductions = { 1, 2, 4, 8, 16, 32, 64, 128, 256, 512 };

        List<RT_Class> _rtClasses = new List<RT_Class> { RT_Class.RT_CLASS_1 };
        List<ushort> _sendClocks = new List<ushort> { 32 };
        List<ushort> _reductions = new List<ushort>(s_reductions);

        public RT_Class RTClass { get; private set; } = RT_Class.RT_CLASS_1;
        public ushort SendClock { get; private set; } = 32;
        public ushort Reduction { get; private set; } = 1;
        public ushort Phase { get; private set; } = 1;
        public ushort DataholdFactor { get; private set; } = 3;
        public ushort VLANID { get; set; }
        public ushort MaxDataholdFactor { get { return 255; } }
        /// <summary>The shortest send interval (send clock times reduction, in 31.25 µs) the device takes.</summary>
        public ushort MinDeviceInterval { get; private set; }

        public List<RT_Class> SupportedRTClasses
        {
            get { return new List<RT_Class>(_rtClasses); }
        }

        public List<ushort> SendClockValues
        {
            get { return new List<ushort>(_sendClocks); }
        }

        public List<ushort> ReductionValues
        {
            get { return RTClass == RT_Class.RT_CLASS_3 ? _reductions.FindAll(r => r <= 16) : new List<ushort>(_reductions); }
        }

        /// <summary>What the access point supports (null: the defaults), narrowed to what the controller's model supports.</summary>
        internal void Init(DeviceAccessPointItemT dap, CommunicationModel controllerCom)
        {
            Init(dap == null ? null : dap.SupportedRT_Classes, dap == null ? null : dap.SendClock, dap == null ? null : dap.ReductionRatio,
                dap == null ? (ushort)0 : dap.MinDeviceInterval);
            if (controllerCom != null)
            {
                _rtClasses = _rtClasses.Intersect(controllerCom._rtClasses).ToList();
                _sendClocks = _sendClocks.Intersect(controllerCom._sendClocks).ToList();
                _reductions = _reductions.Intersect(controllerCom._reductions).ToList();
                MinDeviceInterval = Math.Max(MinDeviceInterval, controllerCom.MinDeviceInterval);
            }
        }

        /// <summary>What the controller's interface supports.</summary>
        internal void Init(InterfaceInfo info, ushort minDeviceInterval)
        {
            Init(info.SupportedRT_Classes, info.SendClock, info.ReductionRatio, minDeviceInterval);
        }

        void Init(string rtClasses, string sendClocks, string reductions, ushort minDeviceInterval)
        {
            if (!string.IsNullOrWhiteSpace(rtClasses))
            {
                _rtClasses = new List<RT_Class>();
                foreach (string name in rtClasses.Split(new[] { ';', ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    RT_Class rtClass;
                    if (Enum.TryParse(name.Trim(), true, out rtClass) && !_rtClasses.Contains(rtClass))
                        _rtClasses.Add(rtClass);
                }
            }
            if (!string.IsNullOrWhiteSpace(sendClocks))
                _sendClocks = ValueList<ushort>.Create(sendClocks, TypeCode.UInt16).GetValues(v => ++v).ToList();
            if (!string.IsNullOrWhiteSpace(reductions))
                _reductions = ValueList<ushort>.Create(reductions, TypeCode.UInt16).GetValues(v => ++v).ToList();
            MinDeviceInterval = minDeviceInterval;
        }

        /// <summary>
        /// The defaults: RT class 1 where supported (else the first), a send clock of 32 where supported (else the first), the
        /// smallest reduction whose send interval reaches the device's shortest, phase 1, data hold factor 3.
        /// </summary>
        internal void UpdateDefaults()
        {
            RTClass = _rtClasses.Contains(RT_Class.RT_CLASS_1) || _rtClasses.Count == 0 ? RT_Class.RT_CLASS_1 : _rtClasses[0];
            List<ushort> clocks = SendClockValues;
            SendClock = clocks.Contains(32) || clocks.Count == 0 ? (ushort)32 : clocks[0];
            List<ushort> reductions = ReductionValues;
            Reduction = reductions.Count == 0 ? (ushort)1 : reductions.FirstOrDefault(r => SendClock * r >= MinDeviceInterval);
            if (Reduction == 0)
                Reduction = reductions[reductions.Count - 1];
            Phase = 1;
            DataholdFactor = 3;
        }

        /// <summary>Takes the values as stored, unchecked.</summary>
        internal void UpdateData(RT_Class rtClass, ushort sendClock, ushort reduction, ushort phase, ushort dataholdFactor)
        {
            RTClass = rtClass;
            SendClock = sendClock;
            Reduction = reduction;
            Phase = phase;
            DataholdFactor = dataholdFactor;
        }

        public bool UpdateRTClass(RT_Class rtClass)
        {
            if (!_rtClasses.Contains(rtClass))
                return false;
            RTClass = rtClass;
            List<ushort> clocks = SendClockValues;
            if (clocks.Count > 0 && !clocks.Contains(SendClock))
                SendClock = clocks[0];
            List<ushort> reductions = ReductionValues;
            if (reductions.Count > 0 && !reductions.Contains(Reduction))
                UpdateReduction(reductions[reductions.Count - 1]);
            return true;
        }

        public bool UpdateSendClock(ushort sendClock)
        {
            if (!SendClockValues.Contains(sendClock))
                return false;
            SendClock = sendClock;
            return true;
        }

        /// <summary>A phase beyond the new reduction falls back to 1.</summary>
        public bool UpdateReduction(ushort reduction)
        {
            if (!ReductionValues.Contains(reduction))
                return false;
            Reduction = reduction;
            if (Phase > reduction)
                Phase = 1;
            return true;
        }

        /// <summary>0 (none) or 1 up to the reduction.</summary>
        public bool UpdatePhase(ushort phase)
        {
            if (phase > Reduction)
                return false;
            Phase = phase;
            return true;
        }

        public bool UpdateDataholdFactor(ushort factor)
        {
            if (factor < 1 || factor > MaxDataholdFactor)
                return false;
            DataholdFactor = factor;
            return true;
        }
    }

    /// <summary>
    /// The communication of several devices edited together: the values all of them support; an update is taken when every
    /// model takes it, and the values shown are those of the first model.
    /// </summary>
    internal class CommunicationModelIntersection : ICommunicationModel
    {
        readonly List<ICommunicationModel> _models;

        internal CommunicationModelIntersection(IEnumerable<ICommunicationModel> models)
        {
            _models = models.ToList();
            if (_models.Count == 0)
                throw new ArgumentException("No models to edit together.", "models");
        }

        ICommunicationModel First
        {
            get { return _models[0]; }
        }

        public RT_Class RTClass { get { return First.RTClass; } }
        public ushort SendClock { get { return First.SendClock; } }
        public ushort Reduction { get { return First.Reduction; } }
        public ushort Phase { get { return First.Phase; } }
        public ushort DataholdFactor { get { return First.DataholdFactor; } }
        public ushort MaxDataholdFactor { get { return _models.Min(m => m.MaxDataholdFactor); } }

        public ushort VLANID
        {
            get { return First.VLANID; }
            set { _models.ForEach(m => m.VLANID = value); }
        }

        public List<RT_Class> SupportedRTClasses
        {
            get { return _models.Skip(1).Aggregate((IEnumerable<RT_Class>)First.SupportedRTClasses, (all, m) => all.Intersect(m.SupportedRTClasses)).ToList(); }
        }

        public List<ushort> SendClockValues
        {
            get { return _models.Skip(1).Aggregate((IEnumerable<ushort>)First.SendClockValues, (all, m) => all.Intersect(m.SendClockValues)).ToList(); }
        }

        public List<ushort> ReductionValues
        {
            get { return _models.Skip(1).Aggregate((IEnumerable<ushort>)First.ReductionValues, (all, m) => all.Intersect(m.ReductionValues)).ToList(); }
        }

        public bool UpdateRTClass(RT_Class rtClass) { return SupportedRTClasses.Contains(rtClass) && _models.All(m => m.UpdateRTClass(rtClass)); }
        public bool UpdateSendClock(ushort sendClock) { return SendClockValues.Contains(sendClock) && _models.All(m => m.UpdateSendClock(sendClock)); }
        public bool UpdateReduction(ushort reduction) { return ReductionValues.Contains(reduction) && _models.All(m => m.UpdateReduction(reduction)); }
        public bool UpdatePhase(ushort phase) { return phase <= _models.Min(m => m.Reduction) && _models.All(m => m.UpdatePhase(phase)); }
        public bool UpdateDataholdFactor(ushort factor) { return factor <= MaxDataholdFactor && _models.All(m => m.UpdateDataholdFactor(factor)); }
    }
}
