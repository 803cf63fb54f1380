/*
 * Checks, after compile, that every CoE parameter value of a device lies within its declared
 * minimum and maximum. The validator claims a device only when the device's identification type is
 * 65 and the ShowCoEParamsByCateConfig option is on. For such a device that carries the
 * SHOW_COE_CONFIG custom item, it loads an ODManager and checks each entry without sub-items, or
 * otherwise each sub-item. Every out-of-range value becomes a warning on the validation result.
 * REAL values are compared as float and all other data types as long, after hex text is converted
 * to a number.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.CoEODManager;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.CoEParameterEditor.OptionSetting;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Globalization;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEParameters
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{5B32DDF0-9782-404B-A28A-AEF077B405A8}")]
    public class CoEParametersValidator : ICompileValidator
    {
        private const string DATATYPE_REAL = "REAL";
        private const string CHARACTER_ASTERISK = "*";

        /// <summary>
        /// Returns Device only when both conditions hold; otherwise it returns Unknown.
        /// </summary>
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            if (!IsEtherCATSlaveDevice(id) || !IsShowCoEParamsByCateNow())
            {
                return MatchCode.Unknown;
            }
            return MatchCode.Device;
        }

        /// <summary>
        /// A missing device, a missing meta object, or no CoE config marker all count as valid.
        /// Only a failed ODManager.Load returns false without any per-value check.
        /// </summary>
        public bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {
            if (deviceObj == null || deviceObj.MetaObject == null)
            {
                return true;
            }
            if (!HasDeviceObjectCoEConfig(deviceObj))
            {
                return true;
            }
            ODManager manager = new ODManager();
            if (!manager.Load(deviceObj, 1))
            {
                return false;
            }

            return ValidateAllParametersValues(manager, result, deviceObj.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// The validation call comes before `&amp;&amp; isValid` so that every item is still
        /// checked and warned about after the first failure. Sub-items are labelled "Parent - Sub"
        /// in messages.
        /// </summary>
        private bool ValidateAllParametersValues(IBaseODManager odManager, IValidationResult result, Guid objectGuid)
        {
            bool isValid = true;
            foreach (var odItemObject in odManager.ODItemObjects)
            {
                if (odItemObject.Value.SubItemObjects == null || odItemObject.Value.SubItemObjects.Count <= 0)
                {
                    isValid = ValidateItemObjectValue(odItemObject.Value, result, objectGuid) && isValid;
                    continue;
                }

                foreach (var subItemObject in odItemObject.Value.SubItemObjects)
                {
                    string newItemName = string.Format(CultureInfo.InvariantCulture, "{0} - {1}", odItemObject.Value.Item.Name, subItemObject.Item.Name);
                    isValid = ValidateItemObjectValue(subItemObject, result, objectGuid, newItemName) && isValid;
                }
            }
            return isValid;
        }

        /// <summary>
        /// True means "skip validation": the value or data type is blank, or neither bound is
        /// given.
        /// </summary>
        private bool ValueIsNullOrSpace(string strValue, string dataType, string strMinValue, string strMaxValue)
        {
            if (string.IsNullOrWhiteSpace(strValue) || string.IsNullOrWhiteSpace(dataType))
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(strMinValue) && string.IsNullOrWhiteSpace(strMaxValue))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true with an empty message when there is nothing to check. Otherwise it converts
        /// the bounds with Utility.ConvertIEC and compares the value against each bound that is not
        /// null. For example, with an integer type, min "0", max "100" and value "150", it returns
        /// false and a formatted warning message.
        /// </summary>
        public bool TryValidateItemObjectValue(IODItemObject itemObject, out string message, String newItemName = null)
        {
            message = string.Empty;
            if (itemObject == null || string.IsNullOrEmpty(itemObject.Value))
            {
                return true;
            }

            string strValue = itemObject.Value.Trim();
            string dataType = itemObject.Item.DataType;

            string strMinValue = itemObject.Item.MinValue?.Trim();
            string strMaxValue = itemObject.Item.MaxValue?.Trim();
            if (ValueIsNullOrSpace(strValue, dataType, strMinValue, strMaxValue))
            {
                return true;
            }

            // Hex字串先轉換成數字
            if (strValue.StartsWith(Utility.IEC_HEX_PREFIX, StringComparison.OrdinalIgnoreCase))
            {
                strValue = Convert.ToString(Utility.ConvertIEC(dataType, strValue), CultureInfo.InvariantCulture);
            }

            object minValue = Utility.ConvertIEC(dataType, strMinValue);
            object maxValue = Utility.ConvertIEC(dataType, strMaxValue);

            bool succeed = dataType.Equals(DATATYPE_REAL, StringComparison.OrdinalIgnoreCase) ? CompareRealValues(strValue, minValue, maxValue) : CompareIntValues(strValue, minValue, maxValue);
            if (!succeed)
            {
                message = BuildMessage(itemObject, strValue, minValue?.ToString(), maxValue?.ToString(), newItemName);
            }

            return succeed;
        }

        /// <summary>
        /// A bound that is null is not checked. If parsing the value fails, TryParse leaves 0, so
        /// the value is compared as 0.
        /// </summary>
        private bool CompareRealValues(string strValue, object objMinValue, object objMaxValue)
        {
            float currentValue = 0;
            float.TryParse(strValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out currentValue);
            if (objMinValue != null)
            {
                float minValue = Convert.ToSingle(objMinValue, CultureInfo.InvariantCulture);
                if (currentValue < minValue)
                {
                    return false;
                }
            }
            if (objMaxValue != null)
            {
                float maxValue = Convert.ToSingle(objMaxValue, CultureInfo.InvariantCulture);
                if (currentValue > maxValue)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Parses with the current culture and the default integer style. Unparsable or
        /// out-of-range text is compared as 0, and null bounds are skipped.
        /// </summary>
        private bool CompareIntValues(string strValue, object objMinValue, object objMaxValue)
        {
            long currentValue = 0;
            long.TryParse(strValue, out currentValue);
            if (objMinValue != null)
            {
                long minValue = Convert.ToInt64(objMinValue, CultureInfo.InvariantCulture);
                if (currentValue < minValue)
                {
                    return false;
                }
            }
            if (objMaxValue != null)
            {
                long maxValue = Convert.ToInt64(objMaxValue, CultureInfo.InvariantCulture);
                if (currentValue > maxValue)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The warning is attached to the item's own device object GUID when it has one. Otherwise
        /// it goes to the validated device's GUID.
        /// </summary>
        private bool ValidateItemObjectValue(IODItemObject itemObject, IValidationResult result, Guid objectGuid, String newItemName = null)
        {
            string message;
            bool succeed = TryValidateItemObjectValue(itemObject, out message, newItemName);
            if (!succeed)
            {
                Guid guid = objectGuid;
                if (itemObject.Item.DeviceObjectGuid != Guid.Empty)
                {
                    guid = itemObject.Item.DeviceObjectGuid;
                }
                APEnvironment.ValidationHelper.AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Warning, message, guid);
            }

            return succeed;
        }

        /// <summary>
        /// A missing bound is shown as "*", and the item's own name is used when no combined name
        /// was given. Arguments are passed to the resource template in this order: index/sub-index,
        /// name, value, min, max.
        /// </summary>
        private string BuildMessage(IODItemObject itemObject, string strValue, string strMinValue, string strMaxValue, string newItemName)
        {
            string indexAndSubIndex = Utility.BuildIndexAndSubIndex(itemObject.Item.Index, itemObject.Item.SubIndex);

            strMinValue = string.IsNullOrWhiteSpace(strMinValue) ? CHARACTER_ASTERISK : strMinValue;
            strMaxValue = string.IsNullOrWhiteSpace(strMaxValue) ? CHARACTER_ASTERISK : strMaxValue;
            newItemName = string.IsNullOrWhiteSpace(newItemName) ? itemObject.Item.Name : newItemName;

            return string.Format(CultureInfo.InvariantCulture, Resources.Resource.MSG_VALUE_VALIDATION, indexAndSubIndex, newItemName, 
                strValue, strMinValue, strMaxValue);
        }

        private bool IsShowCoEParamsByCateNow()
        {
            return OptionsHelper.ShowCoEParamsByCateConfig;
        }

        private bool IsEtherCATSlaveDevice(IDeviceIdentification id)
        {
            // Only identification type 65 is accepted; a null id yields false.
            bool bResult = false;
            if (id != null && id.Type == 65)
            {
                bResult = true;
            }
            return bResult;
        }

        /// <summary>
        /// True when the device's custom items support ICustomItemList2 and at least one
        /// SHOW_COE_CONFIG item is found.
        /// </summary>
        private bool HasDeviceObjectCoEConfig(IDeviceObject deviceObj)
        {
            bool result = false;
            ICustomItemList2 list = deviceObj.CustomItems as ICustomItemList2;
            if (list != null)
            {
                var customItems = list.FindCustomItems(Constants.SHOW_COE_CONFIG);
                result = customItems.Length != 0 ? true : false;
            }
            return result;
        }
    }
}
