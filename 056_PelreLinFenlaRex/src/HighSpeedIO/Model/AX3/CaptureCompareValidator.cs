/*
 * Validates capture and compare devices through the shared configurable-parameter flow, naming the
 * feature as pin selection. Each message is labelled with the group title and the device's own
 * number. That number is parameter 1 of connector 0, read through the data element helper and
 * parsed as an integer.
 */
using PelreLin.FenlaRex.Core.Interface.Validator;
using PelreLin.FenlaRex.HighSpeedIO.View.AX3;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using System;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    [TypeGuid("{43A6E771-C0ED-4D14-B849-4B85DD3CF8EF}")]
    class CaptureCompareValidator : ConfigurableParameterValidator
    {
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            // Capture and compare identifications both give Common; anything else is Unknown and
            // is not validated here.
            if (Utilities.IsCapture(id) || Utilities.IsCompare(id))
            {
                return MatchCode.Common;
            }

            return MatchCode.Unknown;
        }

        protected override string GetFeatureName(IDeviceObject deviceObj, IValidationTarget target)
        {
            return Resources.FEATURE_NAME_PIN_SELECTION;
        }

        /// <summary>
        /// Returns false for a null device, a failed read or a non-integer value. id starts at -1,
        /// but a failed Int32.TryParse overwrites it with 0, so callers must go by the return
        /// value.
        /// </summary>
        protected bool GetObjectId(PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj, int? connId, long paramId,
            string componentPath, out int id)
        {
            id = -1;

            if (devObj == null)
            {
                return false;
            }

            string strValue;
            if (!APEnvironment.DataElementHelper.GetValue(devObj, connId, paramId, componentPath, out strValue))
            {
                return false;
            }

            if (!Int32.TryParse(strValue, out id))
            {
                return false;
            }

            return true;
        }

        protected override string GetObjectName(IDeviceObject devObj, string defaultName)
        {
            string workGroup;
            if (Utilities.IsCapture(devObj.DeviceIdentification))
            {
                workGroup = Resources.CAPTURE_GROUP_TITLE;
            }
            else if (Utilities.IsCompare(devObj.DeviceIdentification))
            {
                workGroup = Resources.COMPARE_GROUP_TITLE;
            }
            else
            {
                workGroup = defaultName;
            }

            int encoderId;
            // For example, a capture device whose parameter reads "2" gives "<capture title> 2";
            // an unreadable one gives "<capture title> ?".
            if (GetObjectId(devObj, 0, 1,
                null, out encoderId))
            {
                return string.Format("{0} {1}", workGroup, encoderId);
            }
            else
            {
                return string.Format("{0} {1}", workGroup, "?");
            }
        }

        /// <summary>
        /// Same read-and-parse as GetObjectId but without the null device check; on a parse failure
        /// iValue ends up 0, not -1.
        /// </summary>
        protected bool GetValue(IDeviceObject devObj, int? connId, long paramId, string componentPath, out int iValue)
        {
            iValue = -1;

            string strValue;
            if (!APEnvironment.DataElementHelper.GetValue(devObj, connId, paramId, componentPath, out strValue))
            {
                return false;
            }

            if (!Int32.TryParse(strValue, out iValue))
            {
                return false;
            }

            return true;
        }
    }
}
