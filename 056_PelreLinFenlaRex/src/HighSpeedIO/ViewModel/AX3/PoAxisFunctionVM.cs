using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using System;
namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    /// <summary>
    /// Implementation of LogicalFunctionVM for Pulse Output Axis.
    /// It simply customize IsPinSelectIconVisible conditions.
    /// </summary>
    internal class PoAxisFunctionVM : LogicalFunctionVM
    {
        public PoAxisFunctionVM(ILogicalFunction model, IHighSpeedIOConfig hsioConfig, Guid builtInIOGuid) : base(model, hsioConfig, builtInIOGuid)
        {
        }

        /// <summary>
        /// For Pulse Output Axis function, only visible in enabled state.
        /// Across AX product line, we only allow 1 axis to be enabled and function with software encoder, so once enabled,
        /// the axis shall be sufficient and we don't need to address it.
        /// </summary>
        public override bool IsPinSelectIconVisible
        {
            get { return this.Enabled; }
        }

        public PulseOutputAxis2 PoAxisModel
        {
            get
            {
                return this.Model as PulseOutputAxis2;
            }
        }

        /// <summary>
        /// Bindings are refreshed after the base handling, then a reload is broadcast so the
        /// general page re-evaluates whether the counter mode stays editable.
        /// </summary>
        protected override void OnChanged(bool value)
        {
            base.OnChanged(value);
            // Assumes the model is a PulseOutputAxis2; otherwise PoAxisModel is null and this line
            // throws.
            this.PoAxisModel.UpdateChannelBindings();
            this._eventMessenger.Send(new ReloadEventArgs(this._hsioConfig), this._eventMessenger.ReloadEventToken);
        }
    }
}
