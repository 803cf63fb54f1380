/*
 * Specializes the general settings for velocity axes, keeping only the two position-limit SDOs in
 * sync and leaving the base profile SDO untouched. It holds its own private limit handles,
 * separate from the base ones, and overrides both LoadFromSDO and UpdateSDOs. Because the base
 * constructor calls LoadConfiguration, this LoadFromSDO override already runs during construction.
 * Unlike the base, the SDO index is the literal 24701 rather than a value from
 * Utility.CalculateIndex, and there is no W3 check.
 */
using System;
using System.Globalization;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model.VelocityAxis
{
    public class VelocityAxisGeneralSettingConfig : SMLAxisGeneralSettingConfig
    {
        /// <summary>
        /// Handles filled by the LoadFromSDO override and used by UpdateSDOs; they are not the base
        /// class fields of the same name.
        /// </summary>
        private SDOParamConfig _minPositionLimit;
        private SDOParamConfig _maxPositionLimit;

        public VelocityAxisGeneralSettingConfig(IConnectorContext connectorContext,
            IDeviceObjectProvider devObjProvider, string devObjIdentifier, ITransMechConfig transMechConfig,
            SMLMotionParameterConfig motionParameterConfig) : base(connectorContext, devObjProvider, devObjIdentifier,
            transMechConfig, motionParameterConfig)
        {

        }
        /// <summary>
        /// Computes the limits like the base GetPositionLimits, but the defaults are always the
        /// full int range. It returns without writing for the four velocity drive constants checked
        /// below. Missing SDOs are created with Constants.SDO_32_SIZE, each raising NumOfSDO by
        /// one.
        /// </summary>
        public override void UpdateSDOs()
        {
            if (_isSDOUpdating) return;

            _isSDOUpdating = true;

            _numOfSDO.LoadConfigData();

            try
            {

                var obj = _connectorContext.ParentDevObjProvider.GetDeviceObjectToRead(null, false);
                // Defaults: min holds int.MinValue's bit pattern 2147483648 and max holds
                // 2147483647.
                uint minPositionLimitValue = unchecked((uint)int.MinValue), maxPositionLimitValue = int.MaxValue;
                if (EditorConfigData.ConfigData.IsMatchedDevice(obj, Constants.DML_C2000_VEL_DRIVE) ||
                    EditorConfigData.ConfigData.IsMatchedDevice(obj, Constants.DML_MS300_VEL_DRIVE) ||
                    EditorConfigData.ConfigData.IsMatchedDevice(obj, Constants.DML_MH300_VEL_DRIVE) ||
                    EditorConfigData.ConfigData.IsMatchedDevice(obj, Constants.DML_MX300_VEL_MODULE))
                {
                    // Returning inside the try still runs the finally, so the flag is cleared.
                    return;
                }

                if (IsSyncPositionLimitActivated())
                {
                    // Inverted direction negates and swaps: Negative -20.9 becomes max 20 after
                    // truncation, and Positive 300 becomes min -300, stored as 4294966996.
                    if (_transMechConfig.InvertDirection)
                    {
                        if ((Negative - int.MaxValue <= 0) &&
                            (Negative - int.MinValue >= 0))
                        {
                            maxPositionLimitValue = unchecked((uint)(int)(-1 * Negative));
                        }

                        if ((Positive - int.MaxValue <= 0) &&
                            (Positive - int.MinValue >= 0))
                        {
                            minPositionLimitValue = unchecked((uint)(int)(-1 * Positive));
                        }
                    }
                    else
                    {
                        // A value outside the int range keeps its default.
                        if ((Negative - int.MaxValue <= 0) &&
                            (Negative - int.MinValue >= 0))
                        {
                            minPositionLimitValue = unchecked((uint)(int)Negative);
                        }

                        if ((Positive - int.MaxValue <= 0) &&
                            (Positive - int.MinValue >= 0))
                        {
                            maxPositionLimitValue = unchecked((uint)(int)Positive);
                        }
                    }
                }

                if (_minPositionLimit == null)
                {
                    var strucType = Utility.AddParameter(_connectorContext.ParentDevObjProvider,
                        "Linear axis software limits - Negative",
                        Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME, AccessRight.ReadWrite, AccessRight.ReadWrite);

                    // The index is passed as the literal 24701, not through
                    // Utility.CalculateIndex.
                    _minPositionLimit = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, strucType, 24701,
                        1, 1, Constants.SDO_32_SIZE, false, false, 0, TransEnum.PS, false);

                    NumOfSDO = (ushort)(_numOfSDO.Value + 1);

                    _minPositionLimit.SDOValue = minPositionLimitValue;
                }
                else
                {
                    // An existing SDO is only overwritten, never duplicated.
                    _minPositionLimit.SDOValue = minPositionLimitValue;
                }

                if (_maxPositionLimit == null)
                {
                    var strucType = Utility.AddParameter(_connectorContext.ParentDevObjProvider,
                        "Linear axis software limits - Positive",
                        Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME, AccessRight.ReadWrite, AccessRight.ReadWrite);

                    _maxPositionLimit = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, strucType, 24701,
                        2, 1, Constants.SDO_32_SIZE, false, false, 0, TransEnum.PS, false);

                    NumOfSDO = (ushort)(_numOfSDO.Value + 1);

                    _maxPositionLimit.SDOValue = maxPositionLimitValue;
                }
                else
                {
                    _maxPositionLimit.SDOValue = maxPositionLimitValue;
                }

            }
            finally
            {
                _isSDOUpdating = false;
            }
        }

        /// <summary>
        /// Clears both handles and rescans the drive connectors; as in the base, a drive connector
        /// without the SDO start parameter ends the whole scan.
        /// </summary>
        public override void LoadFromSDO()
        {
            _minPositionLimit = null;
            _maxPositionLimit = null;

            var converterFromIectoSt = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            var connectors = _connectorContext.ParentDevObjProvider.GetDeviceObjectToRead(null, true).Connectors;
            foreach (IConnector connector in connectors)
            {
                if (!connector.ConnectorId.Equals(Constants.DRIVE_CONNECTOR_ID)) continue;
                if (!connector.HostParameterSet.Contains(Constants.SDO_START_ID)) return;

                LoadFromSDO(converterFromIectoSt, connector);
            }
        }

        /// <summary>
        /// The found flags start false for each connector passed in, so the choice is made per
        /// connector: the last read-write SDO at index 24701 with subindex 1 or 2 wins, otherwise
        /// the last other one. Index and subindex go through ushort.Parse and byte.Parse with the
        /// invariant culture, which throw on text that does not fit, whereas the base matchers
        /// return false.
        /// </summary>
        private void LoadFromSDO(IConverterFromIEC converterFromIectoSt, IConnector connector)
        {
            bool hasMinPositionLimit = false, hasMaxPositionLimit = false;
            var sdoList = Utility.BuildUpSDOParamList(connector);
            foreach (IParameter21 parameter in sdoList)
            {
                var indexDataElem = ((IDataElement)parameter).SubElements["Index"];
                var subIndexDataElem = ((IDataElement)parameter).SubElements["Subindex"];

                if ((indexDataElem == null) || (subIndexDataElem == null)) continue;

                object valueObject;
                TypeClass typeClass;
                converterFromIectoSt.GetInteger(indexDataElem.Value, out valueObject, out typeClass);
                var strIndex = valueObject.ToString();

                converterFromIectoSt.GetInteger(subIndexDataElem.Value, out valueObject, out typeClass);
                var strSubindex = valueObject.ToString();

                // Subindex 1 holds the negative, or minimum, limit.
                if (ushort.Parse(strIndex, CultureInfo.InvariantCulture).Equals((ushort)24701))
                {
                    if (byte.Parse(strSubindex, CultureInfo.InvariantCulture).Equals((byte)1))
                    {
                        if (((IParameter)parameter).GetAccessRight(false) == AccessRight.ReadWrite)
                        {
                            hasMinPositionLimit = true;
                            _minPositionLimit = new SDOParamConfig(_connectorContext.ParentDevObjProvider, null, ((IParameter)parameter).Id, false);
                        }
                        else
                        {
                            if (!hasMinPositionLimit)
                            {
                                _minPositionLimit = new SDOParamConfig(_connectorContext.ParentDevObjProvider, null, ((IParameter)parameter).Id, false);
                            }
                        }
                    }
                }

                // Subindex 2 holds the positive, or maximum, limit; the index is parsed again
                // independently of the check above.
                if (ushort.Parse(strIndex, CultureInfo.InvariantCulture).Equals((ushort)24701))
                {
                    if (byte.Parse(strSubindex, CultureInfo.InvariantCulture).Equals((byte)2))
                    {
                        if (((IParameter)parameter).GetAccessRight(false) == AccessRight.ReadWrite)
                        {
                            hasMaxPositionLimit = true;
                            _maxPositionLimit = new SDOParamConfig(_connectorContext.ParentDevObjProvider, null, ((IParameter)parameter).Id, false);
                        }
                        else
                        {
                            if (!hasMaxPositionLimit)
                            {
                                _maxPositionLimit = new SDOParamConfig(_connectorContext.ParentDevObjProvider, null, ((IParameter)parameter).Id, false);
                            }
                        }
                    }
                }
            }
        }
    }
}
