/*
 * Validator for pulse-output axis devices. It claims devices recognised as pulse-output axes and
 * adds a pin-selection check to the inherited post-compile validation. It also supplies the
 * axis-specific message text, tab name and reverse-parameter id that the base class asks for.
 * Pin-selection failures are added to the validation result as error messages attached to the
 * high-speed I/O node.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Validator;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    [TypeGuid("{B8D91465-7BA1-485F-9E2C-4113E73668AF}")]
    class PulseOutputAxisValidator : AxisConfigValidator
    {
        private const long REVERSE_ENABLED_ID = 0x80000002;

        public override MatchCode GetMatch(IDeviceIdentification id)
        {
            if (Utilities.IsPulseOutputAxis(id))
            {
                return MatchCode.Common;
            }
            else
            {
                return MatchCode.Unknown;
            }
        }

        public override bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            // The non-short-circuit & runs the pin-selection check even when the base check fails,
            // so messages from both are reported.
            return base.ValidateAfterCompile(deviceObj, result) & ValidatePoAxisPinSelection(deviceObj, result);
        }

        /// <summary>
        /// Fetches the validation targets registered for this function's index, runs each target's
        /// parameter validator, and records every failure as an error. The return is true on every
        /// path, so failures surface only through the result.
        /// </summary>
        private bool ValidatePoAxisPinSelection(IDeviceObject deviceObj, IValidationResult result)
        {
            if (deviceObj == null)
            {
                return true;
            }
            dynamic logicalFunctionId = new { deviceObj.MetaObject.Index };
            IList<IValidationTarget> validationTargets;

            if (EditorConfigData.Instance.GetValidationTargets(deviceObj, logicalFunctionId, out validationTargets))
            {
                IPSNode defaultNode = GetHsioNode(deviceObj);
                foreach (var item in validationTargets)
                {
                    string errorMsg;
                    IParameterValidator parameterValidator = APEnvironment.ParameterValidatorCreator.Create(item);
                    // Targets for which no validator is created are skipped.
                    if (parameterValidator != null)
                    {
                        if (!parameterValidator.Validate(deviceObj, out errorMsg))
                        {
                            // Example: a failing parameter on channel 2 yields "Po Axis CH2
                            // <param> - <feature name>: <reason>".
                            errorMsg = string.Format("{0} - {1}: {2}", GetObjectName(deviceObj, item.ParameterName), Resources.FEATURE_NAME_PIN_SELECTION, errorMsg);
                            APEnvironment.ValidationHelper.AddMessage(result, Severity.Error, errorMsg, defaultNode.ObjectGuid);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 获取要增加的错误信息对应的脉冲输出功能名称
        /// </summary>
        protected string GetObjectName(IDeviceObject devObj, string paramName)
        {
            return string.Format("Po Axis CH{0} {1}", devObj.MetaObject.Index, paramName);
        }

        protected override string GetErrorMessage(IDeviceObject devObj, AxisConfigErrorCode errorCode)
        {
            // Only the transmission-ratio error has axis-specific text; every other code yields
            // null.
            switch (errorCode)
            {
                case AxisConfigErrorCode.RationTeh:
                     {
                        string paramCat = Resources.AXIS_GENERAL_SETTING_TRANSMISSION_MECHANISM_HEADER;
                        string tabName = string.Format(Resources.POAXIS_TAB_ITEM, devObj.MetaObject.Index);
                        string pageName = Resources.POAXIS_PARAMETER_PAGE_NAME;
                        return string.Format("{0} ({1}): {2} -> {3}", pageName, tabName, paramCat, Resources.ERROR_MSG_HSIO_AXIS_WRONG_RATIO_SCOPE);
                    }
                default:
                    return null;
            }
        }

        protected override string GetTabName(IDeviceObject devObj)
        {
            // 新建出来的IDeviceObject5不存在设备标识符对象，无法通过设备标识符确定当前功能单元的名称
            IDeviceObject5 deviceObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(devObj.MetaObject.ParentObjectGuid, devObj.MetaObject.ProjectHandle) as IDeviceObject5;
            // Without a parent device or its identification the function cannot be named, so an
            // empty tab name is returned.
            if (deviceObj == null || deviceObj.DeviceIdentificationNoSimulation == null)
            {
                // 无法获知当前功能单元的名称
                return string.Empty;
            }

            string funcName = string.Format(Resources.LOGIC_FUNCTION_PO_AXIS, devObj.MetaObject.Index);
            string tabName = string.Format("{0} ({1})", Resources.POAXIS_PARAMETER_PAGE_NAME, funcName);

            return tabName;
        }

        protected override long ParamId_Reverse
        {
            get { return REVERSE_ENABLED_ID; }
        }
    }
}
