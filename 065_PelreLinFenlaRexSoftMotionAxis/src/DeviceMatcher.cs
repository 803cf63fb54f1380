/*
 * Classifies devices into drive, axis and module families by asking the shared
 * EditorConfigData.ConfigData whether a device matches named entries from Constants. Overloads
 * that take a device object cast it to IDeviceObject5 and call IsMatchedDevice. Overloads that
 * take an IDeviceIdentification call CanMatchDevice directly. Family checks join several entries
 * with short-circuit OR, and the DML drive check first delegates to the velocity-and-position
 * check. Callers reach one shared instance through Instance.
 */
namespace PelreLin.FenlaRex.SoftMotionAxis
{
    using global::PelreLin.FenlaRex.SoftMotionAxis.Interface;

    using PELTELOR.ElreVia.DeviceObject;

    using PELTELOR.ElreVia.Core.Device;

    internal class DeviceMatcher : IDeviceMatcher
    {
        /// <summary>
        /// Created on the first read of Instance and returned on every later read.
        /// </summary>
        private static IDeviceMatcher _instance;
        public static IDeviceMatcher Instance => _instance ?? (_instance = new DeviceMatcher());

        public bool IsASDDrive(IDeviceObject deviceObject)
        {
            // A device counts as this drive family if it matches either the plain drive entry or
            // the extended homing mode entry. The second lookup runs only when the first fails.
            return EditorConfigData.ConfigData.IsMatchedDevice(deviceObject as IDeviceObject5, Constants.ETHERCAT_SM_DRIVE)
                || EditorConfigData.ConfigData.IsMatchedDevice(deviceObject as IDeviceObject5, Constants.ETHERCAT_SM_DRIVE_EXHOMINGMODE);
        }

        public bool IsASDDrive(IDeviceIdentification id)
        {
            // Checks the same two entries as the device-object overload, but against an
            // identification through CanMatchDevice.
            return EditorConfigData.ConfigData.CanMatchDevice(id, Constants.ETHERCAT_SM_DRIVE)
                || EditorConfigData.ConfigData.CanMatchDevice(id, Constants.ETHERCAT_SM_DRIVE_EXHOMINGMODE);
        }

        public bool IsASDW3Drive(IDeviceObject deviceObject)
        {
            // The W3 entry is checked on its own and is not among the entries IsASDDrive accepts.
            return EditorConfigData.ConfigData.IsMatchedDevice(deviceObject as IDeviceObject5, Constants.ETHERCAT_SM_W3_DRIVE);
        }

        public bool IsASDDriveWithExHomingMode(IDeviceObject deviceObject)
        {
            return EditorConfigData.ConfigData.IsMatchedDevice(deviceObject as IDeviceObject5, Constants.ETHERCAT_SM_DRIVE_EXHOMINGMODE);
        }

        public bool IsASDDriveWithExHomingMode(IDeviceIdentification id)
        {
            return EditorConfigData.ConfigData.CanMatchDevice(id, Constants.ETHERCAT_SM_DRIVE_EXHOMINGMODE);
        }

        public bool IsDMLDrive(IDeviceObject deviceObject)
        {
            // A non-null object must implement IDeviceObject5, because the result of the cast
            // below is dereferenced directly.
            if (deviceObject == null)
            {
                return false;
            }

            // Matching uses the non-simulated identification, so the result comes from the
            // identification overload below.
            return IsDMLDrive((deviceObject as IDeviceObject5).DeviceIdentificationNoSimulation);
        }

        public bool IsDMLDrive(IDeviceIdentification id)
        {
            // MS300, MH300 and C2000 velocity or position drives count as DML drives. For example,
            // a C2000 velocity drive returns true here without reaching the four DML entries.
            if (IsECATVelocityAndPositionDrive(id))
            {
                return true;
            }

            return EditorConfigData.ConfigData.CanMatchDevice(id, Constants.ETHERCAT_DML_DRIVE)
                || EditorConfigData.ConfigData.CanMatchDevice(id, Constants.ETHERCAT_DML_DRIVE_EXHOMINGMODE)
                || EditorConfigData.ConfigData.CanMatchDevice(id, Constants.ETHERCAT_DML_R1EC5621_DRIVE)
                || EditorConfigData.ConfigData.CanMatchDevice(id, Constants.ETHERCAT_AX5PU_DML_DRIVE);
        }

        public bool IsDMLDriveWithExHomingMode(IDeviceObject deviceObject)
        {
            return EditorConfigData.ConfigData.IsMatchedDevice(deviceObject as IDeviceObject5, Constants.ETHERCAT_DML_DRIVE_EXHOMINGMODE);
        }

        public bool IsECATAxis(IDeviceObject deviceObject)
        {
            return EditorConfigData.ConfigData.IsMatchedDevice(deviceObject as IDeviceObject5, Constants.ETHERCAT_SM_AXIS);
        }

        public bool IsECATAxis(IDeviceIdentification id)
        {
            return EditorConfigData.ConfigData.CanMatchDevice(id, Constants.ETHERCAT_SM_AXIS);
        }

        public bool IsDMLAxis(IDeviceObject deviceObject)
        {
            return EditorConfigData.ConfigData.IsMatchedDevice(deviceObject as IDeviceObject5, Constants.ETHERCAT_DML_AXIS);
        }

        public bool IsECATVelocityAndPositionDrive(IDeviceIdentification id)
        {
            // Four entries are accepted here. IsECATDMLC2000Drive tests the two C2000 entries and
            // IsECATM300Drive tests the MS300 and MH300 entries.
            return EditorConfigData.ConfigData.CanMatchDevice(id, Constants.DML_MS300_VEL_DRIVE)
                || EditorConfigData.ConfigData.CanMatchDevice(id, Constants.DML_MH300_VEL_DRIVE)
                || EditorConfigData.ConfigData.CanMatchDevice(id, Constants.DML_C2000_POS_DRIVE)
                || EditorConfigData.ConfigData.CanMatchDevice(id, Constants.DML_C2000_VEL_DRIVE);
        }

        public bool IsECATDMLC2000Drive(IDeviceIdentification id)
        {
            return EditorConfigData.ConfigData.CanMatchDevice(id, Constants.DML_C2000_POS_DRIVE)
                || EditorConfigData.ConfigData.CanMatchDevice(id, Constants.DML_C2000_VEL_DRIVE);
        }

        public bool IsECATM300Drive(IDeviceIdentification id)
        {
            return EditorConfigData.ConfigData.CanMatchDevice(id, Constants.DML_MS300_VEL_DRIVE)
                || EditorConfigData.ConfigData.CanMatchDevice(id, Constants.DML_MH300_VEL_DRIVE) ;
        }

        public bool IsVelocityAxis(IDeviceIdentification id)
        {
            // A velocity axis is either the C2000 axis entry or the generic DML velocity axis
            // entry.
            return EditorConfigData.ConfigData.CanMatchDevice(id, Constants.ETHERCAT_DML_C2000_AXIS)
                || EditorConfigData.ConfigData.CanMatchDevice(id, Constants.ETHERCAT_DML_VELOCITY_AXIS);
        }

        public bool IsAX5PUDMLDrive(IDeviceObject deviceObject)
        {
            // The AX5PU entry is also one of the entries IsDMLDrive accepts.
            return EditorConfigData.ConfigData.IsMatchedDevice(deviceObject as IDeviceObject5, Constants.ETHERCAT_AX5PU_DML_DRIVE);
        }

        public bool IsMX300Module(IDeviceIdentification id)
        {
            // The module entry is separate from the MX300 axis entry below. Neither entry is
            // accepted by IsDMLDrive or IsVelocityAxis.
            return EditorConfigData.ConfigData.CanMatchDevice(id, Constants.DML_MX300_VEL_MODULE);
        }

        public bool IsMX300Axis(IDeviceIdentification id)
        {
            return EditorConfigData.ConfigData.CanMatchDevice(id, Constants.ETHERCAT_DML_MX300_AXIS);
        }
    }
}
