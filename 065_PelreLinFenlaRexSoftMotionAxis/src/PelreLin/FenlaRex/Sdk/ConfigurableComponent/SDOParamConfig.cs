/*
 * Binds one connector parameter, handled as an SDO entry, to nine typed sub-components: index,
 * subindex, value, size, abort and jump flags, line, transition and complete access. Each
 * sub-component reads and writes through its own ConnectorParameterProvider. All of these
 * providers aim at the same device object, connector and parameter id, but each uses a different
 * member name. The constructor builds the sub-components, registers them by name in the inherited
 * sub-component map, then either sets defaults or loads stored data. The public properties read
 * and write the sub-components' Value directly.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Online;

namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// Passes the base a null provider; the entry's fields are carried by the sub-components
    /// instead.
    /// </summary>
    public class SDOParamConfig : BoolComponent
    {
        /// <summary>
        /// Every provider here targets connector 1, so changing this value moves all nine fields
        /// together.
        /// </summary>
        private const int CONNECTOR_ID = 1;

        /// <summary>
        /// Kept to build the providers in the constructor; only the parameter id is exposed later.
        /// </summary>
        private IDeviceObjectProvider _devObjProvider;
        private string _devObjIdentifier;
        private long _parameterId;

        /// <summary>
        /// Created once in the constructor and never replaced; each property below reads and writes
        /// one of them.
        /// </summary>
        private readonly UInt16Component _index;
        private readonly ByteComponent _subIndex;
        private readonly UInt32Component _sdoValue;
        private readonly UInt16Component _size;
        private readonly BoolComponent _abortIfError;
        private readonly BoolComponent _jumpToLine;
        private readonly UInt16Component _line;
        private readonly EnumComponent<TransEnum> _transition;
        private readonly BoolComponent _completeAccess;

        /// <summary>
        /// When bSet is true, defaults are written into the new components; when false, each one's
        /// stored data is loaded. Registration by InitialData comes first in both cases.
        /// </summary>
        public SDOParamConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier, long parameterId, bool bSet)
            : base(null)
        {
            _devObjProvider = devObjProvider;
            _devObjIdentifier = devObjIdentifier;

            // Created here so that InitialData has a map to add to; the field is inherited.
            _subComponents = new Dictionary<string, IConfigurableComponent>();
            _parameterId = parameterId;
            // The trailing bool is true for Index and Subindex and false for Size and Line; the
            // other components take none.
            _index = new UInt16Component(
                new ConnectorParameterProvider(_devObjProvider, _devObjIdentifier, CONNECTOR_ID, _parameterId, "Index"),
                true);
            _subIndex = new ByteComponent(
                new ConnectorParameterProvider(_devObjProvider, _devObjIdentifier, CONNECTOR_ID, _parameterId,
                    "Subindex"), true);
            _sdoValue = new UInt32Component(
                new ConnectorParameterProvider(_devObjProvider, _devObjIdentifier, CONNECTOR_ID, _parameterId, "Value"));
            _size = new UInt16Component(
                new ConnectorParameterProvider(_devObjProvider, _devObjIdentifier, CONNECTOR_ID, _parameterId, "Size"),
                false);
            _abortIfError = new BoolComponent(new ConnectorParameterProvider(_devObjProvider, _devObjIdentifier,
                CONNECTOR_ID, _parameterId, "AbortIfError"));
            _jumpToLine = new BoolComponent(new ConnectorParameterProvider(_devObjProvider, _devObjIdentifier,
                CONNECTOR_ID, _parameterId, "JumpToLine"));
            _line = new UInt16Component(
                new ConnectorParameterProvider(_devObjProvider, _devObjIdentifier, CONNECTOR_ID, _parameterId, "Line"),
                false);
            _transition = new EnumComponent<TransEnum>(new ConnectorParameterProvider(_devObjProvider, _devObjIdentifier, CONNECTOR_ID, _parameterId, "Transition"));
            _completeAccess = new BoolComponent(new ConnectorParameterProvider(_devObjProvider, _devObjIdentifier,
                CONNECTOR_ID, _parameterId, "CompleteAccess"));

            InitialData();

            if (bSet)
            {
                SetDefaultValues();
            }
            else
            {
                // Loads every field in the order the fields were created.
                _index.LoadConfigData();
                _subIndex.LoadConfigData();
                _sdoValue.LoadConfigData();
                _size.LoadConfigData();
                _abortIfError.LoadConfigData();
                _jumpToLine.LoadConfigData();
                _line.LoadConfigData();
                _transition.LoadConfigData();
                _completeAccess.LoadConfigData();
            }
        }

        /// <summary>
        /// Keys match the provider member names. nameof gives "Index", "Size" and so on, while
        /// "Subindex" and "Value" are written literally because the properties are named SubIndex
        /// and SDOValue.
        /// </summary>
        private void InitialData()
        {
            InitProperty(_index, nameof(Index));
            InitProperty(_subIndex, "Subindex");
            InitProperty(_sdoValue, "Value");
            InitProperty(_size, nameof(Size));
            InitProperty(_abortIfError, nameof(AbortIfError));
            InitProperty(_jumpToLine, nameof(JumpToLine));
            InitProperty(_line, nameof(Line));
            InitProperty(_transition, nameof(Transition));
            InitProperty(_completeAccess, nameof(CompleteAccess));
        }

        /// <summary>
        /// Index, Value, Size and Line get 0x2710, which is 10000; subindex gets 0x64, which is
        /// 100. Every flag becomes true and transition becomes UNKNOWN.
        /// </summary>
        private void SetDefaultValues()
        {
            _index.Value = 0x2710;
            _subIndex.Value = 0x64;
            _sdoValue.Value = 0x2710;
            _size.Value = 0x2710;
            _abortIfError.Value = true;
            _jumpToLine.Value = true;
            _line.Value = 0x2710;
            _transition.Value = TransEnum.UNKNOWN;
            _completeAccess.Value = true;
        }

        /// <summary>
        /// Returns true and commits nothing in this class.
        /// </summary>
        public override bool CommitChange()
        {
            return true;
        }

        public long ParameterId
        {
            get { return _parameterId; }
        }

        /// <summary>
        /// Each property passes straight through to its sub-component's Value, with no range check
        /// here.
        /// </summary>
        public UInt16 Index
        {
            get { return _index.Value; }
            set { _index.Value = value; }
        }

        public Byte SubIndex
        {
            get { return _subIndex.Value; }
            set { _subIndex.Value = value; }
        }

        public UInt32 SDOValue
        {
            get { return _sdoValue.Value; }
            set { _sdoValue.Value = value; }
        }

        public UInt16 Size
        {
            get { return _size.Value; }
            set { _size.Value = value; }
        }

        public Boolean AbortIfError
        {
            get { return _abortIfError.Value; }
            set { _abortIfError.Value = value; }
        }

        public Boolean JumpToLine
        {
            get { return _jumpToLine.Value; }
            set { _jumpToLine.Value = value; }
        }

        public UInt16 Line
        {
            get { return _line.Value; }
            set { _line.Value = value; }
        }

        public TransEnum Transition
        {
            get { return _transition.Value; }
            set { _transition.Value = value; }
        }

        public Boolean CompleteAccess
        {
            get { return _completeAccess.Value; }
            set { _completeAccess.Value = value; }
        }

        /// <summary>
        /// Adds or overwrites, so a repeated name keeps the last component instead of throwing as
        /// Dictionary.Add would. The struct constraint fits every field type used here, TransEnum
        /// included.
        /// </summary>
        private void InitProperty<T>(IConfigurableComponent<T> property, string propertyName) where T : struct
        {
            if (_subComponents.ContainsKey(propertyName))
            {
                _subComponents[propertyName] = property;
            }
            else
            {
                _subComponents.Add(propertyName, property);
            }
        }
    }
}
