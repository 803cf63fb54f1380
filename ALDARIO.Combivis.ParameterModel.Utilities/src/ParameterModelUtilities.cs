// Missing vendor code (ALDARIO.Combivis.ParameterModel.Utilities), written for part 086: access to the loaded parameter descriptions.
using System.Linq;
using ALDARIO.ParameterModel;
using ALDARIO.ParameterModel.ViewModel;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using IXML_DeviceViewModel = ALDARIO.ParameterModel.ViewModel.IXML_DeviceViewModel;

namespace ALDARIO.Combivis.ParameterModel.Utilities
{
    /// <summary>The parameter descriptions of the device configurations, loaded once for the program.</summary>
    public static class ParameterModelUtilities
    {
        static readonly ParameterModelInitializer s_initializer = new ParameterModelInitializer();

        public static ParameterModelInitializer Initializer
        {
            get { return s_initializer; }
        }

        /// <summary>
        /// The device configuration with the id; for an id that no description has (e.g. 0, no
        /// configuration), an empty one: no type name, no wizards, no service parameters.
        /// </summary>
        public static IXML_DeviceViewModel GetDeviceInfo(int configId)
        {
            return Initializer.XML_ParameterViewModel.Devices.FirstOrDefault(d => d.ConfigID == configId) ?? Initializer.CreateEmptyDevice(configId);
        }

        /// <summary>A parameter of the device with this reference (written for part 091).</summary>
        public static IKEBDeviceParameter CreateDeviceParameter(IXML_ParameterBaseViewModel xmlParameter, int deviceReference)
        {
            return new DeviceParameter(xmlParameter, deviceReference);
        }
    }
}
