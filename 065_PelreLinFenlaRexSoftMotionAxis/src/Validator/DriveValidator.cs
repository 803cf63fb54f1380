/*
 * Validates a compiled drive device by checking, for each axis under it, SDO values against rules
 * read from configuration. GetMatch claims the supported drive families. ValidateAfterCompile
 * walks the drive's child axes and stores the drive, axis and their indices in fields. For each
 * axis it then runs InitSDOList to build the SDO entries, LoadSDOList to read their values from
 * the drive connector, and DoValidate to run the checks. These methods share the fields and lists
 * and overwrite them for each axis, so they must run in that order.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    [TypeGuid("{13F3C9A1-2992-46B7-A4EC-C6106DAF2700}")]
    public class DriveValidator : Core.Interface.ICompileValidator
    {
        /// <summary>
        /// Returns Device only for identifications that DeviceMatcher recognises as ASD drives, DML
        /// drives or MX300 modules; every other identification, and null, gives Unknown.
        /// </summary>
        public virtual Core.Interface.MatchCode GetMatch(IDeviceIdentification id)
        {
            if (id == null)
            {
                return Core.Interface.MatchCode.Unknown;
            }

            if (!DeviceMatcher.Instance.IsASDDrive(id) && !DeviceMatcher.Instance.IsDMLDrive(id) && !DeviceMatcher.Instance.IsMX300Module(id))
            {
                return Core.Interface.MatchCode.Unknown;
            }

            return Core.Interface.MatchCode.Device;
        }

        public virtual bool ValidateAfterCompile(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObj, Core.Interface.IValidationResult result)
        {
            // A null device has nothing to validate and counts as a pass.
            if (deviceObj == null)
            {
                return true;
            }

            _driveObject = deviceObj;

            bool allAxisResult = true;

            // Each child node of the drive in the project structure is treated as a candidate
            // axis; null objects, FSoE modules and IO modules are skipped.
            foreach (PELTELOR.ElreVia.Core.Objects.IPSNode childNode in APEnvironment.PSHelper.GetChildren(deviceObj.MetaObject.ProjectHandle, deviceObj.MetaObject.ObjectGuid))
            {
                PELTELOR.ElreVia.DeviceObject.IDeviceObject axisObj = Utility.GetDeviceObject(childNode.ProjectHandle, childNode.ObjectGuid, false);
                if (axisObj == null || axisObj.DeviceIdentification.Id.Equals(Constants.FSOE_MODULE, StringComparison.InvariantCultureIgnoreCase)
                    || axisObj.DeviceIdentification.Id.Equals(Constants.IO_MODULE, StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                _axisObject = axisObj;
                // An ASDA-A3 EP axis always uses axis index 0; other axes use their node position.
                // The drive index comes from the parent node. Both indices are used to shift
                // configured SDO indices in InitSDOList.
                _axisIndex = (axisObj.DeviceIdentification.Id.Equals(Constants.ASDA_A3_EP_AXIS_ID, StringComparison.InvariantCultureIgnoreCase)) ? 0 : childNode.Index;
                _driveIndex = (childNode.ParentNode.Index);

                InitSDOList();

                LoadSDOList();

                // The &= keeps validating the remaining axes after a failure so all messages are
                // collected; the overall result is false if any axis fails.
                allAxisResult &= DoValidate(result);
            }
            return allAxisResult;
        }

        /// <summary>
        /// Rebuilds the SDO and special-case lists for the current drive and axis. The lists are
        /// filled only when the configuration has both parameters and increments for the drive id;
        /// otherwise they stay empty and DoValidate passes with nothing checked.
        /// </summary>
        protected void InitSDOList()
        {
            _sdoList.Clear();
            _specialCaseList.Clear();
            ValidatorConfigMatcher matcher = ValidatorConfigMatcher.Instance;
            if (matcher.GetParameters(_driveObject.DeviceIdentification.Id, out IList<CheckPointConfig> configList, out IList<string> caseList)
                && matcher.GetIncrements(_driveObject.DeviceIdentification.Id, out IList<IncrementInfo> increments))
            {
                foreach (CheckPointConfig config in configList)
                {
                    try
                    {
                        // Configured index and subindex are hex text; an entry that does not parse
                        // is logged and skipped, and the other entries are still added.
                        ushort index = Convert.ToUInt16(config.Index, Constants.FROM_BASE_HEX);
                        byte subIndex = Convert.ToByte(config.SubIndex, Constants.FROM_BASE_HEX);
                        // Uses the key name when the configuration gives no display name.
                        string sdoName = config.SDOName ?? config.KeyName;
                        // The stored index is the configured base index shifted for this drive and
                        // axis by the increment table, so each axis entry addresses its own object
                        // dictionary range. Every entry starts with its checks marked as passed.
                        SDOData sdo = new SDOData
                        {
                            Index = ValidatorUtility.CalculateSDOIndex(index, _driveIndex, _axisIndex, increments),
                            SubIndex = subIndex,
                            SDOName = sdoName,
                            SDOConfig = config,
                            CommonCasePassed = true
                        };
                        _sdoList.Add(sdo);
                    }
                    catch (FormatException ex)
                    {
                        APEnvironment.LogWrapper.Error("InitSDOList", ex.Message, ex);
                    }
                }
                if (caseList != null)
                {
                    // The configuration's copy replaces the cleared list; when there are no
                    // special cases, the list stays empty.
                    _specialCaseList = caseList;
                }
            }
        }

        /// <summary>
        /// Fills each SDO entry's values from the drive connector's parameters. Without a
        /// connector, every value list stays empty, and the checkers that need a value return
        /// false.
        /// </summary>
        protected void LoadSDOList()
        {
            PELTELOR.ElreVia.DeviceObject.IConnector connector = Utility.GetDriveConnector(_driveObject);
            if (connector == null) { return; }

            foreach (PELTELOR.ElreVia.DeviceObject.IParameter21 param in Utility.BuildUpSDOParamList(connector))
            {

                // A parameter feeds only the first SDO entry it defines. If several parameters
                // match the same entry, that entry collects several values, but
                // MatchOtherParameter reads only the first.
                ISDOData sdo = _sdoList.FirstOrDefault(sdoItem => SDOUtility.SdoDefined(connector, param.Id, sdoItem.Index, sdoItem.SubIndex));
                if (sdo != null)
                {
                    string sdoValue = SDOUtility.GetSDOValue(connector, sdo.Index, sdo.SubIndex);
                    sdo.ValueList.Add(sdoValue);
                }
            }
        }

        /// <summary>
        /// For each SDO, the common checks run first, and the configured checkpoints run only when
        /// the common checks passed. Device-level special cases run last. Any exception ends the
        /// remaining checks for this axis, is logged, and makes the result false.
        /// </summary>
        protected bool DoValidate(Core.Interface.IValidationResult result)
        {
            bool allSDOResult = true;
            try
            {
                foreach (ISDOData sdo in _sdoList)
                {
                    allSDOResult &= ValidateCommonCases(sdo, result);
                    if (sdo.CommonCasePassed)
                    {
                        allSDOResult &= ValidateSDOCheckPoints(sdo, result);
                    }
                }
                allSDOResult &= ValidateSpecificSettings(result);
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Error("DoValidate", ex.Message, ex);
                allSDOResult = false;
            }
            return allSDOResult;
        }

        /// <summary>
        /// Runs every discovered common checker whose PreCheck accepts the precondition looked up
        /// by its checkpoint name. Skipped checkers do not affect the result. The outcome is stored
        /// on the SDO so DoValidate can gate the checkpoint stage on it.
        /// </summary>
        protected bool ValidateCommonCases(ISDOData sdo, Core.Interface.IValidationResult result)
        {
            if (sdo == null)
            {
                return true;
            }
            bool isCommonChecked = true;
            foreach (ICommonChecker checker in ValidatorConfigMatcher.Instance.CommonCheckerList)
            {
                if (checker != null)
                {
                    IPreCondition preCondition = ValidatorUtility.GetPreCondition(sdo, checker.CheckPoint);
                    if (checker.PreCheck(_driveObject, _axisObject, preCondition))
                    {
                        isCommonChecked &= checker.Check(_driveObject, sdo, result);
                    }
                }
            }
            sdo.CommonCasePassed = isCommonChecked;
            return isCommonChecked;
        }

        /// <summary>
        /// An SDO whose configuration has no checkpoint cases passes.
        /// </summary>
        protected bool ValidateSDOCheckPoints(ISDOData sdo, Core.Interface.IValidationResult result)
        {
            if (sdo == null || sdo.SDOConfig.SDOCases == null)
            {
                return true;
            }

            bool isChecked = true;
            foreach (ICheckPoint checkCase in sdo.SDOConfig.SDOCases)
            {
                if (checkCase != null)
                {
                    // Unknown checkpoint names return no checker and are skipped silently, as are
                    // cases whose PreCheck declines.
                    ISDOChecker checker = ValidatorConfigMatcher.Instance.GetSDOCheker(checkCase.CheckPoint);
                    if (checker != null && checker.PreCheck(_driveObject, _axisObject, checkCase.PreCondition))
                    {
                        isChecked &= checker.Check(_driveObject, sdo, checkCase, result);
                    }
                }
            }
            // The stored flag now holds the checkpoint-stage result, which replaces the
            // common-stage value.
            sdo.CommonCasePassed = isChecked;
            return isChecked;
        }

        /// <summary>
        /// Each special-case name resolves to a device checker chosen by name and device
        /// identification. That checker receives the whole SDO list for the axis.
        /// </summary>
        protected bool ValidateSpecificSettings(Core.Interface.IValidationResult result)
        {
            bool isChecked = true;
            foreach (string sdoCase in _specialCaseList)
            {
                IDeviceChecker checker = ValidatorConfigMatcher.Instance.GetDeviceCheker(sdoCase, _driveObject.DeviceIdentification);
                if (checker != null)
                {
                    isChecked &= checker.Execute(_driveObject, _axisObject, _sdoList, result);
                }
            }
            return isChecked;
        }

        /// <summary>
        /// The axis and drive fields are set in ValidateAfterCompile and read by every later stage.
        /// </summary>
        protected PELTELOR.ElreVia.DeviceObject.IDeviceObject _axisObject;
        protected int _axisIndex;
        protected int _driveIndex;
        protected PELTELOR.ElreVia.DeviceObject.IDeviceObject _driveObject;
        /// <summary>
        /// Holds the SDO entries for the current axis only; it is cleared and rebuilt for each
        /// axis.
        /// </summary>
        protected IList<ISDOData> _sdoList = new List<ISDOData>();
        protected IList<string> _specialCaseList = new List<string>();
    }
}
