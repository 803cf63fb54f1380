/*
 * Represents one conditional parameter built from a config parameter set and an operation.
 * Connector id, parameter id, component path and the condition list are read lazily from the set's
 * string values and cached once read. Conditions parses the set's conditions JSON into Condition
 * records and points each back at this parameter, and the OP_ constants name the operation types
 * ParameterCreator dispatches on.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;


namespace PelreLin.FenlaRex.AXDeviceConfig
{
    class Parameter : IConditionalParameter
    {
        public const string PARAM_CONDITIONS = "conditions";
        public const string PARAM_CONN_ID = "conn_id";
        public const string PARAM_PARAM_ID = "param_id";
        public const string PARAM_COMPONENT_PATH = "compon_path";
        public const string PARAM_CUSTOM_ITEM = "custom_item";

        public const string OP_HIDE_PARAM = "HideParam";
        public const string OP_SHOW_PARAM = "ShowParam";
        public const string OP_CONDITIONAL_VALUE = "ConditionalValue";
        private int? _connectorId;
        private long? _parameterId;
        private string _componentPath;
        protected readonly IConfigParamSet _configParamSet;
        private readonly IConfigOperation _configOperation;
        private readonly ConfigData.DeviceAssociation _deviceAssociation;
        protected IEnumerable<ICondition> _conditions;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="paramSet"></param>
        /// <param name="op"></param>
        /// <param name="deviceAss"></param>
        public Parameter(IConfigParamSet paramSet, IConfigOperation op, ConfigData.DeviceAssociation deviceAss)
        {
            _configParamSet = paramSet;
            _configOperation = op;
            _deviceAssociation = deviceAss;
        }

        public int ConnectorId
        {
            get
            {
                // Only a parsed value is cached, so an unparsable or missing conn_id is looked up
                // again on the next read.
                if (!_connectorId.HasValue)
                {
                    if (_configParamSet != null)
                    {
                        int tmpVal;
                        string strVal = _configParamSet.GetValue(PARAM_CONN_ID);
                        if (Int32.TryParse(strVal, out tmpVal))
                        {
                            _connectorId = tmpVal;
                        }
                    }
                    else
                    {
                        // Reached when the constructor got a null parameter set; the id and path
                        // getters throw rather than return a default.
                        throw new InvalidOperationException("ShowHideParameter has not been initialized properly");
                    }
                }
                // With no parsed id, Nullable.Value throws InvalidOperationException; there is no
                // -1 fallback here as there is for ParameterId.
                return _connectorId.Value;
            }
        }

        public long ParameterId
        {
            get
            {
                if (!_parameterId.HasValue)
                {
                    if (_configParamSet != null)
                    {
                        long tmpVal;
                        string strVal = _configParamSet.GetValue(PARAM_PARAM_ID);
                        if (Int64.TryParse(strVal, out tmpVal))
                        {
                            _parameterId = tmpVal;
                        }
                    }
                    else
                    {
                        throw new InvalidOperationException("ShowHideParameter has not been initialized properly");
                    }
                }

                // An unparsable param_id, e.g. "3~7", returns -1 and is not cached, so each read
                // parses again.
                if (_parameterId.HasValue)
                {
                    return _parameterId.Value;
                }
                return -1;
            }
        }

        public string ComponentPath
        {
            get
            {
                // Null marks "not read yet", so when GetValue returns null the lookup repeats on
                // each read.
                if (_componentPath == null)
                {
                    if (_configParamSet != null)
                    {
                        _componentPath = _configParamSet.GetValue(PARAM_COMPONENT_PATH);
                    }
                    else
                    {
                        throw new InvalidOperationException("ShowHideParameter has not been initialized properly");
                    }
                }
                return _componentPath;
            }
        }

        public IConfigParamSet ConfigParamSet
        {
            get
            {
                return _configParamSet;
            }
        }

        public IConfigOperation ConfigOperation
        {
            get
            {
                return _configOperation;
            }
        }


        public ConfigData.DeviceAssociation DeviceAssociation
        {
            get
            {
                return _deviceAssociation;
            }
        }

        public virtual IEnumerable<ICondition> Conditions
        {
            get
            {
                if (_conditions == null)
                {
                    // Parsed once and cached; the JSON uses the Condition field names, e.g.
                    // [{"param_id":5,"compon_path":"a","value":"1"}].
                    _conditions = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Condition>>(this.ConfigParamSet.GetValue(PARAM_CONDITIONS));
                    foreach (var condition in _conditions)
                    {
                        // The back-reference lets each condition reach the parameter it belongs
                        // to.
                        condition.Owner = this;
                    }
                }
                return _conditions;
            }
        }

        public virtual ICustomizedItem CustomizedItem
        {
            // Base parameters carry no customized item; the property is virtual so derived types
            // can supply one.
            get { return null; }
        }

    }
}
