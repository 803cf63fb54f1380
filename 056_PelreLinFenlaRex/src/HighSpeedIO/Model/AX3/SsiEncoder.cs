/*
 * Models an SSI encoder function of the high speed IO configuration as a set of typed components,
 * each bound to one parameter of connector 0 of the function named by the identifier passed in.
 * The constructor creates every component and registers it in _subComponents under its property
 * name. The public properties then read and write through those components, so the values live in
 * the device parameters rather than in this object. GetParentNode locates the project node of the
 * high speed IO configuration object.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.HighSpeedIO;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    public class SsiEncoder : DeviceBasedLogicalFunction, ISSIEncoderConfig
    {
        /// <summary>
        /// Every parameter provider in the constructor uses this connector.
        /// </summary>
        private const int CONNECTOR_ID = 0;

        protected UInt16Component _clockFrequency;
        protected UInt16Component _clockPauseTime;
        protected UInt16Component _databitsMultiTurns;
        protected UInt16Component _databitsSingleTurns;
        protected EnumComponent<SSIEncoderType> _ssiEncoderType;
        protected UInt16Component _monoStabilityTime;
        protected BoolComponent _enable;
        protected Int32Component _encoderPosition;
        protected UInt32Component _errorId;
        protected FreeEncoderAxis _freeEncoderAxis;

        #region Properties
        public UInt16 ClockFrequency
        {
            get { return _clockFrequency.Value; }
            set { _clockFrequency.Value = value; }
        }
        /// <summary>
        /// Tooltip text is the parameter's description taken from the component, and
        /// ClockFrequencyRange passes the component's range through unchanged.
        /// </summary>
        public string ClockFrequencyTooltip { get { return _clockFrequency.Description; } }
        public UInt16[] ClockFrequencyRange { get { return _clockFrequency.Range; } }
        public UInt16 ClockPauseTime
        {
            get { return _clockPauseTime.Value; }
            set { _clockPauseTime.Value = value; }
        }
        public string ClockPauseTimeTooltip { get { return _clockPauseTime.Description; } }
        public UInt16 DatabitsMultiTurns
        {
            get { return _databitsMultiTurns.Value; }
            set { _databitsMultiTurns.Value = value; }
        }
        public string DatabitsMultiTurnsTooltip { get { return _databitsMultiTurns.Description; } }
        public UInt16 DatabitsSingleTurns
        {
            get { return _databitsSingleTurns.Value; }
            set { _databitsSingleTurns.Value = value; }
        }
        public string DatabitsSingleTurnsTooltip { get { return _databitsSingleTurns.Description; } }
        public SSIEncoderType SSIEncoderType
        {
            get { return _ssiEncoderType.Value; }
            set { _ssiEncoderType.Value = value; }
        }
        public UInt16 MonoStabilityTime
        {
            get { return _monoStabilityTime.Value; }
            set { _monoStabilityTime.Value = value; }
        }
        public bool Enable
        {
            get { return _enable.Value; }
            set { _enable.Value = value; }
        }
        public int EncoderPosition
        {
            get { return _encoderPosition.Value; }
            set { _encoderPosition.Value = value; }
        }
        public UInt32 ErrorId
        {
            get { return _errorId.Value; }
            set { _errorId.Value = value; }
        }
        /// <summary>
        /// Exposed only through its interface and without a setter, so callers configure the axis
        /// but cannot replace it.
        /// </summary>
        public IFreeEncoderAxisConfig FreeEncoderAxis { get { return _freeEncoderAxis; } }
        #endregion



        /// <summary>
        /// The function identifier is passed to the base twice and also names the function whose
        /// parameters every component below reads.
        /// </summary>
        public SsiEncoder(string functionIdentifier, IHighSpeedIOConfig hsioCfg) : base(hsioCfg, functionIdentifier, -1, functionIdentifier)
        {
            // Compiles only because the high speed IO config is usable as an
            // IDeviceObjectProvider; the same provider backs every component and the free encoder
            // axis.
            IDeviceObjectProvider deviceObjProvider = hsioCfg;
            // The UInt16 components take a second argument of false, unlike the enum, bool and
            // integer components further down.
            _clockFrequency = new UInt16Component(new ConnectorParameterProvider(deviceObjProvider, functionIdentifier, CONNECTOR_ID, 10L), false);
            _subComponents.Add("ClockFrequency", _clockFrequency);

            _clockPauseTime = new UInt16Component(new ConnectorParameterProvider(deviceObjProvider, functionIdentifier, CONNECTOR_ID, 14L), false);
            _subComponents.Add("ClockPauseTime", _clockPauseTime);

            _databitsMultiTurns = new UInt16Component(new ConnectorParameterProvider(deviceObjProvider, functionIdentifier, CONNECTOR_ID, 11L), false);
            _subComponents.Add("DatabitsMultiTurns", _databitsMultiTurns);

            _databitsSingleTurns = new UInt16Component(new ConnectorParameterProvider(deviceObjProvider, functionIdentifier, CONNECTOR_ID, 12L), false);
            _subComponents.Add("DatabitsSingleTurns", _databitsSingleTurns);

            _ssiEncoderType = new EnumComponent<SSIEncoderType>(new ConnectorParameterProvider(deviceObjProvider, functionIdentifier, CONNECTOR_ID, 13L));
            _subComponents.Add("SSIEncoderType", _ssiEncoderType);

            _monoStabilityTime = new UInt16Component(new ConnectorParameterProvider(deviceObjProvider, functionIdentifier, CONNECTOR_ID, 14L), false);
            _subComponents.Add("MonoStabilityTime", _monoStabilityTime);

            _enable = new BoolComponent(new ConnectorParameterProvider(deviceObjProvider, functionIdentifier, CONNECTOR_ID, 15L));
            _subComponents.Add("Enable", _enable);

            // EncoderPosition and ErrorId are read from parameter ids 1000 and 1001, apart from
            // the configuration parameters numbered 10 to 15.
            _encoderPosition = new Int32Component(new ConnectorParameterProvider(deviceObjProvider, functionIdentifier, CONNECTOR_ID, 1000L));
            _subComponents.Add("EncoderPosition", _encoderPosition);

            _errorId = new UInt32Component(new ConnectorParameterProvider(deviceObjProvider, functionIdentifier, CONNECTOR_ID, 1001L));
            _subComponents.Add("ErrorId", _errorId);

            // Constructed from the same provider and identifier rather than from a single
            // parameter provider, and registered alongside the plain components.
            _freeEncoderAxis = new FreeEncoderAxis(deviceObjProvider, functionIdentifier);
            _subComponents.Add("FreeEncoderAxis", _freeEncoderAxis);
        }

        /// <summary>
        /// Looks up the configuration's meta object by the type name of HighSpeedIoCfgBase and
        /// returns null when there is none; otherwise it returns the node found for that object's
        /// guid in that object's own project.
        /// </summary>
        protected override PELTELOR.ElreVia.Core.Objects.IPSNode GetParentNode()
        {
            IMetaObject metaObject = _highSpeedIOCfg.ConfigParser.GetMetaObject(typeof(HighSpeedIoCfgBase).Name, false);
            if (metaObject == null) { return null; }
            return APEnvironment.PSHelper.FindNode(metaObject.ObjectGuid, metaObject.ProjectHandle);
        }
    }
}
