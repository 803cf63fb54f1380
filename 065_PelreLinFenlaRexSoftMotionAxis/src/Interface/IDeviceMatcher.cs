/*
 * Declares checks that tell whether a device belongs to a given drive family, axis kind or module,
 * each returning true on a match. Four checks come as overload pairs: one form takes a device
 * object and the other takes only a device identification. The rest take just one of the two.
 */
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.SoftMotionAxis.Interface
{
    /// <summary>
    /// 设备归属匹配
    /// </summary>
    public interface IDeviceMatcher
    {
        /// <summary>
        /// 是否为ASD驱动
        /// </summary>
        /// <remarks>
        /// 进行命名空间、型号判断
        /// </remarks>
        /// <param name="deviceObject">设备</param>
        /// <returns>匹配结果</returns>
        bool IsASDDrive(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject);
        /// <summary>
        /// Overload that matches on a device identification instead of a device object.
        /// </summary>
        bool IsASDDrive(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id);

        /// <summary>
        /// Separate W3 check; only a device-object form is declared.
        /// </summary>
        bool IsASDW3Drive(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject);

        /// <summary>
        /// Pairs by name with ExHomingMode, the mode enum of IExHomingSettingConfig.
        /// </summary>
        bool IsASDDriveWithExHomingMode(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject);

        bool IsASDDriveWithExHomingMode(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id);

        /// <summary>
        /// 是否为DML驱动
        /// </summary>
        /// <remarks>
        /// 进行命名空间、型号判断
        /// </remarks>
        /// <param name="deviceObject">设备</param>
        /// <returns>匹配结果</returns>
        bool IsDMLDrive(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject);
        /// <summary>
        /// Identification overload of the DML check.
        /// </summary>
        bool IsDMLDrive(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id);

        /// <summary>
        /// DML form of the Ex homing check, taking a device object only.
        /// </summary>
        bool IsDMLDriveWithExHomingMode(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject);

        /// <summary>
        /// 是否为EtherCAT下软动轴
        /// </summary>
        /// <remarks>
        /// SoftMotionAxis轴模块 与 SoftMotionFreeEncoderAxis轴模块
        /// </remarks>
        /// <param name="deviceObject">设备</param>
        /// <returns>匹配结果</returns>
        bool IsECATAxis(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject);
        bool IsECATAxis(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id);

        /// <summary>
        /// 是否为DML下的SoftMotion轴
        /// </summary>
        bool IsDMLAxis(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject);

        /// <summary>
        /// 是否为支持位置速度匹配的驱动
        /// </summary>
        bool IsECATVelocityAndPositionDrive(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id);

        /// <summary>
        /// Model checks that work from an identification alone.
        /// </summary>
        bool IsECATDMLC2000Drive(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id);
        bool IsECATM300Drive(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id);

        bool IsVelocityAxis(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id);

        /// <summary>
        /// Device-object check, with no identification overload.
        /// </summary>
        bool IsAX5PUDMLDrive(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject);

        /// <summary>
        /// MX300 is tested separately as a module and as an axis.
        /// </summary>
        bool IsMX300Module(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id);
        bool IsMX300Axis(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id);
    }
}
