/*
 * Evaluates validator preconditions and resolves parameter indexes for drive and axis devices. A
 * case found by check point names either a host parameter id or an SDO index and subindex on the
 * drive or axis connector. GetPreDataElement locates that parameter, shifting the index by device
 * positions through CalculateSDOIndexByObject. GetPreValue reads its value, and CheckExpression
 * feeds that value into the case's expression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodingSeb.ExpressionEvaluator;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using System.Globalization;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.SoftMotionAxis.Validator;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    public static class ValidatorUtility
    {

        #region Get Pre value.
        /// <summary>
        /// With a parameter id, the element's own Value is returned. Otherwise the text comes from
        /// the element's Value sub-element. When the drive has a map from GetODManagerMap, that
        /// text is converted by SDOUtility against the item the map holds for the configured index
        /// and subindex.
        /// </summary>
        public static string GetPreValue(IDeviceObject driveObject, IDeviceObject axisObject, IPreCondition preCondition)
        {
            if (preCondition == null)
            {
                return "";
            }
            var preParameter = GetPreDataElement(driveObject, axisObject, preCondition);

            if (preCondition.PreParameterId != null)
            {
                return preParameter?.Value;
            }

            var preIndex = Convert.ToUInt16(preCondition.PreIndex, Constants.FROM_BASE_HEX);
            var subIndex = Convert.ToByte(preCondition.PreSubIndex, Constants.FROM_BASE_HEX);

            var oDManager = ValidatorConfigMatcher.Instance.GetODManagerMap(driveObject, Constants.DRIVE_CONNECTOR_ID);
            if (oDManager != null)
            {
                var itemObject = (IODItemObject)oDManager.FindItemObject(preIndex, subIndex);
                var preValue = SDOUtility.ConvertSDOValueFromConfig(itemObject?.Item, preParameter?.SubElements["Value"]?.Value);
                return preValue;
            }

            return preParameter?.SubElements["Value"]?.Value;
        }

        public static string GetPreParameterName(IDeviceObject driveObject, IDeviceObject axisObject, IPreCondition preCondition)
        {
            return GetPreDataElement(driveObject, axisObject, preCondition)?.VisibleName;
        }

        /// <summary>
        /// Returns null when the precondition is null, or when a step inside the try throws, such
        /// as an id that does not parse as a 64-bit integer.
        /// </summary>
        public static IDataElement GetPreDataElement(IDeviceObject driveObject, IDeviceObject axisObject, IPreCondition preCondition)
        {
            if (preCondition == null) { return null; }
            var connector = preCondition.IsDriveObject ? driveObject.GetConnector(Constants.DRIVE_CONNECTOR_ID) : axisObject.GetConnector(Constants.AXIS_CONNECTOR_ID);

            try
            {
                if (preCondition.PreParameterId != null)
                {
                    var preParameterId = Convert.ToInt64(preCondition.PreParameterId, CultureInfo.InvariantCulture);
                    return connector.HostParameterSet.GetParameter(preParameterId);
                }

                var preIndex = Convert.ToUInt16(preCondition.PreIndex, Constants.FROM_BASE_HEX);

                // The configured index is shifted by the node positions of the drive and axis
                // before the SDO lookup; see CalculateSDOIndex.
                preIndex = CalculateSDOIndexByObject(preIndex, driveObject, axisObject);

                var subIndex = Convert.ToByte(preCondition.PreSubIndex, Constants.FROM_BASE_HEX);
                return SDOUtility.FindSDOParameter(connector, preIndex, subIndex);

            }
            catch (Exception)
            {
                // Do nothing..
            }

            return null;
        }


        /// <summary>
        /// A precondition with neither an index nor a parameter id passes without evaluation.
        /// Otherwise the value must be a decimal Int32, which is bound to the variable preValue;
        /// for example, the expression preValue == 1 with value 1 yields true. Empty values,
        /// non-integer text and evaluation errors all give false, and the errors are logged.
        /// </summary>
        public static bool CheckExpression(IDeviceObject driveObject, IDeviceObject axisObject, IPreCondition preCondition)
        {
            if (preCondition == null ||
                (preCondition.PreIndex == null && preCondition.PreParameterId == null)) //Skip case.
            {
                return true;
            }

            var evaluator = new ExpressionEvaluator();

            try
            {

                var preValue = GetPreValue(driveObject, axisObject, preCondition);

                if (preValue == null || preValue == string.Empty) { return false; }

                var preValueOfInt = Convert.ToInt32(preValue, CultureInfo.InvariantCulture);
                evaluator.Variables.Add("preValue", preValueOfInt);


                // The result is converted through its text, so it must read True or False.
                return Convert.ToBoolean(evaluator.Evaluate(preCondition.Expression).ToString(),
                    CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                APEnvironment.LogWrapper.Error("ValueValidChecker", e.Message, null);
                return false;
            }
        }

        /// <summary>
        /// Takes the first common case whose CheckPoint equals checkPoint exactly. Without such a
        /// case, without an SDO or without a case list, the value 0 is returned.
        /// </summary>
        public static Severity GetSeverity(ISDOData sdo, string checkPoint)
        {
            if (sdo == null || sdo.SDOConfig.CommonCases == null)
            {
                return (Severity)0;
            }

            var @case = sdo.SDOConfig.CommonCases.FirstOrDefault(commonCase => commonCase.CheckPoint == checkPoint);
            if (@case != null)
            {
                return @case.CaseSeverity;
            }

            return (Severity)0;
        }


        public static IPreCondition GetPreCondition(ISDOData sdo, string checkPoint)
        {
            if (sdo == null || sdo.SDOConfig.CommonCases == null)
            {
                return null;
            }

            var @case = sdo.SDOConfig.CommonCases.FirstOrDefault(commonCase => commonCase.CheckPoint == checkPoint);
            if (@case != null)
            {
                return @case.PreCondition;
            }

            return null;
        }

        /// <summary>
        /// Returns false for a null connector. Otherwise the ENCODER_CONNECTOR value must be true
        /// or false text, since bool.Parse throws on anything else.
        /// </summary>
        public static bool IsEncoderConnectedYes(IConnector connector)
        {
            return connector != null && bool.Parse(((IDataElement)connector.HostParameterSet.GetParameter(Constants.ENCODER_CONNECTOR)).Value);
        }

        #endregion


        #region SDO configuration checker

        /// <summary>
        /// Without a matching range, the index moves by axisIndex times INDEX_INCREMENT. The first
        /// increment whose parsed Min..Max range contains the index instead gives the index plus
        /// Offset times the drive or axis position, as IsPositionedByDrive selects. For example,
        /// with Min 100, Max 200, Offset 16 and axis position 2, index 150 becomes 182. An entry
        /// throwing FormatException is logged and skipped.
        /// </summary>
        public static ushort CalculateSDOIndex(ushort index, int driveIndex, int axisIndex, IList<IncrementInfo> incrementList)
        {
            var calculatedIndex = (ushort)(index + axisIndex * Constants.INDEX_INCREMENT);

            if (incrementList == null)
            {
                return calculatedIndex;
            }

            foreach (var increment in incrementList)
            {
                try
                {
                    var minIndex = Convert.ToUInt16(increment.Min, Constants.FROM_BASE_HEX);
                    var maxIndex = Convert.ToUInt16(increment.Max, Constants.FROM_BASE_HEX);
                    if (index >= minIndex && index <= maxIndex)
                    {

                        var offset = Convert.ToInt32(increment.Offset, Constants.FROM_BASE_HEX);
                        var voteIndex = increment.IsPositionedByDrive ? driveIndex : axisIndex;
                        calculatedIndex = (ushort)(index + voteIndex * offset);

                        break; //index hit!
                    }
                }
                catch (FormatException ex)
                {
                    APEnvironment.LogWrapper.Error("CalculateSDOIndex", ex.Message, ex, null);
                }
            }

            return calculatedIndex;
        }

        /// <summary>
        /// Returns the index unchanged when either object is null, when no increments are
        /// configured for the drive's device id, or when either node cannot be found. Otherwise the
        /// nodes' Index values serve as the drive and axis positions.
        /// </summary>
        public static ushort CalculateSDOIndexByObject(ushort index, IDeviceObject driveObject, IObject axisObject)
        {
            if (driveObject == null || axisObject == null)
            {
                return index;
            }

            if (ValidatorConfigMatcher.Instance.GetIncrements(driveObject.DeviceIdentification.Id, out var incrementList))
            {
                var driveNode = APEnvironment.PSHelper.FindNode(driveObject.MetaObject.ObjectGuid, driveObject.MetaObject.ProjectHandle);
                var axisNode = APEnvironment.PSHelper.FindNode(axisObject.MetaObject.ObjectGuid, axisObject.MetaObject.ProjectHandle);

                if (driveNode != null && axisNode != null)
                {
                    return CalculateSDOIndex(index, driveNode.Index, axisNode.Index, incrementList);
                }
            }

            return index;
        }


        #endregion
    }
}
