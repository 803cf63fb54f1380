using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.Validator
{
    /// <summary>
    /// 驗證 Firmware Update 前的狀態
    /// </summary>
    public interface IBeforeFwUpdateValidator: IValidator
    {
        /// <summary>
        /// 驗證 DeviceIdentification 與目標 device name 是否相同
        /// </summary>
        /// <param name="stGateway">gateway</param>
        /// <param name="deviceAddress">device address</param>
        /// <param name="id">目前的 DeviceIdentification</param>
        /// <param name="targetDeviceId">目標的 DeviceIdentification</param>
        /// <param name="result">驗證結果</param>
        /// <returns></returns>
        bool ValidateBeforeFwUpdate(string stGateway, IDeviceAddress deviceAddress, IDiaDeviceIdentification id, IDiaDeviceIdentification targetDeviceId, IValidationResult result);
    }
}
