/*
 * Adds homing notification to the transmission view model. Whenever ScalingIncs is assigned after
 * initialization, it sends its config over the MvvmLight messenger with a token built from the
 * config's ObjectGuid. The gear, turns and units setters reassign ScalingIncs, so their edits send
 * the message too, whether or not the incs pass validation.
 */
using PelreLin.FenlaRex.ControlLib.Model;
using GalaSoft.MvvmLight.Messaging;

namespace PelreLin.FenlaRex.ControlLib.ViewModel
{
    public class TransMechHomingUserUnitVM : TransMechVM
    {
        private readonly ITransMechConfig _transMechConfig;
        public TransMechHomingUserUnitVM(ITransMechConfig transMechBasic) : base(transMechBasic)
        {
            this._transMechConfig = transMechBasic;
        }

        public override string ScalingIncs
        {
            get
            {
                return base.ScalingIncs;
            }
            set
            {
                base.ScalingIncs = value;
                // Also blocks the send while the base constructor's InitValue runs, which happens
                // before _transMechConfig is assigned.
                if (Initialized)
                {
                    SendUpdateHomingSettingParamEvent();
                }
            }
        }

        void SendUpdateHomingSettingParamEvent()
        {
            var uid = _transMechConfig.ObjectGuid;
            // The token joins "UpdateHomingSettingParams" with the Guid's text, so only recipients
            // registered for this one config receive the message.
            Messenger.Default.Send(_transMechConfig,
                ("UpdateHomingSettingParams" + uid.ToString()));
        }
    }
}
