/*
 * Applies the axis ratio and position limit checks to encoder axis devices, reading encoder turn
 * parameters in place of the motor-turn and gear-output ones. Error messages and tab names depend
 * on the parent device. An SSI encoder parent names the SSI encoder page, and a counter parent
 * names the counter parameter page with the counter's index. Matching relies on the editor
 * configuration entry "HSIO_ENCODER_AXIS".
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using System;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    [TypeGuid("{0AFD903C-255F-4014-AA72-3FE14A6FB1F4}")]
    class EncoderAxisValidator : AxisConfigValidator
    {
        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            // A match returns TypeId rather than Unknown, so
            // AxisConfigValidator.ValidateAfterCompile goes on to run both checks for these
            // devices.
            if (!EditorConfigData.Instance.CanMatchDevice(id, "HSIO_ENCODER_AXIS"))
            {
                return MatchCode.Unknown;
            }

            return MatchCode.TypeId;
        }
        /// <summary>
        /// Only the ratio error code gets text; every other code yields null.
        /// </summary>
        protected override string GetErrorMessage(IDeviceObject devObj, AxisConfigErrorCode errorCode)
        {
            if (errorCode != AxisConfigErrorCode.RationTeh)
            {
                return null;
            }

            string workGroup = Resources.AXIS_GENERAL_SETTING_TRANSMISSION_MECHANISM_HEADER;
            string indexName = string.Empty;
            string tabName = string.Empty;
            string strMessage = null;

            // The parent is looked up in the same project and must support IDeviceObject5 so its
            // identification can be read without simulation.
            IDeviceObject5 parentDeviceObi = APEnvironment.DeviceObjectHelper.GetDeviceObject(devObj.MetaObject.ParentObjectGuid, devObj.MetaObject.ProjectHandle) as IDeviceObject5;
            if (parentDeviceObi == null)
            {
                return null;
            }

            if (parentDeviceObi.DeviceIdentificationNoSimulation == null)
            {
                return null;
            }

            // An SSI encoder parent gives "page: group -> message", and a counter parent adds its
            // index as "page (counter n): group -> message". Any other parent leaves the message
            // null.
            if (Utilities.IsSsiEncoder(parentDeviceObi.DeviceIdentificationNoSimulation))
            {
                tabName = Resources.SSI_ENCODER_PAGE_NAME;
                strMessage = string.Format("{0}: {1} -> {2}",
                    tabName, workGroup, Resources.ERROR_MSG_HSIO_AXIS_WRONG_RATIO_SCOPE);
            }
            else if (Utilities.IsCounter(parentDeviceObi.DeviceIdentificationNoSimulation))
            {
                indexName = string.Format(Resources.LOGIC_FUNCTION_COUNTER, parentDeviceObi.MetaObject.Index);
                tabName = Resources.COUNTER_PARAMETER_PAGE_NAME;

                strMessage = string.Format("{0} ({1}): {2} -> {3}",
                        tabName, indexName, workGroup, Resources.ERROR_MSG_HSIO_AXIS_WRONG_RATIO_SCOPE);
            }

            return strMessage;
        }

        /// <summary>
        /// Gear output maps to encoder turns 1 and motor turns to encoder turns 2, while
        /// ParamId_Reverse keeps the base parameter.
        /// </summary>
        protected override long ParamId_GearOutput1
        {
            get { return FreeEncoderAxis.SCALING_ENCODER_TURNS1; }
        }
        protected override long ParamId_MotorTurns2
        {
            get { return FreeEncoderAxis.SCALING_ENCODER_TURNS2; }
        }

        /// <summary>
        /// Uses the same parent tests as GetErrorMessage but returns only the page part, which the
        /// base class puts in its non-positive scaling units message. It returns empty when the
        /// parent is missing or of another kind.
        /// </summary>
        protected override string GetTabName(IDeviceObject devObj)
        {
            IDeviceObject5 parentDeviceObi = APEnvironment.DeviceObjectHelper.GetDeviceObject(devObj.MetaObject.ParentObjectGuid, devObj.MetaObject.ProjectHandle) as IDeviceObject5;
            if (parentDeviceObi == null || parentDeviceObi.DeviceIdentificationNoSimulation == null)
            {
                return string.Empty;
            }

            if (Utilities.IsSsiEncoder(parentDeviceObi.DeviceIdentificationNoSimulation))
            {
                return Resources.SSI_ENCODER_PAGE_NAME;
            }
            else if (Utilities.IsCounter(parentDeviceObi.DeviceIdentificationNoSimulation))
            {
                string indexName = string.Format(Resources.LOGIC_FUNCTION_COUNTER, parentDeviceObi.MetaObject.Index);
                return string.Format("{0} ({1})", Resources.COUNTER_PARAMETER_PAGE_NAME, indexName);
            }
            return string.Empty;
        }
    }

}
