/*
 * Merges an online variable reference and a CoE parameter into one IOnlineVariable, raising a
 * single Changed event when either reports a change. Release and monitoring calls go to whichever
 * sources are set, and AutoUpdate is pushed to the CoE parameter when present.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Diagnosis
{
    public class OnlineVariable : IOnlineVariable
    {
        private IOnlineVarRef _onlineVarRef;
        private ICoEParameter _coEParameter;
        private bool _autoUpdate;

        public IOnlineVarRef OnlineVarRef
        {
            get
            {
                return _onlineVarRef;
            }
            // Each assignment subscribes to the new reference's Changed event; a null value is
            // stored without subscribing.
            set
            {
                _onlineVarRef = value;
                if (_onlineVarRef != null)
                {
                    _onlineVarRef.Changed += new OnlineVarRefEventHandler(OnlineVarRef_Changed);
                }
            }
        }

        public ICoEParameter CoEParameter
        {
            get { return _coEParameter; }
            // Unlike OnlineVarRef, the value is used without a null check to subscribe to
            // PDOValueChanged, so it must be non-null.
            set
            {
                _coEParameter = value;
                _coEParameter.PDOValueChanged += new EventHandler<ICoEParameter>(CoEParameterChanged);
            }
        }

        public bool AutoUpdate
        {
            get
            {
                return _autoUpdate;
            }

            // The value reaches only a CoE parameter already assigned; the field keeps it for the
            // getter.
            set
            {
                _autoUpdate = value;
                if (CoEParameter != null)
                {
                    CoEParameter.AutoUpdate = value;
                }
            }
        }

        /// <summary>
        /// Passes on the parameter's original sender, whereas OnlineVarRef_Changed sends this; both
        /// pass this as the event argument.
        /// </summary>
        private void CoEParameterChanged(object sender, ICoEParameter e)
        {
            Changed?.Invoke(sender, this);
        }

        private void OnlineVarRef_Changed(IOnlineVarRef varRef)
        {
            Changed?.Invoke(this, this);
        }

        public event EventHandler<IOnlineVariable> Changed;

        public void Release()
        {
            OnlineVarRef?.Release();
            CoEParameter?.Release();
        }

        public void ResumeMonitoring()
        {
            OnlineVarRef?.ResumeMonitoring();
            CoEParameter?.ResumeMonitoring();
        }

        public void SuspendMonitoring()
        {
            OnlineVarRef?.SuspendMonitoring();
            CoEParameter?.SuspendMonitoring();
        }
    }
}
