/*
 * Adds counter-specific settings to the logical function view model: visibility, description texts
 * and the external-trigger open-collector option, all read through the model cast to Counter.
 * Changing the option writes it to the model and announces a binding change. For one sub-component
 * kind, it also sends a mouse-over event for each of the counter's logical channels.
 */
using PelreLin.FenlaRex.HighSpeedIO.Model;
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using System;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    class CounterLogicalFunctionVM : LogicalFunctionVM
    {
        private bool _extTriggerUseOC;

        internal CounterLogicalFunctionVM(ILogicalFunction model, IHighSpeedIOConfig hsioConfig, Guid objectGuid)
            : base(model, hsioConfig, objectGuid)
        {
        }

        protected override void OnBindingChanged(ILogicalFunction obj)
        {
            base.OnBindingChanged(obj);
            // These two properties are computed from the model, so they are re-announced whenever
            // its bindings change.
            RaisePropertyChanged(()=>CanEnableExtTriggerUseOC);
            RaisePropertyChanged(() => IsVisible);
        }

        protected Counter CounterObj
        {
            // Null when Model is not a Counter, so the properties below need a Counter model.
            get { return Model as Counter; }
        }

        public bool SupportExtTriggerUseOC
        {
            get
            {
                return CounterObj.SupportExtTriggerUseOC;
            }
        }

        public bool CanEnableExtTriggerUseOC
        {
            get
            {
                return CounterObj.Enabled && CounterObj.CanEnableExtTriggerUseOC;
            }
        }

        public override bool IsVisible
        {
            get
            {
                // Visible for any model that is not an IHighSpeedCounter2; otherwise the model's
                // own IsVisible decides.
                return !(Model is IHighSpeedCounter2 counter) || counter.IsVisible();
            }
        }

        public bool ExtTriggerUseOC
        {
            get
            {
                // The backing field is refreshed from the model on each read, so the view shows
                // the model's current value.
                _extTriggerUseOC = CounterObj.ExternalTriggerUseOC;
                return _extTriggerUseOC;
            }
            set
            {
                // While a project comparison is open, edits are refused: an error is shown and the
                // model stays unchanged.
                if (ProjectTreeService.Instance.InProjectCompare())
                {
                    APEnvironment.Engine.MessageService.Error(Resources.ERROR_MSG_CANNOT_MODIFY_IN_PROJECT_COMPARE);
                    return;
                }
                // When the value already equals the model's, nothing is written, raised or sent.
                if (CounterObj.ExternalTriggerUseOC != value)
                {
                    Set<bool>(ref _extTriggerUseOC, value);
                    CounterObj.ExternalTriggerUseOC = _extTriggerUseOC;
                    Model.NotifyBindingChangeEvent();
                    if (CounterObj.GetSubComponent("ExternalTriggerUseOC") is ExtTriggerUseOc)
                    {
                        foreach (var channel in CounterObj.LogicalChannels)
                        {
                            _eventMessenger.Send(new LogicalFunctionMouseOverEventArgs(channel, true),
                                _eventMessenger.LogicalFunctionMouseOverChanged);
                        }
                    }
                }
            }
        }

        public string ExtTriggerUseOCDesc
        {
            get
            {
                return CounterObj.ExtTriggerUseOCDesc;
            }
        }

        public string CounterDesc
        {
            get
            {
                return CounterObj.Description;
            }
        }
    }
}
