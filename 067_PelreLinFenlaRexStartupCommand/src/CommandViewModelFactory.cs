using System.Linq;

namespace PelreLin.FenlaRex.StartupCommand
{
    ///<summary>
    ///factory class to create CommandViewModel
    ///</summary>
    class CommandViewModelFactory
    {
        private const string RESTORE_APPLICATION_SD = "RestoreSDCardApplication";
        private const string RESTORE_APPLICATION = "RestoreCurrentControllerApplication";
        private const string RESTORE_SOURCE = "RestoreCurrentProjectSource";
        private const string RESTORE_SOURCE_SD = "RestoreSDCardSource";
        private const string RESTORE_ECT_SLAVE_PARAMETERS = "RestoreECATSlaveDeviceParameter";
        private const string FACTORY_RESET = "ResetToFactorySettings";
        private const string FWUPDATE = "FirmwareUpdate";
        /// <summary>
        /// Maps the command's Name to a view model, and unknown names fall back to the base view
        /// model. The case labels must match the names stored in the command definitions exactly,
        /// since the comparison is ordinal and case-sensitive.
        /// </summary>
        public CommandViewModelBase Create(IStartupCmd cmd)
        {
            return CreateInternal(cmd);
        }
        /// <summary>
        /// create command view model
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        private CommandViewModelBase CreateInternal(IStartupCmd cmd)
        {
            switch (cmd.Name)
            {
                case RESTORE_APPLICATION://restore application
                    return new RestoreApplicationVM(cmd);
                case RESTORE_APPLICATION_SD://restore application from sd card
                    return new RestoreApplicaionFromSDCardVM(cmd);
                case RESTORE_SOURCE://restore source
                    return new RestoreSourceVM(cmd);
                case RESTORE_SOURCE_SD:// restore sources from SD card
                    return new RestoreSourceFromSDCardVM(cmd);
                case RESTORE_ECT_SLAVE_PARAMETERS:// retore Slave device el parameters
                    return new RestoreECATSlaveDeviceParaVM(cmd);
                case FACTORY_RESET: //reset plc
                    return new ResetToFactorySettingVM(cmd);
                case FWUPDATE://fwupdate
                    return new FirmwareUpdateVM(cmd);
                default:
                    return new CommandViewModelBase(cmd);
            }
        }
    }
}
