/*
 * Exposes an encoder axis's type, modulo value, single-turn and multiple-turn counts, and
 * data-source variable as typed properties. Each of the first four is a component bound to one
 * parameter of the axis connector and registered by name in `_subComponents`. The constructor
 * builds the components, registers them, then loads their values through the base class.
 * `DataSourceVarName` works differently: it reads and edits the I/O variable mapping of one host
 * parameter on the axis connector, reached through the connector context.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis.FreeEncoder.Model
{
    public class EncoderStandardTypeConfig : BoolComponent, IEncoderStanTypeConfig
    {
        /// <summary>
        /// Only `DataSourceVarName` uses this context, to reach the axis connector's host parameter
        /// set through the connector editor frame.
        /// </summary>
        private IConnectorContext _connectorContext;
        /// <summary>
        /// Each component reads and writes one parameter id on the axis connector of the device
        /// object named by `devObjIdentifier`.
        /// </summary>
        private readonly EnumComponent<ControlLib.AxisType> _axisType;
        private readonly DoubleComponent _moduloValue;
        private readonly UInt16Component _singleTurn;
        private readonly UInt16Component _multipleTurns;

        public EncoderStandardTypeConfig(IConnectorContext connectorContext,IDeviceObjectProvider devObjProvider,string devObjIdentifier = null) : base(null)
        {
            this._connectorContext = connectorContext;
            // The dictionary must exist before `InitData`, which adds to it.
            this._subComponents = new System.Collections.Generic.Dictionary<string, IConfigurableComponent>();
            _axisType = new EnumComponent<ControlLib.AxisType>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID,1060L));
            _moduloValue = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, 1061));
            _singleTurn = new UInt16Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, 0x80000001), false);
            _multipleTurns = new UInt16Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, 0x80000000), false);

            // `InitData` runs before `LoadConfiguration`, so all four components are already in
            // `_subComponents` when `LoadConfigData` is called.
            InitData();
            LoadConfiguration();
        }

        public void LoadConfiguration()
        {
            LoadConfigData();
        }
        private void InitData()
        {
            // These keys are the names the components are stored under in `_subComponents`.
            // Renaming one changes which entry a lookup by that name returns.
            InitProperty(_axisType, "AxisType");
            InitProperty(_moduloValue, "ModuloValue");
            InitProperty(_singleTurn, "Negative");
            InitProperty(_multipleTurns, "Positive");
        }

        public ControlLib.AxisType AxisType
        {
            get
            {
                return _axisType.Value;
            }
            set
            {
                _axisType.Value = value;
            }
        }

        public double ModuloValue
        {
            get
            {
                return _moduloValue.Value;
            }
            set
            { 
                _moduloValue.Value = value;
            }
        }

        /// <summary>
        /// Tooltip text is the parameter description carried by the component, not a fixed string.
        /// </summary>
        public string ModuloTooltip
        {
            get { return _moduloValue.Description; }
        }

        public ushort SingleTurn
        {
            get { return _singleTurn.Value; }
            set
            {
                _singleTurn.Value = value; 
            }
        }

        public string SingleTurnTooltip
        {
            get { return _singleTurn.Description; }
        }

        public ushort MultipleTurns
        {
            get { return _multipleTurns.Value; }
            set { _multipleTurns.Value = value; }
        }

        public string MultipleTurnsTooltip
        {
            get { return _multipleTurns.Description; }
        }
        #region Data Source
        /// <summary>
        /// The getter returns the first variable mapped to host parameter 0x80000003, with
        /// everything up to and including the first dot removed.
        /// </summary>
        public string DataSourceVarName
        {
            get
            {
                var deviceConnector = _connectorContext.GetConnectorEditorFrame()
                    .GetConnector(Constants.AXIS_CONNECTOR_ID, false);
                // With no mapping the result is an empty string, so the indexer on the next
                // statement is never reached with an empty list.
                if (deviceConnector.HostParameterSet.GetParameter(0x80000003L)
                        .IoMapping.VariableMappings.Count ==
                    0)
                {
                    return string.Empty;
                }
                var extMap = deviceConnector.HostParameterSet.GetParameter(0x80000003L)
                    .IoMapping.VariableMappings[0].Variable;
                // For example, "A.B.C" gives `endPos` 2 and returns "B.C". With no dot, `IndexOf`
                // gives -1, `endPos` is 0 and the whole string comes back.
                var endPos = extMap.IndexOf('.') + 1;
                return extMap.Substring(endPos, extMap.Length - endPos);
            }
            // The setter keeps at most one mapping, at index 0. It adds, removes or renames that
            // mapping depending on whether one exists and whether the value is empty.
            set
            {
                var par = _connectorContext.GetConnectorEditorFrame().GetConnector(Constants.AXIS_CONNECTOR_ID, true).HostParameterSet.GetParameter(0x80000003L);
                // When there is no mapping and a name is given, the setter adds one for that name
                // and marks it not to create a new variable.
                if (par.IoMapping.VariableMappings.Count == 0 && !string.IsNullOrEmpty(value))
                {
                    par.IoMapping.VariableMappings.AddMapping(value, true);
                    ((IVariableMapping3)par.IoMapping.VariableMappings[0]).CreateVariable = false;
                    return;
                }
                // An empty or null value clears an existing mapping.
                if (par.IoMapping.VariableMappings.Count > 0 && string.IsNullOrEmpty(value))
                {
                    par.IoMapping.VariableMappings.RemoveAt(0);
                    return;
                }
                // No mapping and an empty value means there is nothing to change.
                if (par.IoMapping.VariableMappings.Count == 0)
                {
                    return;
                }
                // The comparison ignores case, so changing only the letter case of the name leaves
                // the stored variable text as it was.
                if (!string.Equals(par.IoMapping.VariableMappings[0].Variable, value, System.StringComparison.OrdinalIgnoreCase))
                {
                    ((IVariableMapping3)par.IoMapping.VariableMappings[0]).Variable = value;
                }
                if (string.IsNullOrEmpty(value))
                {
                    ((IVariableMapping3)par.IoMapping.VariableMappings[0]).CreateVariable = true;
                }
                else
                {
                    ((IVariableMapping3)par.IoMapping.VariableMappings[0]).CreateVariable = false;
                }
            }
        }
        #endregion
        /// <summary>
        /// Replacing an existing key avoids the exception `Dictionary.Add` throws on a duplicate.
        /// Calling `InitData` again therefore rebinds the names instead of failing.
        /// </summary>
        private void InitProperty<T>(IConfigurableComponent<T> property, string propertyName) where T : struct
        {
            if (this._subComponents.ContainsKey(propertyName))
            {
                this._subComponents[propertyName] = property;
            }
            else
            {
                this._subComponents.Add(propertyName, property);
            }
        }
    }
}
