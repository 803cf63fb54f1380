/*
 * Static helpers for the Modbus editor that read and write device and connector parameters,
 * resolve enumeration data and check Modbus address ranges. Parameter access follows one path:
 * find the connector by id on the device, fetch the parameter by id from its host parameter set,
 * then, if an identifier path is given, walk its slash-separated names through IDataElement
 * children. Validation helpers return a localized message, or an empty string when the check
 * passes, and the overlap checks decide whether two register or coil blocks collide. Utility keeps
 * no state of its own, but GetEnumDescription sets a static flag on LocalizedDescriptionAttribute.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System.Collections.ObjectModel;

namespace PelreLin.FenlaRex.ModbusEditor.Common
{
    public static class Utility
    {
        /// <summary>
        /// Resolves the element named by identifierPath under param and reports its value. The
        /// result is true only when that value is not empty or whitespace, so a found element with
        /// a blank value still yields false.
        /// </summary>
        public static bool GetParameterSubElementValue(IParameter param, string identifierPath, out string value)
        {
            value = string.Empty;
            IDataElement ide = GetSubDataElement(param, identifierPath);
            if (param == null)
            {
                return false;
            }
            value = ide.Value;
            return !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Same lookup as the overload above, but it also reports the resolved element's MinValue
        /// and MaxValue strings. The bool result still depends only on the value.
        /// </summary>
        public static bool GetParameterSubElementValue(IParameter param, string identifierPath, out string value, out string min, out string max)
        {
            value = string.Empty;
            min = string.Empty;
            max = string.Empty;
            IDataElement ide = GetSubDataElement(param, identifierPath);
            if (param == null)
            {
                return false;
            }
            value = ide.Value;
            min = ide.MinValue;
            max = ide.MaxValue;
            return !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Walks identifierPath one segment at a time from the parameter's own data element. A
        /// segment that names no child is skipped and the walk stays where it is, so for "A/B" with
        /// no child A, B is looked up on the root. The deepest element reached is returned, and a
        /// null or empty path returns the root itself.
        /// </summary>
        private static IDataElement GetSubDataElement(IParameter param, string identifierPath)
        {
            if (param == null)
            {
                return null;
            }
            IDataElement retElement = param as IDataElement;
            if (retElement == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(identifierPath))
            {
                return retElement;
            }
            string[] hierarchies = identifierPath.Split('/');
            if (hierarchies.Any())
            {
                foreach (var hier in hierarchies)
                {
                    if (retElement.HasSubElements && retElement.SubElements.Contains(hier))
                    {
                        retElement = retElement.SubElements[hier];
                    }
                }
                return retElement;
            }
            return null;
        }

        /// <summary>
        /// Returns null when the device has no connector with that id or the connector has no
        /// parameter with that id.
        /// </summary>
        public static string GetDeviceParamValue(IDeviceObject deviceObj, int connectorId, long paramId)
        {
            IParameter param = GetDeviceParameter(deviceObj, connectorId, paramId);
            if (param != null)
            {
                return param.Value;
            }
            return null;
        }

        /// <summary>
        /// to set value for parameter in modbus device object. The parameter is only set if it is not null and its
        /// value is not equal (ignoring case) to passed value
        /// </summary>
        /// <param name="deviceObj">for which device parameter is to be set</param>
        /// <param name="connectorId">in which connector paramter resides</param>
        /// <param name="paramId">for which parameter value is to be modified</param>
        /// <param name="value">A string that represents new value to be set</param>
        /// <returns> if value is set return true otherwise false</returns>
        public static bool SetDeviceParamValue(IDeviceObject deviceObj, int connectorId, long paramId, string value)
        {
            IConnector connector = null;
            // The first connector whose id matches is used. When none matches, nothing is written
            // and false is returned.
            foreach (IConnector connect in deviceObj.Connectors)
            {
                if (object.Equals(connect.ConnectorId, connectorId))
                {
                    connector = connect;
                    break;
                }
            }
            if (connector != null)
            {
                IParameter parameter = connector.HostParameterSet.GetParameter(paramId);
                if (parameter != null && !string.Equals(parameter.Value, value, StringComparison.InvariantCultureIgnoreCase))
                {
                    parameter.Value = value;
                    return true;
                }
            }
            return false;
        }

        public static string GetConnectorParamEnumVisName(IConnector connector, long paramId)
        {
            if (connector != null)
            {
                IParameter param = connector.HostParameterSet.GetParameter(paramId);
                if (param != null)
                {
                    IEnumerationValue enumval = param.EnumerationValue;
                    if (enumval != null)
                    {
                        return enumval.VisibleName;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// An empty path returns the parameter's own value, even when it is not an IDataElement.
        /// Otherwise the path is walked as in GetSubDataElement, with unknown segments skipped.
        /// </summary>
        public static string GetConnectorParamValue(IConnector connector, long paramId, string identifierPath = null)
        {
            IParameter parameter = connector.HostParameterSet.GetParameter(paramId);
            if (parameter == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(identifierPath))
            {
                return parameter.Value;
            }
            IDataElement retElement = parameter as IDataElement;
            if (retElement == null)
            {
                return null;
            }
            string[] hierarchies = identifierPath.Split('/');
            if (hierarchies.Any())
            {
                foreach (var hier in hierarchies)
                {
                    if (retElement.HasSubElements && retElement.SubElements.Contains(hier))
                    {
                        retElement = retElement.SubElements[hier];
                    }
                }
                return retElement.Value;
            }
            return null;
        }

        /// <summary>
        /// Returns true once a value is written, even when no segment of the path matched. For
        /// "X/Y" with neither child present, the value goes to the parameter's own root element.
        /// </summary>
        public static bool SetConnectorParamValue(IConnector connector, long paramId, string value, string identifierPath = null)
        {
            IParameter parameter = connector.HostParameterSet.GetParameter(paramId);
            if (parameter == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(identifierPath))
            {
                parameter.Value = value;
                return true;
            }
            IDataElement retElement = parameter as IDataElement;
            if (retElement == null)
            {
                return false;
            }
            string[] hierarchies = identifierPath.Split('/');
            if (hierarchies.Any())
            {
                foreach (var hier in hierarchies)
                {
                    if (retElement.HasSubElements && retElement.SubElements.Contains(hier))
                    {
                        retElement = retElement.SubElements[hier];
                    }
                }
                retElement.Value = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when the connector or parameter is missing, when the parameter is not an
        /// enumeration element, or when it has no EnumerationValues. OfType keeps only the entries
        /// that are IEnumerationValue.
        /// </summary>
        public static IEnumerationValue[] GetParameterEnumArray(IConnector connector, long paramId)
        {
            IEnumerationValue[] enumValues = null;
            if (connector != null)
            {
                IParameter param = connector.HostParameterSet.GetParameter(paramId);
                if (param != null && param is IEnumerationDataElement)
                {
                    enumValues = (param as IEnumerationDataElement).EnumerationValues?.OfType<IEnumerationValue>().ToArray();
                }
            }
            return enumValues;
        }

        /// <summary>
        /// Null when the parameter exists but is not an enumeration element, as well as when the
        /// connector or parameter is missing.
        /// </summary>
        public static IEnumerationDataElement GetParamEnumDataElement(IConnector connector, long paramId)
        {
            IEnumerationDataElement enumData = null;
            if (connector != null)
            {
                IParameter param = connector.HostParameterSet.GetParameter(paramId);
                if (param != null)
                {
                    enumData = param as IEnumerationDataElement;
                }
            }
            return enumData;
        }

        /// <summary>
        /// Extension that turns an IEC integer literal into the text of its plain value through the
        /// language model converter. An empty string is passed through without calling the
        /// converter.
        /// </summary>
        public static string ConvertFromIECValue(this string value)
        {
            object printValue;
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            TypeClass classType;
            if (value == string.Empty)
                printValue = value;
            else
                converter.GetInteger(value, out printValue, out classType);
            return printValue.ToString();
        }

        /// <summary>
        /// Reads the attributes declared on the enum member's field and uses the first one as its
        /// DescriptionAttribute. A member with no attributes falls back to its identifier.
        /// </summary>
        public static string GetEnumDescription(this Enum enumObj, bool bIgnoreCulture = false)
        {
            //Because enum names must follow the identifier rules they can’t 
            //have embedded white space, dictionary syntax, punctuation and other funny characters,
            //so we get the description from property and type converted into display value with current UI language
            object[] attributes = enumObj.GetType().GetField(enumObj.ToString()).GetCustomAttributes(false);
            if (attributes.Length == 0)
            {
                return enumObj.ToString();
            }
            var description = attributes[0] as DescriptionAttribute;
            //Convert value into apprpriate language without being affected by Language
            LocalizedDescriptionAttribute.IgnoreCulture = bIgnoreCulture;
            return description.Description;
        }

        /// <summary>
        /// Checks that the last address the block covers, startAddress + quantity - 1, does not
        /// pass maxAddress. With maxAddress 105, start 96 and quantity 10 give 106 &gt; 106, which
        /// is false, so the block passes; start 100 gives 110 &gt; 106, which reports an error
        /// naming 106 as the limit.
        /// </summary>
        public static string ValidateAddress(uint quantity, uint startAddress, uint maxAddress, string addressType, string quantityDesc)
        {
            if (startAddress + quantity > maxAddress + 1)
            {
                return string.Format(CultureInfo.CurrentCulture, Resources.ERROR_MSG_INVALID_MODBUS_START_ADDRESS, addressType, maxAddress + 1, quantityDesc, CultureInfo.CurrentCulture);
            }
            return string.Empty;
        }

        /// <summary>
        /// The message shows the allowed range as "0" to maxvalue, and a value equal to maxvalue
        /// passes.
        /// </summary>
        public static string ValidateMaxValue(uint value, uint maxvalue)
        {
            if (value > maxvalue)
            {
                return string.Format(CultureInfo.CurrentCulture, Resources.MAXIMUM_VALUE_LIMIT_FOR_TOOLTIP, "0", maxvalue, CultureInfo.CurrentCulture);
            }
            return string.Empty;
        }

        /// <summary>
        /// Runs the three checks in order and keeps each non-empty message, so the list holds zero
        /// to three entries. An empty list means every check passed.
        /// </summary>
        public static IList<string> MultiValidateAfterCompile(uint quantity, uint maxQuantity, uint startAddress, uint maxAddress, string addressType, string quantityDesc)
        {
            IList<string> validationList = new List<string>();

            //first check that quantity does not exceed maximum quantity
            string quantityErrorMessage = ValidateMaxValue(quantity, maxQuantity);
            if (!string.IsNullOrEmpty(quantityErrorMessage))
                validationList.Add(quantityErrorMessage);

            //then check start address should not exceed maximum address
            quantityErrorMessage = ValidateMaxValue(startAddress, maxAddress);
            if (!string.IsNullOrEmpty(quantityErrorMessage))
                validationList.Add(quantityErrorMessage);

            //last one is to check collective effect
            quantityErrorMessage = ValidateAddress(quantity, startAddress, maxAddress, addressType, quantityDesc);
            if (!string.IsNullOrEmpty(quantityErrorMessage))
                validationList.Add(quantityErrorMessage);

            return validationList;
        }

        /// <summary>
        /// Treats each block as the half-open range [start, start + quantity) and reports true when
        /// the two ranges do not overlap. A null input or a zero quantity counts as valid. For
        /// example, MW start 0 quantity 10 and QW start 10 quantity 5 give 0 + 10 &lt;= 10, so the
        /// blocks only touch and the check passes.
        /// </summary>
        public static bool IsValidModbusHoldReg(uint? MWRegStartAddr, uint? MWRegQuantity, uint? QWRegStartAddr, uint? QWRegQuantity)
        {
            if (MWRegStartAddr == null || MWRegQuantity == null || QWRegStartAddr == null || QWRegQuantity == null || MWRegQuantity == 0 || QWRegQuantity == 0)
                return true;
            // The comparison uses lifted nullable arithmetic, but all four inputs are non-null by
            // this point.
            if (QWRegStartAddr + QWRegQuantity <= MWRegStartAddr || MWRegStartAddr + MWRegQuantity <= QWRegStartAddr)
                return true;
            return false;
        }

        /// <summary>
        /// Same half-open overlap test as IsValidModbusHoldReg, except that each quantity is
        /// multiplied by COILS_QUANTITY_WORD_BIT_LEN before it is added to its start address.
        /// </summary>
        public static bool IsValidModbusCoils(uint? MWCoilsStartAddr, uint? MWCoilsQuantity, uint? QWCoilsStartAddr, uint? QWCoilsQuantity)
        {
            if (MWCoilsStartAddr == null || MWCoilsQuantity == null || QWCoilsStartAddr == null || QWCoilsQuantity == null || MWCoilsQuantity == 0 || QWCoilsQuantity == 0)
                return true;

            if (QWCoilsStartAddr + (QWCoilsQuantity * CommonConstants.COILS_QUANTITY_WORD_BIT_LEN) <= MWCoilsStartAddr || MWCoilsStartAddr + (MWCoilsQuantity * CommonConstants.COILS_QUANTITY_WORD_BIT_LEN) <= QWCoilsStartAddr)
                return true;
            return false;
        }

        /// <summary>
        /// Appends the visible names in configItems order without clearing collectionItems first,
        /// so calling it twice on the same collection adds duplicates.
        /// </summary>
        public static void BuildUpCollection(ObservableCollection<string> collectionItems, ObservableCollection<EnumerationClass> configItems)
        {
            for (int i = 0; i < configItems.Count; i++)
            {
                collectionItems.Add(configItems[i].VisibleName);
            }
        }

        /// <summary>
        /// Finds the first config item whose DDFValue equals the component's current Value and
        /// returns the first collection string equal to that item's VisibleName, or null if no
        /// string matches.
        /// </summary>
        public static string GetCollectionSelection(ObservableCollection<string> collectionItems, ObservableCollection<EnumerationClass> configItems, EnumerationComponent<EnumerationClass> configEnum)
        {
            return collectionItems.Where(item => item.Equals(configItems.Where(sub => sub.DDFValue.Equals(configEnum.Value)).FirstOrDefault().VisibleName)).FirstOrDefault();
        }

        /// <summary>
        /// The parameter is returned through the out argument even when the result is false, so
        /// callers get it either way. Only range-typed parameters that have a base type are
        /// checked.
        /// </summary>
        public static bool IsOutOfRange(IDeviceObject deviceObj, int connectorId, long paramId, out IParameter parameter)
        {
            parameter = GetDeviceParameter(deviceObj, connectorId, paramId);
            if (parameter == null || !parameter.IsRangeType)
                return false;
            if (!(parameter as IDataElement2).HasBaseType)
                return false;
            // Parses the parameter's base type text to learn its type class. The parser is only
            // used when it is an IParser2.
            var parser = SystemInstances.LanguageModelMgr.CreateParser(SystemInstances.LanguageModelMgr.CreateScanner(parameter.BaseType, false, false, false, false)) as IParser2;
            try
            {
                object printValue = null;
                IConverterFromIEC converter = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
                TypeClass classType;
                // Parses the stored IEC literal into a number so it can be compared with the
                // limits as a double.
                converter.GetInteger(parameter.Value, out printValue, out classType);
                if (parser != null)
                {
                    ICompiledType dataType = parser.ParseTypeDeclaration();
                    if (dataType != null)
                    {
                        switch (dataType.Class)
                        {
                            case TypeClass.Byte:
                            case TypeClass.Word:
                            case TypeClass.DWord:
                            case TypeClass.LWord:
                            case TypeClass.SInt:
                            case TypeClass.Int:
                            case TypeClass.DInt:
                            case TypeClass.LInt:
                            case TypeClass.USInt:
                            case TypeClass.UInt:
                            case TypeClass.UDInt:
                            case TypeClass.ULInt:
                            case TypeClass.Real:
                            case TypeClass.LReal:
                                double tmpVal = Convert.ToDouble(printValue);
                                return tmpVal < Convert.ToDouble(parameter.MinValue) || tmpVal > Convert.ToDouble(parameter.MaxValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignore
            }
            return false;
        }

        /// <summary>
        /// Shared lookup for the device-level helpers: it takes the first connector whose id
        /// matches and asks its host parameter set for paramId. It returns null when there is no
        /// such connector.
        /// </summary>
        private static IParameter GetDeviceParameter(IDeviceObject deviceObj, int connectorId, long paramId)
        {
            IConnector connector = null;
            foreach (IConnector connect in deviceObj.Connectors)
            {
                if (object.Equals(connect.ConnectorId, connectorId))
                {
                    connector = connect;
                    break;
                }
            }
            if (connector != null)
            {
                return connector.HostParameterSet.GetParameter(paramId);
            }
            return null;
        }
    }
}
