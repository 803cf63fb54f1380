/*
 * Base view model that turns an integer code into the description of a FailedMsgType or
 * SucceedMsgType value, showing errors in the engine's error box and successes as information.
 */
using PelreLin.FenlaRex.ControlLib.Utility;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel
{
    public class PLCIdViewModelBase : ViewModelBase
    {
        private bool _isClosing = false;
        protected void PopupMsg<T>(int msgValue)
        {
            // Nothing is shown after Cleanup, or for a type argument other than those two enums.
            if (_isClosing)
            {
                return;
            }

            if (typeof(T) == typeof(FailedMsgType))
            {
                string err = EnumHelper.GetEnumDescription((FailedMsgType)msgValue);
                APEnvironment.Engine.MessageService.Error(err);
            }
            else if (typeof(T) == typeof(SucceedMsgType))
            {
                string msg = EnumHelper.GetEnumDescription((SucceedMsgType)msgValue);
                APEnvironment.Engine.MessageService.Information(msg);
            }
        }

        public override void Cleanup()
        {
            _isClosing = true;
            base.Cleanup();
        }
    }
}
