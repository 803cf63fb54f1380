/*
 * Wraps a J1939 parameter group so it can be edited in a property grid, and holds its signals,
 * optional transmission settings and consistency checks. Grid edits raise PropertyValueChanged,
 * and the handler writes each value into the model through the overridden setters. Those setters
 * write back into the grid only once it exists, and their equality guards stop the round trip from
 * repeating. The PropertyList getter builds the grid lazily and pushes TxSettings values into it
 * with change events suppressed. CheckConsistency reports signals outside the PG's bytes,
 * overlapping signals and, for transmitted PGs on the local device, duplicate PGs.
 */
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    [Serializable]
    public sealed class ConfigParameterGroup : ParameterGroup
    {
        /// <summary>
        /// Not serialized, so it is null after deserialization and after DeepCopy; the PropertyList
        /// getter rebuilds it on first access.
        /// </summary>
        [NonSerialized]
        private PropertyContainer _PropertyList;
        /// <summary>
        /// True only while the PropertyList getter copies TxSettings into the grid, so the change
        /// handler ignores those writes instead of storing them back into the model.
        /// </summary>
        private bool _bChangedEventsDisabled;
        private bool _bHideTxProperties;
        /// <summary>
        /// These IDs are the keys of the grid's properties and the cases of the change handler's
        /// switch.
        /// </summary>
        public const uint PGN_ID = 0;
        public const uint NAME_ID = 1;
        public const uint BYTESIZE_ID = 2;
        public const uint PRIORITY_ID = 3;
        public const uint DESCRIPTION_ID = 4;
        public const uint TRANSMISSIONMODE_ID = 5;
        public const uint CYCLETIMEFACTOR_ID = 6;
        public const uint DESTINATION_ID = 7;
        public const uint SOURCEADDRESS_ID = 8;
        private bool _isTxPg;
        private byte _bySourceAddress;

        public PropertyContainer PropertyList
        {
            get
            {
                if (_PropertyList == null) InitializeProperties();

                // TxSettings can be changed directly without passing through any grid-aware
                // setter, so its values are copied into the grid on every access.
                _bChangedEventsDisabled = true;

                if (TxSettings != null)
                {
                    _PropertyList[TRANSMISSIONMODE_ID].Value = TxSettings.TransmissionModeString;
                    _PropertyList[CYCLETIMEFACTOR_ID].Value = TxSettings.CycleTimeFactor;
                    _PropertyList[DESTINATION_ID].Value = TxSettings.byDestination;

                    // The cycle-time factor is editable only in CYCLIC mode.
                    _PropertyList[CYCLETIMEFACTOR_ID].IsReadOnly = TxSettings.Mode != TransmissionMode.CYCLIC;
                }

                _bChangedEventsDisabled = false;

                return _PropertyList;
            }
        }

        public TransmissionSettings TxSettings { get; set; }

        public bool HideTxProperties
        {
            get => _bHideTxProperties;
            set
            {
                // Reading PropertyList here builds the grid if needed, then shows or hides every
                // property in the transmission category: priority, destination, mode and
                // cycle-time factor.
                if (value != _bHideTxProperties)
                {
                    _bHideTxProperties = value;

                    foreach (CustomProperty property in PropertyList.Values)
                        if (property.Category == Strings.TransmissionCategory)
                            property.IsVisible = !_bHideTxProperties;
                }
            }
        }

        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Runs three checks in order: signal positions against the PG length, pairwise signal
        /// overlaps, then duplicate PGs. All errors are collected and returned rather than thrown.
        /// </summary>
        public List<IJ1939Error> CheckConsistency(int nProjectHandle, Guid objectGuid, bool showOnCompile, 
            List<ConfigParameterGroup> pgList, bool localDevice)
        {
            var errors = new List<IJ1939Error>();

            // check signals for out of range positions
            foreach (ConfigSignal signal in SignalList)
            {
                if (!CheckValidPosition(signal.Link.BitPos, signal.usBitSize, signal.bBigEndian))
                    errors.Add(new SignalOutOfPgMemoryError(nProjectHandle, objectGuid, showOnCompile, pgList, this, signal));
            }

            // check for overlapping signals
            errors.AddRange(CheckOverlappingSignals(nProjectHandle, objectGuid, showOnCompile, pgList));

            // Receive PGs and PGs of remote devices skip the duplicate check.
            if (!_isTxPg || !localDevice) return errors;

            // check for doubled PGs
            foreach (ConfigParameterGroup pg in pgList)
            {
                // A duplicate is a different enabled PG object in the list with the same PGN and
                // destination. At most one DoublePGError is added, however many duplicates exist.
                if (pg.Enabled && pg != this && pg.uiPGN == uiPGN && pg.TxSettings.byDestination == TxSettings.byDestination)
                {
                    errors.Add(new DoublePGError(nProjectHandle, objectGuid, showOnCompile, new List<ConfigParameterGroup>(pgList), this));
                    break;
                }
            }

            return errors;
        }

        /// <summary>
        /// Tests each pair once (j &gt; i). When i overlaps j, i is also recorded under j in the
        /// dictionary, so j's error later lists its earlier partners too. Example: A overlaps B and
        /// B overlaps C gives errors A:[B], B:[A, C], C:[B]. Signals with no overlap produce no
        /// error.
        /// </summary>
        private List<IJ1939Error> CheckOverlappingSignals(int nProjectHandle, Guid objectGuid, bool showOnCompile, List<ConfigParameterGroup> pgList)
        {
            var errors = new List<IJ1939Error>();
            var overlappingSignalDict = new Dictionary<ConfigSignal, List<ConfigSignal>>();

            for (int i = 0; i < SignalList.Count; ++i)
            {
                ConfigSignal signal = SignalList[i];

                List<ConfigSignal> overlappingSignals;
                // A signal's list is pre-filled only if an earlier signal overlapped it. A new
                // list is not stored, because the inner loop only looks up signals after i.
                if (!overlappingSignalDict.TryGetValue(signal, out overlappingSignals)) overlappingSignals = new List<ConfigSignal>();

                for (int j = i + 1; j < SignalList.Count; ++j)
                {
                    ConfigSignal overlappingSignal = SignalList[j];

                    if (signal.CheckForOverlapping(overlappingSignal))
                    {
                        List<ConfigSignal> overlappingSignalList;
                        if (!overlappingSignalDict.TryGetValue(overlappingSignal, out overlappingSignalList))
                        {
                            overlappingSignalList = new List<ConfigSignal>();
                            overlappingSignalDict.Add(overlappingSignal, overlappingSignalList);
                        }

                        overlappingSignalList.Add(signal);
                        overlappingSignals.Add(overlappingSignal);
                    }
                }

                if (overlappingSignals.Count > 0)
                    errors.Add(new OverlappingSignalError(nProjectHandle, objectGuid, showOnCompile, pgList, this, signal, overlappingSignals));
            }

            return errors;
        }

        /// <summary>
        /// Little-endian signals must start and end inside the PG. Example: usLength 8 gives 64
        /// bits, so position 60 with length 4 ends at bit 63 and passes, while length 5 ends at 64
        /// and fails. The clauses are ordered so that bitLength &gt; 0 is tested before the
        /// unsigned sum, which would otherwise wrap.
        /// </summary>
        private bool CheckValidPosition(uint bitPosition, uint bitLength, bool bigEndian)
        {
            int pgLengthBits = usLength * 8;

            if (bigEndian)
            {
                // For big-endian signals the length may not exceed the bit's byte start plus 8
                // minus its bit within the byte. Example: position 13 gives 8 + 8 - 5 = 11, so
                // lengths up to 11 pass.
                return bitPosition < pgLengthBits && !(((bitPosition / 8) * 8 + 8 - (bitPosition % 8)) < bitLength);
            }

            return pgLengthBits > 0
                && bitPosition < pgLengthBits
                && bitLength > 0
                && bitPosition + bitLength - 1 < pgLengthBits;
        }

        /// <summary>
        /// When false, CheckValidPgn accepts a new PGN only if its type matches the current one.
        /// </summary>
        public bool SupportOtherPgTypes { get; set; } = true;

        public List<ConfigSignal> SignalList { get; set; }

        /// <summary>
        /// The IsTxPg setter has already created TxSettings by the time this assignment replaces
        /// them with settings that set no destination.
        /// </summary>
        public ConfigParameterGroup(bool isTxPg)
            : base()
        {
            IsTxPg = isTxPg;

            SignalList = new List<ConfigSignal>();

            if (IsTxPg)
                TxSettings = new TransmissionSettings()
                {
                    Mode = TransmissionMode.CHANGE_OF_STATE,
                    CycleTimeFactor = 1
                };
        }

        /// <summary>
        /// Converts a plain ParameterGroup by copying its name, priority, description, PGN and
        /// length and by wrapping each signal in a ConfigSignal. The PGN is written straight into
        /// _PGN, bypassing the uiPGN override and its broadcast-destination reset. IsTxPg is
        /// assigned last, so any TxSettings its setter creates see the copied values; with txPg
        /// false, TxSettings stays null.
        /// </summary>
        public ConfigParameterGroup(bool txPg, ParameterGroup pg)
            : base()
        {
            sName = pg.sName;
            byPriority = pg.byPriority;
            sDescription = pg.sDescription;

            SignalList = new List<ConfigSignal>();
            foreach (Signal signal in pg.SignalList)
                SignalList.Add(new ConfigSignal(signal));

            _PGN.uiPgn = pg.uiPGN;
            usLength = pg.usLength;

            IsTxPg = txPg;
        }

        public ConfigParameterGroup DeepCopy()
        {
            // The copy drops the source's grid so its own grid is built on the next PropertyList
            // access. Only TxSettings and the signals are copied deeply.
            var deepCopy = MemberwiseClone() as ConfigParameterGroup;
            if (deepCopy != null)
            {
                deepCopy._PropertyList = null;
                deepCopy.TxSettings = TxSettings?.DeepCopy();
                deepCopy.SignalList = SignalList.Select(signal => signal.DeepCopy()).ToList();
            }

            return deepCopy;
        }

        public bool IsTxPg
        {
            get { return _isTxPg; }
            set
            {
                // Setting false leaves any existing TxSettings in place. Setting true creates them
                // only when absent, with destination 0xFF for broadcast PGs and 0 otherwise.
                if (value == _isTxPg) return;
                _isTxPg = value;

                if (IsTxPg && TxSettings == null)
                    TxSettings = new TransmissionSettings()
                    {
                        Mode = TransmissionMode.CHANGE_OF_STATE,
                        CycleTimeFactor = 1,
                        byDestination = Type == PGType.Broadcast ? (byte)0xFF : (byte)0
                    };
            }
        }

        /// <summary>
        /// Installed as the range-check delegate of the PGN property, so it receives the grid's
        /// boxed uint.
        /// </summary>
        private bool CheckValidPgn(object value)
        {
            if (SupportOtherPgTypes) return true;

            PGN newPGN = new PGN { uiPgn = (uint)value };
            return newPGN.Type == Type;
        }

        /// <summary>
        /// Builds the grid from the current values and subscribes the change handler. The source
        /// address is added only for receive PGs, and the transmission group only if TxSettings
        /// exists when the grid is built. Ranges are PGN 0..0x3FFFF (the 18-bit maximum), length
        /// 1..1785 bytes, source address 0..253 and priority 0..7.
        /// </summary>
        private void InitializeProperties()
        {
            _PropertyList = new PropertyContainer();
            _PropertyList.PropertyValueChanged += PropertyList_PropertyValueChanged;

            GenericCustomProperty pgnProperty = new GenericCustomProperty(PGN_ID, Strings.PGN, Strings.PGNDescription, Strings.GeneralCategory, uiPGN, typeof(uint));
            pgnProperty.SetRange(0, 0x3FFFF);
            pgnProperty.CheckRangeDelegate = CheckValidPgn;

            _PropertyList.Add(pgnProperty);

            _PropertyList.Add(new StringCustomProperty(NAME_ID, Strings.Name, Strings.PGNameDescription, Strings.GeneralCategory, sName));
            var descriptionProperty = new StringCustomProperty(DESCRIPTION_ID, Strings.Description, Strings.DescriptionDescription, Strings.GeneralCategory, sDescription);
            descriptionProperty.MultLineEditor = true;
            _PropertyList.Add(descriptionProperty);

            GenericCustomProperty sizeProperty = new GenericCustomProperty(BYTESIZE_ID, Strings.LengthBytes, Strings.ByteSizeDescription, Strings.GeneralCategory, usLength, typeof(ushort));
            sizeProperty.SetRange(1, 1785);
            _PropertyList.Add(sizeProperty);

            if (!IsTxPg)
            {
                GenericCustomProperty property = new GenericCustomProperty(SOURCEADDRESS_ID, Strings.SourceAddress, Strings.SourceAddressDescription, Strings.GeneralCategory, SourceAddress, typeof(byte));
                property.SetRange(0, 253);
                property.IsVisible = true;

                _PropertyList.Add(property);
            }

            if (TxSettings != null)
            {
                GenericCustomProperty priorityProperty = new GenericCustomProperty(PRIORITY_ID, Strings.Priority, Strings.PriorityDescription, Strings.TransmissionCategory, byPriority, typeof(byte));
                priorityProperty.SetRange(0, 7);
                priorityProperty.IsVisible = !HideTxProperties;
                _PropertyList.Add(priorityProperty);

                GenericCustomProperty destinationProperty = new GenericCustomProperty(DESTINATION_ID, Strings.DestinationAddress, Strings.DestinationAddressDescription, Strings.TransmissionCategory, TxSettings.byDestination, typeof(byte));
                destinationProperty.SetRange(0, 0xFF);
                // The destination is editable only for peer-to-peer PGs.
                destinationProperty.IsReadOnly = Type != PGType.P2P;
                destinationProperty.IsVisible = !HideTxProperties;
                _PropertyList.Add(destinationProperty);

                StringCustomProperty transmissionModeProperty = new StringCustomProperty(TRANSMISSIONMODE_ID, Strings.TransmissionMode, Strings.TransmissionModeDescription, Strings.TransmissionCategory, TxSettings.TransmissionModeString);
                transmissionModeProperty.SetDropDownStyle(new string[] { Strings.TransmissionModeCoS, Strings.TransmissionModeCyclic, Strings.TransmissionModeOnRequest, Strings.TransmissionModeTriggered }, false);
                transmissionModeProperty.IsVisible = !HideTxProperties;
                _PropertyList.Add(transmissionModeProperty);

                GenericCustomProperty cycleTimeProperty = new GenericCustomProperty(CYCLETIMEFACTOR_ID, Strings.CycleTimeFactor, Strings.CycleTimeFactorDescription, Strings.TransmissionCategory, TxSettings.CycleTimeFactor, typeof(uint));
                cycleTimeProperty.IsVisible = !HideTxProperties;

                if (TxSettings.Mode != TransmissionMode.CYCLIC)
                    cycleTimeProperty.IsReadOnly = true;

                _PropertyList.Add(cycleTimeProperty);
            }
        }

        /// <summary>
        /// Uses the bTxPG argument rather than IsTxPg. Disabled PGs are always None. On the local
        /// device, transmitted broadcast or P2P PGs are Output and received P2P PGs are Input. On
        /// remote devices, only transmitted broadcast PGs count as Input. Every other combination
        /// is None.
        /// </summary>
        public ChannelType IoChannelType(bool bLocalDevice, bool bTxPG)
        {
            if (!Enabled) return ChannelType.None;

            if (bLocalDevice)
            {
                if (bTxPG && (Type == PGType.Broadcast || Type == PGType.P2P))
                    return ChannelType.Output;
                if(!bTxPG && Type == PGType.P2P)
                    return ChannelType.Input;
            }
            else
            {
                if (bTxPG && Type == PGType.Broadcast)
                    return ChannelType.Input;
            }

            return ChannelType.None;
        }

        void PropertyList_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            // Returning early while the flag is set keeps the getter's refresh from writing grid
            // values back into TxSettings.
            CustomProperty property = e.ChangedProperty;
            if (_bChangedEventsDisabled) return;

            switch (property.Key)
            {
                case PGN_ID:
                    uiPGN = (uint)property.Value;
                    break;
                case NAME_ID:
                    sName = (string)property.Value;
                    break;
                case BYTESIZE_ID:
                    usLength = (ushort)property.Value;
                    break;
                case PRIORITY_ID:
                    byPriority = (byte)property.Value;
                    break;
                case DESCRIPTION_ID:
                    sDescription = (string)property.Value;
                    break;
                case TRANSMISSIONMODE_ID:
                    TxSettings.TransmissionModeString = (string)property.Value;
                    // Reading PropertyList here also refreshes the transmission values with events
                    // suppressed, before the cycle-time factor's read-only state is updated for
                    // the new mode.
                    PropertyList[CYCLETIMEFACTOR_ID].IsReadOnly = TxSettings.Mode != TransmissionMode.CYCLIC;
                    break;
                case CYCLETIMEFACTOR_ID:
                    TxSettings.CycleTimeFactor = (uint)property.Value;
                    break;
                case DESTINATION_ID:
                    TxSettings.byDestination = (byte)property.Value;
                    break;
                case SOURCEADDRESS_ID:
                    // Writes the field directly, so the grid is not written back.
                    _bySourceAddress = (byte)property.Value;
                    break;
            }
        }

        public override uint uiPGN
        {
            get { return base.uiPGN; }
            set
            {
                // When the handler calls this with the grid's value, the write back into the grid
                // raises the event again, and this guard ends that second pass.
                if (uiPGN == value) return;
                base.uiPGN = value;
                if (_PropertyList != null) _PropertyList[PGN_ID].Value = value;
                // A PGN of broadcast type forces destination 0xFF in both the settings and the
                // grid.
                if (TxSettings != null && Type == PGType.Broadcast)
                {
                    TxSettings.byDestination = 0xFF;
                    if (_PropertyList != null) _PropertyList[DESTINATION_ID].Value = (byte)0xFF;
                }
            }
        }

        public override string sName
        {
            get { return base.sName; }
            set
            {
                // Same pattern as uiPGN: the guard ends the handler round trip, and the grid is
                // updated only once built.
                if (sName == value) return;
                base.sName = value;
                if (_PropertyList != null) _PropertyList[NAME_ID].Value = value;
            }
        }

        public override string sDescription
        {
            get { return base.sDescription; }
            set
            {
                if (sDescription == value) return;
                base.sDescription = value;
                if (_PropertyList != null) _PropertyList[DESCRIPTION_ID].Value = value;
            }
        }

        public override ushort usLength
        {
            get { return base.usLength; }
            set
            {
                if (usLength == value) return;
                base.usLength = value;
                if (_PropertyList != null) _PropertyList[BYTESIZE_ID].Value = value;
            }
        }

        public override byte byPriority
        {
            get { return base.byPriority; }
            set
            {
                if (byPriority == value) return;
                base.byPriority = value;
                if (_PropertyList != null) _PropertyList[PRIORITY_ID].Value = value;
            }
        }

        public byte SourceAddress
        {
            get { return _bySourceAddress; }
            set
            {
                // Read by InitializeProperties only for receive PGs, when the grid is built.
                if (_bySourceAddress == value) return;
                _bySourceAddress = value;
                if (_PropertyList != null) _PropertyList[SOURCEADDRESS_ID].Value = value;
            }
        }
    }
}
