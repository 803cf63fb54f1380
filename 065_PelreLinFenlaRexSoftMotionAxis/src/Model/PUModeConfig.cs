using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Common.Logger;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent.Exceptions;
using System;
using System.Globalization;
using System.Linq;

namespace PelreLin.FenlaRex.SoftMotionAxis.Model
{
    /// <summary>
    /// PO mode config
    /// </summary>
    public class PUModeConfig : IModeConfig, IDisposable
    {
        /// <summary>
        /// Connector context
        /// </summary>
        private readonly IConnectorContext _connectorContext;
        /// <summary>
        /// Device object identifier
        /// </summary>
        private readonly string _devObjIdentifier;
        /// <summary>
        /// Axis0's mode sdo index
        /// </summary>
        private readonly ushort AXIS0_MODE_INDEX = 0x2000;
        /// <summary>
        /// Axis0's mode sdo sub index
        /// </summary>
        private readonly byte AXIS0_MODE_SUBINDEX = 0x6;
        /// <summary>
        /// Axis1's mode sdo index
        /// </summary>
        private readonly ushort AXIS1_MODE_INDEX = 0x2800;
        /// <summary>
        /// Axis1's mode sdo sub index
        /// </summary>
        private readonly byte AXIS1_MODE_SUBINDEX = 0x6;
        /// <summary>
        /// Axis0's mode sdo OD name
        /// </summary>
        private readonly string AXIS0_MODE_OD_NAME = "Axis0 DIQ Function DQAB";
        /// <summary>
        /// Axis1's mode sdo OD name
        /// </summary>
        private readonly string AXIS1_MODE_OD_NAME = "Axis1 DIQ Function DQAB";
        /// <summary>
        /// The mode index
        /// </summary>
        private readonly ushort _modeIndex;
        /// <summary>
        /// The mode sub index
        /// </summary>
        private readonly byte _modeSubIndex;
        /// <summary>
        /// The mode OD name
        /// </summary>
        private readonly string _modeODName;
        /// <summary>
        /// Bit size
        /// </summary>
        private readonly ushort BIT_SIZE = 8;
        /// <summary>
        /// Connector id
        /// </summary>
        private readonly int CONNECTOR_ID = 1;
        /// <summary>
        /// Axis0 index
        /// </summary>
        private readonly int AXIS0_INDEX = 0;
        /// <summary>
        /// Axis1 index
        /// </summary>
        private readonly int AXIS1_INDEX = 1;
        /// <summary>
        /// Indicates whether PO mode config was modified
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// Mode sdo, sdo 0
        /// </summary>
        protected SDOParamConfig _modeSDO;
        /// <summary>
        /// Output setting
        /// </summary>
        private OutputModeType _poModeType;
        /// <summary>
        /// The number of SDO, sdo 1
        /// </summary>
        protected UInt16Component _numOfSDO;

        public PUModeConfig(IConnectorContext connectorContext, string devObjIdentifier)
        {
            if (connectorContext == null)
            {
                // With a null context every field keeps its default and nothing is loaded.
                // LoadData returns early in the same case.
                return;
            }

            IDeviceObject parent = connectorContext.GetDevice(false);
            var psNode = APEnvironment.PSHelper.FindNode(parent.MetaObject.ObjectGuid);
            // The PS node index picks the axis entry, e.g. index 1 gives 0x2800 sub 6.
            if(psNode.Index == AXIS0_INDEX)
            {
                _modeIndex = AXIS0_MODE_INDEX;
                _modeSubIndex = AXIS0_MODE_SUBINDEX;
                _modeODName = AXIS0_MODE_OD_NAME;
            }
            else if (psNode.Index == AXIS1_INDEX)
            {
                _modeIndex = AXIS1_MODE_INDEX;
                _modeSubIndex = AXIS1_MODE_SUBINDEX;
                _modeODName = AXIS1_MODE_OD_NAME;
            }
            else
            {
                // Any other node index leaves index and sub index at 0 and the OD name null.
                _modeIndex = 0;
                _modeSubIndex = 0;
            }

            _connectorContext = connectorContext;
            _devObjIdentifier = devObjIdentifier;  
            _numOfSDO = new UInt16Component(new ConnectorParameterProvider(_connectorContext.ParentDevObjProvider, null, Constants.DRIVE_CONNECTOR_ID, Constants.NUMBER_OF_SDO_ID, null), false);
            _numOfSDO.LoadConfigData();
            LoadData();
        }

        /// <summary>
        /// Load all key parameters
        /// </summary>
        public void LoadData()
        {
            if(_connectorContext == null)
            {
                return;
            }

            // Only the first child connector with id 1 is read, because every path inside returns.
            foreach (IConnector connector in _connectorContext.ParentDevObjProvider.GetDeviceObjectToRead(_devObjIdentifier, true).Connectors)
            {
                if (connector.ConnectorId == CONNECTOR_ID)
                {
                    if (connector.ConnectorRole.Equals(ConnectorRole.Child))
                    {
                        // Without the SDO start parameter the mode keeps its current value and
                        // _modeSDO stays null.
                        if (!connector.HostParameterSet.Contains(Constants.SDO_START_ID))
                        {
                            return;
                        }

                        // Sorted descending so that First() takes the highest parameter id when
                        // several entries share this index and sub index.
                        var modeParams = from pid in SDOUtility.GetParameterIds(connector, _modeIndex, _modeSubIndex) orderby pid descending select pid;
                        if (!modeParams.Any())
                        {
                            // With no entry, the mode reads as AB and _modeSDO stays null, so the
                            // next dirty save creates the entry.
                            _poModeType = OutputModeType.AB;
                            return;
                        }

                        _modeSDO = new SDOParamConfig(_connectorContext.ParentDevObjProvider, null, modeParams.First(), false);
                        // The byte is read as sbyte, so a stored 0xFF becomes "-1" rather than
                        // "255". Enum.Parse accepts any numeric string, so a value with no named
                        // member still gives an OutputModeType instead of throwing.
                        string data = ((sbyte)_modeSDO.SDOValue).ToString(CultureInfo.InvariantCulture);
                        _poModeType = (OutputModeType)Enum.Parse(typeof(OutputModeType), data);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Save data
        /// </summary>
        public void Save()
        {
            // The count is reloaded before updating, so the increment starts from the total stored
            // now rather than the one read at construction.
            _numOfSDO.LoadConfigData();
            UpdateSDOs();
        }

        /// <summary>
        /// Update SDOs
        /// </summary>
        public void UpdateSDOs()
        {
            // A save writes nothing unless the mode changed or ForceProjectDirty was called since
            // the last write.
            if (!_isDirty)
            {
                return;
            }

            // Add sdo 0 of PO DIQ mode
            if (_modeSDO == null)
            {
                // Create parameter
                long parameterId = Utility.AddParameter(_connectorContext.ParentDevObjProvider, _modeODName, Constants.SDO_STRUCT_TYPE,
                    Constants.PARAMETER_SECTION_NAME, AccessRight.Read, AccessRight.ReadWrite);
                // Create mode sdo
                _modeSDO = Utility.CreateSDO(_connectorContext.ParentDevObjProvider, parameterId, _modeIndex, _modeSubIndex,
                    (uint)_poModeType, BIT_SIZE, false, false, 0, TransEnum.PS, false);
                // Update number of sdo
                NumOfSDO = (ushort)(_numOfSDO.Value + 1);
            }
            // Only the first byte of the enum's Int32 is kept, to match the 8-bit size. On a
            // little-endian machine that is the low byte, e.g. 2 gives {2,0,0,0} and stores 2.
            _modeSDO.SDOValue = BitConverter.GetBytes(Convert.ToInt32(_poModeType, CultureInfo.InvariantCulture))[0];
            _isDirty = false;
        }

        /// <summary>
        /// Forces the project dirty. This method is useful when you whant to update the project settings without changing data.
        /// </summary>
        protected void ForceProjectDirty()
        {
            _connectorContext.GetDevice(true);
            _isDirty = true;
        }

        #region properties
        /// <summary>
        /// Gets or sets the setting of PO DIQ Mode
        /// </summary>
        public OutputModeType PoModeType
        {
            get { return _poModeType; }
            set
            {
                // Assigning the current value leaves the dirty flag unchanged.
                if (_poModeType != value)
                {
                    _poModeType = value;
                    ForceProjectDirty();
                }
            }
        }

        /// <summary>
        /// Number of SDOs
        /// </summary>
        public ushort NumOfSDO
        {
            get { return _numOfSDO.Value; }
            set { _numOfSDO.Value = value; }
        }

        /// <summary>
        /// Tooltip for output mode
        /// </summary>
        public string PoModeTypeTooltip
        {
            get { return _poModeType.ToString(); }
        }

        /// <summary>
        /// Axis name
        /// </summary>
        public string AxisName
        {
            get { return "Common"; }
        }
        #endregion

        #region dispose
        /// <summary>
        /// To detect redundant calls
        /// </summary>
        private bool _isDisposed = false;

        /// <summary>
        /// Dispose all key parameters
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Both references are cleared after disposal, and _isDisposed makes later
                    // calls do nothing.
                    _modeSDO?.Dispose();
                    _numOfSDO?.Dispose();
                    _numOfSDO = null;
                    _modeSDO = null;
                }

                _isDisposed = true;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
