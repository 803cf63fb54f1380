/*
 * View model for the homing settings page that keeps a nullable selected homing mode in step with
 * the shared homing model and can open a mode assistant dialog to pick one. When a mode is
 * selected, the setter wraps the model update in a pair of Messenger notifications addressed to
 * this device, so listeners see when a sync starts and when it ends.
 */
using System.Windows;
using System.Windows.Interop;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.SoftMotionAxis.Properties;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;

namespace PelreLin.FenlaRex.SoftMotionAxis.HomingSetting.ViewModel
{
    public class HomingSettingVM : HomingSettingBaseVM<HomingMode>
    {
        HomingMode? _selectHomingMode;

        public HomingSettingVM(IHomingSettingConfig iHomingSettingConfig, IConnectorContext connectorContext) : base(iHomingSettingConfig, connectorContext)
        {
        }

        protected override void InitValue()
        {
            base.InitValue();
            // An Invalid model mode becomes null, meaning no selection; because the setter returns
            // early on null, no sync messages are sent in that case.
            SelectedHomingMode = HomingSettingModel.HomingMode != HomingMode.Invalid ? HomingSettingModel.HomingMode : new HomingMode?();
        }

        public HomingMode? SelectedHomingMode
        {
            get { return _selectHomingMode; }
            set
            {
                // The property change is raised before the null check, so clearing the selection
                // still notifies the view.
                Set(ref _selectHomingMode, value);

                if (!value.HasValue) return;
                // The message token is the constant plus this device's object Guid, so only
                // listeners for the same device receive it.
                Messenger.Default.Send(Constants.MESSENGER_SYNCING_WITH_SDOS, Constants.MESSENGER_SYNCING_WITH_SDOS + _connectorContext.GetDevice().MetaObject.ObjectGuid.ToString());
                // If the mode is already stored in the model, the model is not written, but the
                // complete message is still sent so every start message gets its matching end.
                if(HomingSettingModel.HomingMode.Equals(value))
                {
                    Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + _connectorContext.GetDevice().MetaObject.ObjectGuid.ToString());
                    return;
                }
                HomingSettingModel.HomingMode = value.Value;
                Messenger.Default.Send(Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS, Constants.MESSENGER_COMPLETE_SYNC_WITH_SDOS + _connectorContext.GetDevice().MetaObject.ObjectGuid.ToString());
            }
        }

        public RelayCommand ModeAssistantClickCommand { get { return new RelayCommand(OnButtonModeAssistantClick); } }


        private void OnButtonModeAssistantClick()
        {
            var viewModel = new HomingModeAssistantVM(false, this.HomingModeType);
            var modeAssistantWin = new ModeAssistantDialog { DataContext = viewModel };
            // Makes the main frame window the owner of the dialog.
            new WindowInteropHelper(modeAssistantWin).Owner = SystemInstances.FrameForm.Handle;
            // The assistant's choice is applied only when the dialog is confirmed, and it goes
            // through the setter so the model update and messages happen as they would for a
            // normal selection.
            if(modeAssistantWin.ShowDialog().Value)
                SelectedHomingMode = (HomingMode)viewModel.SelectedHomingMode;
        }
    }
}
