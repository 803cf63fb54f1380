/*
 * Transfers per-element settings from a source data element tree to a target tree, walking both
 * trees by child position. The settings are the first IO-mapping variable, a manual IEC address,
 * online and optionally offline access rights, and the description. Execute starts at the stored
 * root. Convert null-checks each pair, updates it, then recurses pairwise over the shorter child
 * list. The result is true if any level moved a variable mapping or changed an access right; IEC
 * address and description changes do not affect it. Moving a variable mapping also removes it from
 * the source, so both trees are modified.
 */
using System;
using PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping;
using PELTELOR.ElreVia.DeviceObject;
using System.Globalization;
using IDataElement = PELTELOR.ElreVia.DeviceObject.IDataElement;
using IParameter = PELTELOR.ElreVia.DeviceObject.IParameter;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.ValueConverters
{
    internal class IndexDataElementValueConverter : IParamValueConverter
    {

        #region Constructor

        public IndexDataElementValueConverter(IDeviceMapping deviceMapping, PELTELOR.ElreVia.DeviceObject.IDataElement8 sourceDataElement, PELTELOR.ElreVia.DeviceObject.IParameterSet2 targetParamSet, PELTELOR.ElreVia.DeviceObject.IDataElement8 targetDataElement, bool isToConvertOfflineAccessRight)
        {
            _deviceMapping = deviceMapping;
            SourceDataElement = sourceDataElement;
            TargetParamSet = targetParamSet;
            TargetDataElement = targetDataElement;

            IsToConvertOfflineAccessRight = isToConvertOfflineAccessRight;
        }
        #endregion
        #region Method

        public bool Execute()
        {
            return Convert(SourceDataElement, TargetParamSet, TargetDataElement, IsToConvertOfflineAccessRight);
        }

        private bool Convert(PELTELOR.ElreVia.DeviceObject.IDataElement8 sourceDataElement, PELTELOR.ElreVia.DeviceObject.IParameterSet2 targetParamSet, PELTELOR.ElreVia.DeviceObject.IDataElement8 targetDataElement, bool isToConvertOfflineAccessRight)
        {
            // Throws ArgumentException on a null element; it is not caught here, so it ends the
            // whole walk.
            Check(sourceDataElement, targetDataElement);

            //update current param values
            var ret = UpdateParamValues(sourceDataElement, targetParamSet, targetDataElement, isToConvertOfflineAccessRight);

            //update all sub element param values
            var subElementCount = Math.Min(((IDataElement)sourceDataElement).SubElements.Count, ((IDataElement)targetDataElement).SubElements.Count);
            // For example, 4 source children and 3 target children visit indices 0 to 2, and the
            // fourth source child is ignored.
            for (int i = 0; i < subElementCount; i++)
            {
                // Recursion continues after ret becomes true, so every paired child is still
                // processed.
                if (Convert(GetSubDataElement(sourceDataElement, i), targetParamSet, GetSubDataElement(targetDataElement, i), isToConvertOfflineAccessRight))
                {
                    ret = true;
                }
            }
            return ret;
        }

        private PELTELOR.ElreVia.DeviceObject.IDataElement8 GetSubDataElement(PELTELOR.ElreVia.DeviceObject.IDataElement8 dataElement, int index)
        {
            // A sub-element that does not implement IDataElement8 becomes null here and then fails
            // the null check in Check.
            return dataElement.SubElements[index] as PELTELOR.ElreVia.DeviceObject.IDataElement8;
        }

        private void Check(PELTELOR.ElreVia.DeviceObject.IDataElement8 sourceDataElement, PELTELOR.ElreVia.DeviceObject.IDataElement8 targetDataElement)
        {
            if (sourceDataElement == null) throw new ArgumentException("sourceDataElement is null!");
            if (targetDataElement == null) throw new ArgumentException("targetDataElement is null!");
        }

        private bool UpdateParamValues(PELTELOR.ElreVia.DeviceObject.IDataElement8 sourceDataElement, PELTELOR.ElreVia.DeviceObject.IParameterSet2 targetParamSet, PELTELOR.ElreVia.DeviceObject.IDataElement8 targetDataElement, bool isToConvertOfflineAccessRight)
        {
            var ret = false;

            //update IO-Mapping variables
            UpdateIOMappingVariables(sourceDataElement, targetDataElement, ref ret);

            //update IO-Mapping IEC address
            UpdateIOMappingIecAddress(sourceDataElement, targetDataElement);

            //update access right
            UpdateAccessRight(sourceDataElement, targetDataElement, isToConvertOfflineAccessRight, ref ret);

            //update description
            UpdateDescription(sourceDataElement, targetParamSet, targetDataElement);

            return ret;
        }

        private bool IsMappingMatched(PELTELOR.ElreVia.DeviceObject.IDataElement8 sourceDataElement, PELTELOR.ElreVia.DeviceObject.IDataElement8 targetDataElement)
        {
            // With no device mapping supplied, only the visible-name comparison can allow a
            // variable move.
            if (_deviceMapping == null)
            {
                return false;
            }
            return _deviceMapping.IsConvertible(sourceDataElement as IParameter, targetDataElement as IParameter);
        }

        /// <summary>
        /// Compares names without regard to case, then retries with four one-way substitutions
        /// applied to the source name only.
        /// </summary>
        private bool IsSameVisibleName(PELTELOR.ElreVia.DeviceObject.IDataElement8 sourceDataElement, PELTELOR.ElreVia.DeviceObject.IDataElement8 targetDataElement)
        {
            if (sourceDataElement.VisibleName.Equals(targetDataElement.VisibleName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            // Replace changes every occurrence, so "IN1" becomes "I1" and would match a target
            // named "i1".
            var sourceElementReplaceINToI = sourceDataElement.VisibleName.Replace("IN", "I");
            if (sourceElementReplaceINToI.Equals(targetDataElement.VisibleName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            var sourceElementReplaceIToIN = sourceDataElement.VisibleName.Replace("I", "IN");
            if (sourceElementReplaceIToIN.Equals(targetDataElement.VisibleName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            // For example, a source named "OUT3" becomes "Q3" and matches a target "q3".
            var sourceElementReplaceOUTtoQ = sourceDataElement.VisibleName.Replace("OUT", "Q");
            if (sourceElementReplaceOUTtoQ.Equals(targetDataElement.VisibleName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            var sourceElementReplaceQtoOUT = sourceDataElement.VisibleName.Replace("Q", "OUT");
            if (sourceElementReplaceQtoOUT.Equals(targetDataElement.VisibleName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        private void UpdateIOMappingVariables(PELTELOR.ElreVia.DeviceObject.IDataElement8 sourceDataElement, PELTELOR.ElreVia.DeviceObject.IDataElement8 targetDataElement, ref bool ret)
        {
            // Only the first variable mapping of the source is moved on each call.
            if (sourceDataElement.IoMapping.VariableMappings.Count > 0)
            {
                //Not move IO-Mapping Variable when the IO-Mapping type of source parameter is different from target parameter
                //If the visible names are the same, it indicates that the IO-Mapping type is the same
                //If the mappings are matched, it indicates that the IO-Mapping type is similar
                if (sourceDataElement.HasBaseType == targetDataElement.HasBaseType)
                {
                    if (IsSameVisibleName(sourceDataElement, targetDataElement) || IsMappingMatched(sourceDataElement, targetDataElement))
                    {
                        // The target's first mapping is replaced rather than appended to.
                        if (targetDataElement.IoMapping.VariableMappings.Count != 0)
                        {
                            targetDataElement.IoMapping.VariableMappings.RemoveAt(0);
                        }
                        targetDataElement.IoMapping.VariableMappings.AddMapping(sourceDataElement.IoMapping.VariableMappings[0].Variable,
                                                                                sourceDataElement.IoMapping.VariableMappings[0].CreateVariable);
                        // After this removal the variable is mapped on the target only, and the
                        // source keeps any remaining mappings.
                        sourceDataElement.IoMapping.VariableMappings.RemoveAt(0);
                        ret = true;
                        return;
                    }
                }
                // Reached when base-type presence differs, or when neither the names nor the
                // device mapping match; the variable stays on the source.
                APEnvironment.LogWrapper.Warn(string.Empty, string.Format(CultureInfo.InvariantCulture,
                    "The IO mapping types mismatch. (Source: {0} Target: {1})", sourceDataElement.VisibleName, targetDataElement.VisibleName));
            }
        }
        private static void UpdateIOMappingIecAddress(PELTELOR.ElreVia.DeviceObject.IDataElement8 sourceDataElement, PELTELOR.ElreVia.DeviceObject.IDataElement8 targetDataElement)
        {
            // A source with an automatic address leaves the target's address settings untouched.
            if (sourceDataElement.IoMapping.AutomaticIecAddress)
            {
                return;
            }
            // Automatic addressing is switched off before the address is copied.
            targetDataElement.IoMapping.AutomaticIecAddress = false;
            targetDataElement.IoMapping.IecAddress = sourceDataElement.IoMapping.IecAddress;
        }

        private static void UpdateAccessRight(PELTELOR.ElreVia.DeviceObject.IDataElement8 sourceDataElement, PELTELOR.ElreVia.DeviceObject.IDataElement8 targetDataElement, bool isToConvertOfflineAccessRight, ref bool ret)
        {
            // The offline right (online = false) is copied only on request, while the online right
            // is always copied.
            if (isToConvertOfflineAccessRight)
            {
                SetAccessRight(sourceDataElement, targetDataElement, false, ref ret);
            }
            SetAccessRight(sourceDataElement, targetDataElement, true, ref ret);
        }

        private static void SetAccessRight(PELTELOR.ElreVia.DeviceObject.IDataElement8 sourceDataElement, PELTELOR.ElreVia.DeviceObject.IDataElement8 targetDataElement, bool online, ref bool ret)
        {
            var sourceDataElementAccessRight = sourceDataElement.GetAccessRight(online);
            var targetDataElementAccessRight = targetDataElement.GetAccessRight(online);
            // ret is set only when a right actually changes, so equal rights do not mark the
            // element as updated.
            if (sourceDataElementAccessRight != targetDataElementAccessRight)
            {
                targetDataElement.SetAccessRight(online, sourceDataElementAccessRight);
                ret = true;
            }
        }

        private static void UpdateDescription(PELTELOR.ElreVia.DeviceObject.IDataElement8 sourceDataElement, PELTELOR.ElreVia.DeviceObject.IParameterSet2 targetParamSet, PELTELOR.ElreVia.DeviceObject.IDataElement8 targetDataElement)
        {
            // Skips identical descriptions, so no new string table entry is created for them.
            if (string.Equals(sourceDataElement.Description, targetDataElement.Description))
            {
                return;
            }
            // The description is added as a new entry in the target parameter set's string table
            // with empty first two arguments, and that entry is assigned.
            var descriptionStringRef = targetParamSet.StringTable.CreateStringRef(string.Empty, string.Empty, sourceDataElement.Description);
            targetDataElement.SetDescription(descriptionStringRef);
        }

        #endregion
        #region Property

        private readonly IDeviceMapping _deviceMapping;

        private PELTELOR.ElreVia.DeviceObject.IDataElement8 SourceDataElement { get; }

        private PELTELOR.ElreVia.DeviceObject.IParameterSet2 TargetParamSet { get; }

        private PELTELOR.ElreVia.DeviceObject.IDataElement8 TargetDataElement { get; }

        private bool IsToConvertOfflineAccessRight { get; }

        #endregion
    }
}
