using System.ComponentModel;

namespace ALDARIO.Combivis.StartUpSequence
{
    /// <summary>
    /// Feedback step that exchanges encoder data with motor data per channel.
    /// </summary>
    public interface IStartUpStep_FeedBack : IStartUpStep,
                                             INotifyPropertyChanged
    {
        /// <summary>
        /// Provides configuration data for different encoder types from the specified <see cref="IEncoderMotorData"/>-instance.
        /// </summary>
        void SetFromMotorData(IEncoderMotorData motorData, int channelNumber);

        /// <summary>
        /// Transforms internal data to an instance of a class implementing <see cref="IEncoderMotorData"/>.
        /// </summary>
        IEncoderMotorData GetForMotorData(int channelNumber);

        /// <summary>
        /// Sets the ALDARIO-Firmware-compliant encoder data IDs for a certain motor module ID.
        /// </summary>
        void SetEncoderDataFromMotorModule(string moduleId, int channelNumber);
    }
}
