/*
 * Copies leaf values from a source data element tree to a target tree by identifier, translating
 * enumeration values through ordered value lists returned by a caller-supplied function. At each
 * level the colon-separated type path grows by the child identifier, and that path is what the
 * function receives. Non-enumeration leaves are copied as they are. For enumerations, the source
 * value's position in the source list picks the entry at the same position in the target list. A
 * failed translation throws InvalidOperationException, which nothing here catches, so it leaves
 * Execute and stops the walk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.ValueConverters
{
    public class MappingDataElementValueConverter : IParamValueConverter
    {
        #region Constructor

        public MappingDataElementValueConverter(string sourceTypePath,
                                                string targetTypePath,
                                                IDataElement7 sourceDataElement, IDataElement7 targetDataElement,
                                                IParamConverterDeviceInfo sourceDeviceInfo, IParamConverterDeviceInfo targetDeviceInfo,
                                                Func<string, IDataElement7, IParamConverterDeviceInfo, List<string>> getMappingValueListFunc)
        {
            SourceTypePath = sourceTypePath;
            TargetTypePath = targetTypePath;
            SourceDataElement = sourceDataElement;
            TargetDataElement = targetDataElement;
            SourceDeviceInfo = sourceDeviceInfo;
            TargetDeviceInfo = targetDeviceInfo;
            GetMappingValueListFunc = getMappingValueListFunc;
        }
        #endregion
        #region Method

        public bool Execute()
        {
            // Convert's result is not inspected, so Execute returns true whenever it does not
            // throw.
            Convert(SourceTypePath, TargetTypePath, SourceDataElement, TargetDataElement, SourceDeviceInfo, TargetDeviceInfo);

            return true;
        }

        private bool Check(string sourceTypePath,
                          string targetTypePath,
                          IDataElement7 sourceDataElement,
                          IDataElement7 targetDataElement,
                          IParamConverterDeviceInfo sourceDeviceInfo,
                          IParamConverterDeviceInfo targetDeviceInfo,
                          Action<IDataElement7, string> callback)
        {
            if (sourceDataElement == null || targetDataElement == null)
            {
                return false;
            }

            // Targets without a base type, or with sub-elements, receive no value; Check returns
            // true so Convert descends into them.
            if (targetDataElement.HasBaseType)
            {
                if (!targetDataElement.HasSubElements)
                {
                    if (ConvertElementValue(sourceTypePath, targetTypePath, sourceDataElement, targetDataElement, sourceDeviceInfo, targetDeviceInfo, out var newValue))
                    {
                        callback.Invoke(targetDataElement, newValue);
                    }
                    else
                    {
                        throw new InvalidOperationException("Failed to convert the parameter sub-element value");
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Public, so callers can start a walk from any pair and path without using the stored
        /// constructor values.
        /// </summary>
        public void Convert(string sourceTypePath, string targetTypePath,
                                    IDataElement7 sourceDataElement, IDataElement7 targetDataElement,
                                    IParamConverterDeviceInfo sourceDeviceInfo, IParamConverterDeviceInfo targetDeviceInfo)
        {
            if (!Check(sourceTypePath, targetTypePath, sourceDataElement, targetDataElement, sourceDeviceInfo, targetDeviceInfo, ConvertValue))
            {
                return;
            }

            // Unlike the identifier converter, this loop does not check that the target contains
            // the child identifier before looking it up.
            foreach (IDataElement dataElement in sourceDataElement.SubElements)
            {
                // For example, path "Dev:Cfg" and child "Mode" give "Dev:Cfg:Mode"; the target
                // path also uses the source child's identifier.
                var subSourceTypePath = sourceTypePath + ":" + dataElement.Identifier;
                var subTargetTypePath = targetTypePath + ":" + dataElement.Identifier;
                Convert(subSourceTypePath, subTargetTypePath, dataElement as IDataElement7, GetSubDataElement(targetDataElement, dataElement.Identifier), sourceDeviceInfo, targetDeviceInfo);
            }
        }

        private IDataElement7 GetSubDataElement(IDataElement7 dataElement, string identifier)
        {
            return dataElement.SubElements[identifier] as IDataElement7;
        }

        private void ConvertValue(IDataElement7 targetDataElement, string newValue)
        {
            targetDataElement.Value = newValue;
        }

        private bool ConvertElementValue(string sourceTypePath, string targetTypePath,
                                        IDataElement7 sourceElement, IDataElement7 targetElement,
                                        IParamConverterDeviceInfo sourceDeviceInfo, IParamConverterDeviceInfo targetDeviceInfo,
                                        out string newValue)
        {
            newValue = string.Empty;
            // A direct copy happens only when neither side is an enumeration; if either side is,
            // the value goes through the index mapping.
            if (!sourceElement.IsEnumeration && !targetElement.IsEnumeration)
            {
                newValue = sourceElement.Value;
                return true;
            }

            if (!GetMappingValueIndex(sourceTypePath, sourceElement, sourceDeviceInfo, out var index))
            {
                return false;
            }

            return GetMappingValue(index, targetTypePath, targetElement, targetDeviceInfo, out newValue);
        }

        private bool GetMappingValueIndex(string sourceTypePath, IDataElement7 sourceElement, IParamConverterDeviceInfo sourceDeviceInfo, out int index)
        {
            index = -1;

            if (!GetMappingValueList(sourceTypePath, sourceElement, sourceDeviceInfo, out var sourceMappingValues))
            {
                return false;
            }

            // IndexOf needs an exact, case-sensitive match; with source list [Off, On, Auto], the
            // value "On" gives index 1.
            index = sourceMappingValues.IndexOf(sourceElement.Value);

            return index >= 0;
        }

        private bool GetMappingValue(int index, string targetTypePath, IDataElement7 targetElement, IParamConverterDeviceInfo targetDeviceInfo, out string newValue)
        {
            newValue = string.Empty;

            if (!GetMappingValueList(targetTypePath, targetElement, targetDeviceInfo, out var mappingValues))
            {
                return false;
            }
            // Continuing the example, a target list ["0", "1"] maps index 1 to "1", but "Auto"
            // (index 2) fails because the list has only 2 entries.
            if (index >= mappingValues.Count)
            {
                return false;
            }

            newValue = mappingValues[index];

            return true;
        }

        private bool GetMappingValueList(string typePath, IDataElement7 element, IParamConverterDeviceInfo deviceInfo, out List<string> mappingValueList)
        {
            mappingValueList = GetMappingValueListFunc.Invoke(typePath, element, deviceInfo);
            // A null or empty list counts as failure, which causes the caller to throw.
            return mappingValueList != null && mappingValueList.Any();
        }

        #endregion
        #region Property

        private string SourceTypePath { get; }

        private string TargetTypePath { get; }

        private IDataElement7 SourceDataElement { get; }

        private IDataElement7 TargetDataElement { get; }

        private IParamConverterDeviceInfo SourceDeviceInfo { get; }

        private IParamConverterDeviceInfo TargetDeviceInfo { get; }

        private Func<string, IDataElement7, IParamConverterDeviceInfo, List<string>> GetMappingValueListFunc { get; }

        #endregion
    }
}
