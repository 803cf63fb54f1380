/*
 * Holds the device identifiers, parameter indexes and key names for multi-axis drives, together
 * with helpers that read and write those parameters. GetMultipleAxisDriveObject climbs from a
 * device to the drive that owns it. SetDeviceNumber writes the device number parameter through a
 * modifiable object from GetDeviceObject2Modify and then saves it with SetObject.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.SoftMotionAxis.W3ParametersConfig
{
    static internal class AxisConstants
    {
        #region Constants
        public const int INVALID_W3_CONNECTOR_ID = -1;

        public const int ETHERCAT_MODULE_TYPE = 0x44; // 68: DeviceIdentification.Type for MD2xxB-Axis-x
        public const int ETHERCAT_DRIVE_TYPE = 0x41; // 65: DeviceIdentification.Type for TAU-DR
        public const int ETHERCAT_MASTER_TYPE = 0x40; // 64: DeviceIdentification.Type for ECT-Master

        public const int PARAM_DRVP312_INDEX = 0x230C; // 8972: CONFIGURE - Drive Stop Option
        public const int PARAM_DEVICE_NUMBER_INDEX = 0x1770; // 6000: System Parameter - Device Number
        public const int PARAM_DRVP312_SUBINDEX = 0x1; // 1: CONFIGURE - Drive Stop Option

        public const string ETHERCAT_MODULE_ID = "1DD_10306085_0_10306085"; // MD2xxB-Axis-x
        public const string ETHERCAT_W3_DRIVE_ID = "1DD_1030608500000000"; // TAU-DR
        public const string PARAM_ID = "id";
        public const string PARAM_CONN_ID = "conn_id";
        public const string PARAM_PATH = "path";
        public const string PARAM_REMOVED_ID = "is_removed";
        public const string PARAM_INDEX = "Index";
        public const string PARAM_SUBINDEX = "Subindex";
        public const string PARAM_VALUE = "Value";
        public const string PARAM_SIZE = "Size";
        #endregion // Constants


        #region Fields
        /// <summary>
        /// A device counts as a multi-axis drive when its id is ETHERCAT_W3_DRIVE_ID or any id in
        /// this list, and its type is ETHERCAT_DRIVE_TYPE.
        /// </summary>
        public static List<string> ETHERCAT_MX300_DRIVE_ID = new List<string>() { "1DD_1041000F00010000", "1DD_1041000F01000000" }; // TAU-MX300
        #endregion // Fields
    }

    static internal class ConfigHelper
    {
        /// <summary>
        /// Parses IEC literal text with the language model's converter and returns only the
        /// integer, discarding the reported type.
        /// </summary>
        public static object ConvertFromIECValue(string value)
        {
            object number;
            TypeClass type;
            PELTELOR.ElreVia.Core.SystemInstances.LanguageModelMgr.GetConverterFromIEC().GetInteger(value, out number, out type);
            return number;
        }

        /// <summary>
        /// The meta object stub is checked first, so only objects whose type is assignable to
        /// IDeviceObject are fetched for modification; anything else gives null. SetDeviceNumber
        /// saves its change with SetObject afterwards.
        /// </summary>
        public static IDeviceObject GetDeviceObject2Modify(int projectHandle, Guid deviceObjGuid)
        {
            var stub = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(projectHandle, deviceObjGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
            {
                IMetaObject handle = ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToModify(projectHandle, deviceObjGuid);
                return handle.Object as IDeviceObject;
            }
            return null;
        }


        /// <summary>
        /// Checks the given device first, then each parent by ParentObjectGuid, and returns the
        /// first that matches both id and drive type; for an axis module under a drive, the drive
        /// is returned. Null comes back when the chain ends without a match or when a parent is not
        /// an IDeviceObject16, since the as cast yields null.
        /// </summary>
        public static IDeviceObject GetMultipleAxisDriveObject(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                return null;
            }

            var multipleAxisDriveDrive = deviceObject;
            while (multipleAxisDriveDrive != null)
            {
                if (
                    (multipleAxisDriveDrive.DeviceIdentification.Id == AxisConstants.ETHERCAT_W3_DRIVE_ID || AxisConstants.ETHERCAT_MX300_DRIVE_ID.FirstOrDefault(id => id == multipleAxisDriveDrive.DeviceIdentification.Id) != null) &&
                    multipleAxisDriveDrive.DeviceIdentification.Type == AxisConstants.ETHERCAT_DRIVE_TYPE)
                {
                    break;
                }

                multipleAxisDriveDrive = APEnvironment.DeviceObjectHelper.GetDeviceObject(
                    multipleAxisDriveDrive.MetaObject.ParentObjectGuid,
                    multipleAxisDriveDrive.MetaObject.ProjectHandle) as IDeviceObject16;
            }

            return multipleAxisDriveDrive;
        }

        /// <summary>
        /// Does nothing when the object is null, when the current number cannot be read, or when it
        /// already equals expectedValue, so an unchanged number leaves the object unmodified. A
        /// differing value is written as invariant text and the object is saved. Any exception,
        /// such as a stored value that is not an integer, is swallowed.
        /// </summary>
        public static void SetDeviceNumber(int projectHandle, int connectorId, IDeviceObject obj, int expectedValue)
        {
            if (obj == null)
            {
                return;
            }

            string devNumStr;
            if (!APEnvironment.DataElementHelper.GetValue(obj, connectorId, AxisConstants.PARAM_DEVICE_NUMBER_INDEX, null, out devNumStr))
            {
                return;
            }

            try
            {
                if (int.Parse(devNumStr, CultureInfo.InvariantCulture) != expectedValue)
                {
                    var modifyObj = GetDeviceObject2Modify(projectHandle, obj.MetaObject.ObjectGuid);
                    APEnvironment.DataElementHelper.SetValue(modifyObj, connectorId, AxisConstants.PARAM_DEVICE_NUMBER_INDEX, null, expectedValue.ToString(CultureInfo.InvariantCulture));
                    ((IObjectManager)APEnvironment.ObjectMgr).SetObject(modifyObj.MetaObject, true, null);
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
