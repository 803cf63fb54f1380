/*
 * Handles enable changes for an interrupt logical function: OnChanging accepts every change, and
 * OnChanged announces it through the event messenger.
 */
using System;
using PelreLin.FenlaRex.HighSpeedIO.Model;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    internal class InterruptLogicalFunctionVM : LogicalFunctionVM
    {
        public InterruptLogicalFunctionVM(ILogicalFunction model, IHighSpeedIOConfig hsioConfig, Guid builtInIOGuid) : base(model, hsioConfig, builtInIOGuid) {}

        protected override bool OnChanging(bool value)
        {
            return true;
        }

        protected override void OnChanged(bool value)
        {
            // Carries the model and the new enabled state on the LogicalFunctionEnabledChanged
            // channel.
            var args = new FunctionEnabledEventArgs(Model, value);

            _eventMessenger.Send(args, _eventMessenger.LogicalFunctionEnabledChanged);
            
        }
    }
}
