// Stand-in of the host (IDE core) type OnlineVarRef: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// A watch of the stand-in online layer: its value is the one the controller holds for the
    /// variable, and each new value is reported through Changed (not while suspended).
    /// </summary>
    internal class OnlineVarRef : IOnlineVarRef2
    {
        readonly ApplicationVariable _variable;
        readonly VariableExpression _expression;
        bool _bSuspended;
        bool _bReleased;
        readonly Guid _applicationGuid;

        /// <summary>The watches that hold a prepared value not written yet (IOnlineApplication.PreparedVarRefs).</summary>
        static readonly System.Collections.Generic.List<OnlineVarRef> s_prepared = new System.Collections.Generic.List<OnlineVarRef>();

        public OnlineVarRef(VarRef varRef)
        {
            _variable = varRef.Variable;
            _applicationGuid = varRef.ApplicationGuid;
            _expression = new VariableExpression(_variable.Name) { Type = _variable.Type };
            _variable.ValueChanged += OnValueChanged;
            Timestamp = DateTime.Now;
        }

        public IExpression Expression
        {
            get { return _expression; }
        }

        public VarRefState State
        {
            get { return _bReleased ? VarRefState.NoMonitoring : VarRefState.Ok; }
        }

        public object Value
        {
            get { return _variable.Value; }
        }

        public event OnlineVarRefEventHandler Changed;

        public void SuspendMonitoring()
        {
            _bSuspended = true;
        }

        public void ResumeMonitoring()
        {
            _bSuspended = false;
        }

        public void Release()
        {
            _bReleased = true;
            lock (s_prepared)
                s_prepared.Remove(this);
            _variable.ValueChanged -= OnValueChanged;
        }

        /// <summary>When the value was read: at the start of the watch, then at each change.</summary>
        /// <summary>
        /// The time of the latest sample. A monitored value is sampled all the time (the controller's variable is in
        /// memory here), so while monitoring runs this is now; suspended or released, the time of the last sample.
        /// </summary>
        public DateTime Timestamp
        {
            get
            {
                if (!_bSuspended && !_bReleased)
                    _timestamp = DateTime.Now;
                return _timestamp;
            }
            private set { _timestamp = value; }
        }

        DateTime _timestamp;

        void OnValueChanged(object sender, EventArgs e)
        {
            Timestamp = DateTime.Now;
            if (!_bSuspended)
                Changed?.Invoke(this);
        }

        /// <summary>The stand-in does not force values.</summary>
        public bool Forced
        {
            get { return _variable.Forced; }
        }

        /// <summary>The stand-in's controller holds values, not their bytes.</summary>
        public byte[] RawValue
        {
            get { return null; }
        }

        public object PreparedValue
        {
            get { return _preparedValue; }
            set
            {
                _preparedValue = value;
                lock (s_prepared)
                {
                    s_prepared.Remove(this);
                    if (value != null && !_bReleased)
                        s_prepared.Add(this);
                }
            }
        }

        object _preparedValue;

        /// <summary>The watches of variables of the application that hold a prepared value.</summary>
        internal static OnlineVarRef[] PreparedOf(Guid applicationGuid)
        {
            lock (s_prepared)
                return s_prepared.FindAll(r => r._applicationGuid == applicationGuid).ToArray();
        }

        /// <summary>Writes the prepared value (if any) to the controller's variable and clears it.</summary>
        /// <summary>
        /// Forces the prepared value (keeping the value before the first force), or with
        /// <see cref="PreparedValues.Unforce"/> / <see cref="PreparedValues.UnforceAndRestore"/> ends the force,
        /// the latter writing the value before the force back.
        /// </summary>
        internal void ForcePreparedValue()
        {
            object prepared = PreparedValue;
            if (prepared == null)
                return;
            PreparedValue = null;
            if (prepared == PreparedValues.Unforce || prepared == PreparedValues.UnforceAndRestore)
            {
                if (_variable.Forced && prepared == PreparedValues.UnforceAndRestore)
                    _variable.Value = _variable.ValueBeforeForce;
                _variable.Forced = false;
                _variable.ValueBeforeForce = null;
                return;
            }
            if (!_variable.Forced)
                _variable.ValueBeforeForce = _variable.Value;
            _variable.Value = prepared;
            _variable.Forced = true;
        }

        internal void WritePreparedValue()
        {
            if (PreparedValue == null)
                return;
            _variable.Value = PreparedValue;
            PreparedValue = null;
        }
    }
}
