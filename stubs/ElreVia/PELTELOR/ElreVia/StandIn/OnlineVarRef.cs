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
    internal class OnlineVarRef : IOnlineVarRef
    {
        readonly ApplicationVariable _variable;
        readonly VariableExpression _expression;
        bool _bSuspended;
        bool _bReleased;

        public OnlineVarRef(VarRef varRef)
        {
            _variable = varRef.Variable;
            _expression = new VariableExpression(_variable.Name) { Type = _variable.Type };
            _variable.ValueChanged += OnValueChanged;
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
            _variable.ValueChanged -= OnValueChanged;
        }

        void OnValueChanged(object sender, EventArgs e)
        {
            if (!_bSuspended)
                Changed?.Invoke(this);
        }

        /// <summary>The stand-in does not force values.</summary>
        public bool Forced
        {
            get { return false; }
        }

        /// <summary>The stand-in's controller holds values, not their bytes.</summary>
        public byte[] RawValue
        {
            get { return null; }
        }

        public object PreparedValue { get; set; }
    }
}
