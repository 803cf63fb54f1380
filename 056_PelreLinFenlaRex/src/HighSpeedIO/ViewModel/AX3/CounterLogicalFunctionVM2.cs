/*
 * For a counter function, skips the base device-object check when the model's ChannelId is nonzero
 * and otherwise defers to that check.
 */
using System;
using PelreLin.FenlaRex.HighSpeedIO.Model;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    internal class CounterLogicalFunctionVM2: CounterLogicalFunctionVM
    {
        internal CounterLogicalFunctionVM2(ILogicalFunction model, IHighSpeedIOConfig hsioConfig, Guid objectGuid):base(model, hsioConfig, objectGuid)
        {

        }

        protected override bool ValidateDeviceObjectConfigration(out string errMsg)
        {
            errMsg = null;
            // A nonzero channel passes with errMsg left null.
            if (Model.ChannelId != 0) return true;
            return base.ValidateDeviceObjectConfigration(out errMsg);
        }
    }
}
