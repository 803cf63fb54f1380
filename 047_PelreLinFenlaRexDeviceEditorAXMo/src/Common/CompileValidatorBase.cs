using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Common
{
    /// <summary>
    /// Registered by this GUID as the build validator; the value must stay stable.
    /// </summary>
    [TypeGuid("{B907E045-5C2D-4943-81DD-C013F1A3AC90}")]
    public class CompileValidatorBase : PelreLin.FenlaRex.Core.Interface.ICompileValidator
    {
        protected IDeviceObject _deviceObj;

        /// <summary>
        /// Device connector for Connector every device on tree.
        /// </summary>
        protected IConnector _connector;

        /// <summary>
        /// Returns the match code for supported devices.
        /// </summary>
        /// <param name="id">Device id.</param>
        /// <returns>Match code.</returns>
        public virtual MatchCode GetMatch(IDeviceIdentification id)
        {
            // Only devices accepted by ViewConfigMatcher are validated.
            return ViewConfigMatcher.Instance.IsSupported(id) ? MatchCode.Device : MatchCode.Unknown;
        }

        /// <summary>
        /// Thực hiện validate SDO của thiết bị sau mỗi lần compile.
        /// </summary>
        /// <param name="deviceObj">Device object need to validate.</param>
        /// <param name="result">Validation result.</param>
        /// <returns>True: nếu validate thành công, False nếu có lỗi.</returns>
        public virtual bool ValidateAfterCompile(IDeviceObject deviceObj, IValidationResult result)
        {   
            // With no device there is nothing to check, so validation passes.
            if (deviceObj == null)
            {
                return true;
            }

            // Save deviceObj and connector to variables.
            _deviceObj = deviceObj;
            // Kept in fields so the later steps can reach them; this instance is not safe for
            // parallel validation.
            _connector = Utility.GetConnector(deviceObj, Constants.CONNECTOR_ID);

            // Load danh sách các SDO cần check.
            if (!InitSDOList(result))
            {
                // Without pin descriptions a warning has already been added, and the SDO checks
                // are skipped.
                return false;
            }

            // Lấy cả list SDOs hiện tại có trong project, put vào parameter map.
            LoadSDOList();

            // Xác thực các General SDO.
            var validateResultGenaral = ValidateGenaralSDOs(result);

            // Xác thực các SDO riêng cho từng module coupler
            var validateResultsSpecificSetting = ValidateSpecificSettings(result);

            // Both checks always run, so every warning is reported even after the first failure.
            return validateResultGenaral && validateResultsSpecificSetting;
        }

        /// <summary>
        /// Loads list of SDOs to validate.
        /// </summary>
        /// <param name="result">Object containing warnings and errors.</param>
        /// <returns>True: nếu load SDO thành công, False nếu có lỗi</returns>
        protected bool InitSDOList(IValidationResult result)
        {
            // Clear list of SDOs for check.
            _SDOCheckMap.Clear();

            // Loads a fresh loader on each build so recent device changes are picked up.
            var loader = new Loader.PinDescriptionLoader();
            loader.Load(_deviceObj);
            
            if (!loader.PinDescriptions.Any())
            {
                APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, Resources.MISSING_CUSTOM_NODE_PINS, _deviceObj.MetaObject.ObjectGuid);
                return false;
            }

            // Add sdo của từng pin description vào check map
            foreach (var pin in loader.PinDescriptions)
            {
                // Function, filter and polarity sharing one index and subindex collapse into one
                // entry.
                AddSDO(pin.FunctionDescription);
                AddSDO(pin.FilterDescription);
                AddSDO(pin.PolarityDescription);
            }

            return true;
        }

        /// <summary>
        /// Registers an expected SDO with an empty list of found values; the key uses only index
        /// and subindex.
        /// </summary>
        private void AddSDO(IPinCommonParameter sdoData)
        {
            if (sdoData == null) return;
            var sdo = new SDOIdentifier() { SdoName = sdoData.ODName, Index = sdoData.Index, SubIndex = sdoData.SubIndex };
            if (!_SDOCheckMap.ContainsKey(sdo))
                _SDOCheckMap.Add(sdo, new List<string>());
        }

        /// <summary>
        /// Load all SDO to check.
        /// </summary>
        protected void LoadSDOList()
        {
            // SDO parameters that cannot be parsed are skipped, so they count as not set.
            var convertFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            // get list of SDO
            IList<IParameter21> paramList = Utility.BuildUpSDOParamList(_connector);
            foreach (var param in paramList)
            {
                object paramIndex, paramSubindex, paramValue;
                SDOIdentifier paramToCheck;
                try
                {
                    var paramCon = _connector.HostParameterSet.GetParameter(param.Id);
                    var parameter = paramCon as IParameter20;
                    // A null parameter or a missing element gives an empty string, which the
                    // ushort conversion below rejects.
                    paramIndex = ConvertElement(convertFromIEC, parameter, "Index");
                    paramSubindex = ConvertElement(convertFromIEC, parameter, "Subindex");
                    paramValue = ConvertElement(convertFromIEC, parameter, "Value");
                }
                catch (FormatException)
                {
                    continue;
                }

                try
                {
                    // The index must fit 0 to 65535 and the subindex 0 to 255; out-of-range values
                    // are skipped, not reported.
                    var paramKeyIndex = Convert.ToUInt16(paramIndex, CultureInfo.InvariantCulture);
                    var paramKeySubIndex = Convert.ToByte(paramSubindex, CultureInfo.InvariantCulture);
                    paramToCheck = new SDOIdentifier() { Index = paramKeyIndex, SubIndex = paramKeySubIndex };

                }
                catch (FormatException)
                {
                    continue;
                }
                catch (OverflowException)
                {
                    continue;
                }

                // OK check if we found the key inside parameter map.
                if (_SDOCheckMap.ContainsKey(paramToCheck))
                {
                    // Add SDO to the list.
                    _SDOCheckMap[paramToCheck].Add(paramValue.ToString());
                }
            }
        }

        /// <summary>
        /// Xác thực các SDO để hiển thị warning.
        /// </summary>
        /// <param name="result">Validation result.</param>
        /// <returns>True: nếu OK, ngược lại là False.</returns>
        protected virtual bool ValidateGenaralSDOs(IValidationResult result)
        {
            var validateResult = true;
            foreach (var checkItem in _SDOCheckMap)
            {
                // No matching parameter in the project means the required SDO is missing.
                if (!checkItem.Value.Any())
                {
                    // SDO chưa được tạo.
                    var message = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_WARNING_MSG_SDO_NOT_SET,
                        checkItem.Key.SdoName, checkItem.Key.Index, checkItem.Key.SubIndex);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, message, _deviceObj.MetaObject.ObjectGuid);
                    validateResult = false;
                    continue;
                }

                // The same index and subindex set more than once is reported, even when the values
                // match.
                if (checkItem.Value.Count > 1)
                {
                    // Có nhiều hơn một SDO.
                    var message = string.Format(CultureInfo.CurrentCulture, Resources.VALIDATOR_WARNING_MSG_SDO_MULTIPLE,
                        checkItem.Key.SdoName, checkItem.Key.Index, checkItem.Key.SubIndex);
                    APEnvironment.ValidationHelper.AddMessage(result, Severity.Warning, message, _deviceObj.MetaObject.ObjectGuid);
                    validateResult = false;
                }
            }

            return validateResult;
        }

        /// <summary>
        /// Validate specific SDO of module.
        /// </summary>
        /// <param name="result">Validation result.</param>
        /// <returns>True: nếu OK, ngược lại là False.</returns>
        protected virtual bool ValidateSpecificSettings(IValidationResult result)
        {
            // Hook for module-specific checks; the base adds none.
            return true;
        }

        /// <summary>
        /// Hàm convert một giá trị IEC.
        /// </summary>
        /// <param name="converterFromIEC">Converter from IEC.</param>
        /// <param name="parameter">Parameter chứa element.</param>
        /// <param name="elementName">Tên element cần convert.</param>
        /// <returns>Element trả về.</returns>
        protected object ConvertElement(IConverterFromIEC converterFromIEC, IDataElement parameter, string elementName)
        {
            if (converterFromIEC == null || parameter == null)
            {
                return string.Empty;
            }

            // Get index.
            var dataElement = parameter.SubElements[elementName];
            if (dataElement == null)
            {
                return string.Empty;
            }

            object result;
            TypeClass dataType;
            // Parses the IEC literal as an integer; the returned object's type follows the
            // literal.
            converterFromIEC.GetInteger(dataElement.Value, out result, out dataType);
            return result;
        }

        /// <summary>
        /// Keyed by index and subindex through SDOComparer, so the SDO name does not affect
        /// matching.
        /// </summary>
        private readonly Dictionary<SDOIdentifier, List<string>> _SDOCheckMap = new Dictionary<SDOIdentifier, List<string>>(new SDOComparer());
    }

    /// <summary>
    /// Two SDOs are equal when index and subindex match, ignoring the name.
    /// </summary>
    internal class SDOComparer : EqualityComparer<SDOIdentifier>
    {
        public override bool Equals(SDOIdentifier sdoSource, SDOIdentifier sdoTarget)
        {
            return sdoSource.Index == sdoTarget.Index && sdoSource.SubIndex == sdoTarget.SubIndex;
        }

        public override int GetHashCode(SDOIdentifier sdo)
        {
            // Summing the parts keeps equal keys equal but lets swapped pairs collide, for example
            // index 1 subindex 2 and index 2 subindex 1 both give 3.
            return sdo.Index.GetHashCode() + sdo.SubIndex.GetHashCode();
        }
    }
}
