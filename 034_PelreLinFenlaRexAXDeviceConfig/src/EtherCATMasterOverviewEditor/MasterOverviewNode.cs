/*
 * Represents one row of the EtherCAT master overview tree table, backed by an
 * IECATMasterOverviewData object that holds the Optional, identification and alias values. The
 * node resolves each column index to its caption through the model, and answers GetValue,
 * IsEditable and SetValue by matching that caption case-insensitively. Offline, Optional,
 * EnableIdentification, Identification and Alias can be edited, and changes to all but
 * Identification trigger a duplicate-alias check over the model. Online, only Alias is written.
 * The disable state comes from the device object's own or inherited flag and blocks every edit.
 * IsDisableChanged and ValueChanged compare the node with fresh device data.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor
{    
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceCommunicationEditor;
    using PELTELOR.ElreVia.Ethercat;
    using PELTELOR.ElreVia.Utilities;
    using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls;
    using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Interfaces;
    using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Models;
    using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Views;
    using PelreLin.FenlaRex.AXDeviceConfig.Resources;
    using System;
    using System.Collections.Generic;
    using System.Drawing;        

    /// <summary>
    /// MasterOverviewNode.
    /// </summary>
    public class MasterOverviewNode : ITreeTableNode, IMasterOverviewNode, IOverviewData
    {
        private readonly LList<ITreeTableNode> _liChilds = new LList<ITreeTableNode>();
        private readonly Image _image;
        private readonly LList<byte> _liRequiredPorts = new LList<byte>();
        /// <summary>
        /// Column position whose header is redrawn when Optional changes; it is fixed rather than
        /// looked up by caption as TryGetColIndexByColName does.
        /// </summary>
        private const int ENABLE_IDENTIFICATION_COL_INDEX = 3;
        private MasterOverviewNode _parent;
        
        public EthercatMasterOverviewModel Model { get; }

        public string Name { get; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MasterOverviewNode"/> class.
        /// </summary>
        public MasterOverviewNode(MasterOverviewNode parent, IIoProvider ioProvider, Image image, IECATMasterOverviewData ecatMasterOverviewData, bool _isOnline, EthercatMasterOverviewModel _model, DIAEtherCATMasterOverviewEditor editor)
        {
            _image = image;
            Model = _model;
            Name = ecatMasterOverviewData == null ? string.Empty : ecatMasterOverviewData.Name;
            if (ecatMasterOverviewData != null && !string.IsNullOrEmpty(ecatMasterOverviewData.Address))
            {
                Address = ecatMasterOverviewData.Address;
            }            
            // State and Crc start empty and are only changed through their internal setters;
            // GetValue returns them for the State and CRC columns.
            State = string.Empty;
            Crc = string.Empty;
            MetaObject = ecatMasterOverviewData != null ? ecatMasterOverviewData.MetaObject : null;
            // Disable is computed once here, and no setter exists, so later changes to the device
            // object are only seen through IsDisableChanged.
            Disable = GetDisable(MetaObject);
            EcatMasterOverviewData = ecatMasterOverviewData;
            // When the data object raises OnOptionalChanged, the handler redraws the header of
            // column ENABLE_IDENTIFICATION_COL_INDEX.
            EcatMasterOverviewData.OnOptionalChanged += OnOptionalChanged;
            IsOnline = _isOnline;
            Ioprovider = ioProvider;
            // Assigning Parent also appends this node to the parent's child list, which is what
            // makes it appear under that parent.
            Parent = parent;
            Editor = editor;
        }

        public IECATMasterOverviewData EcatMasterOverviewData { get; }

        private bool IsOnline { get; }

        internal IIoProvider Ioprovider { get; set; }
        
        internal LList<byte> RequiredPorts
        {
            get { return _liRequiredPorts; }            
        }

        public String Address { get; set; }

        internal string State { get; set; }

        internal string Crc { get; set; }

        public DIAEtherCATMasterOverviewEditor Editor { get; }

        public bool Optional
        {
            // These four properties delegate straight to the data object, so values are stored
            // there and not in the node.
            get => EcatMasterOverviewData.Optional;
            set => EcatMasterOverviewData.Optional = value;
        }

        public bool EnableIdentification
        {
            get => EcatMasterOverviewData.EnableIdentification;
            set => EcatMasterOverviewData.EnableIdentification = value;
        }

        public Identifications Identification
        {
            get => EcatMasterOverviewData.Identification;
            set => EcatMasterOverviewData.Identification = value;
        }

        public decimal Alias
        {
            get => EcatMasterOverviewData.Alias; 
            set => EcatMasterOverviewData.Alias = value;
        }
        
        internal ICollection<Identifications> IdentificationCollection { get; set; }

        public int ChildCount
        {
            get { return _liChilds.Count; }
        }

        public bool HasChildren
        {
            get { return _liChilds.Count > 0; }
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
            set
            {
                // Every non-null assignment appends this node to that parent's children, and
                // nothing removes it from an earlier parent. A parent that is not a
                // MasterOverviewNode is stored as null.
                _parent = value as MasterOverviewNode;
                if (_parent != null)
                {
                    _parent._liChilds.Add(this);
                }
            }
        }

        public IMetaObject MetaObject { get; }
        
        public bool Disable { get; }

        public bool DuplicateAlias { get; set; }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _liChilds[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _liChilds.IndexOf(node);
        }

        public object GetValue(int nColumnIndex)
        {
            // Cells are found by caption text, not by position, so column order in the model can
            // change without affecting this lookup.
            string colName = Model.GetColumnName(nColumnIndex);

            return GetValue(colName);
        }
        private object GetValue(string colName)
        {
            if (Resource.ECAT_OVERVIEW_NAME_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                // The Name column returns an icon-and-label cell. Columns with no matching caption
                // fall through to an empty string.
                return new IconLabelTreeTableViewCellData(_image, Name);
            }
            if (Resource.ECAT_OVERVIEW_ADDRESS_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                return Address;
            }
            if (Resource.ECAT_OVERVIEW_OPTIONAL_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                return Optional;
            }
            if (Resource.ECAT_OVERVIEW_ENABLE_IDENTIFICATION_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                return EnableIdentification;
            }
            if (Resource.ECAT_OVERVIEW_IDENTIFICATION_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                return Identification;
            }
            if (Resource.ECAT_OVERVIEW_ALIAS_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                return Alias;
            }
            if (Resource.ECAT_OVERVIEW_STATE_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                return State;
            }
            if (Resource.ECAT_OVERVIEW_CRC_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                return Crc;
            }
            return string.Empty;
        }

        public bool IsEditable(int nColumnIndex)
        {

            // A disabled device makes every column read-only, whatever the per-column rules below
            // say.
            if(Disable) return false;

            string colName = Model.GetColumnName(nColumnIndex);

            return IsEditable(colName);
        }

        private bool IsEditable(string colName)
        {
            if (Resource.ECAT_OVERVIEW_OPTIONAL_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                // Optional can be edited only for auto-configured data, and only while offline.
                if (!EcatMasterOverviewData.IsAutoConfig)
                {
                    return false;
                }
                return !IsOnline;                
            }
            if (Resource.ECAT_OVERVIEW_ENABLE_IDENTIFICATION_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                // Turning Optional on locks EnableIdentification; when Optional is off it is
                // editable offline.
                if (EcatMasterOverviewData.Optional)
                {
                    return false;
                }
                return !IsOnline;
            }
            if (Resource.ECAT_OVERVIEW_IDENTIFICATION_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                return IsIdentificationEditable();
            }
            if (Resource.ECAT_OVERVIEW_ALIAS_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                return IsAliasEditable();
            }
            
            return false;
        }

        private bool IsAliasEditable()
        {
            // Offline, Alias needs Identification to be editable first. For example, with Optional
            // false and EnableIdentification false, Identification is locked, so Alias is too.
            // Online, this gate is skipped.
            if (!IsOnline && !IsEditable(Resource.ECAT_OVERVIEW_IDENTIFICATION_CAPTION))
            {
                return false;
            }
            object idValObj = GetValue(Resource.ECAT_OVERVIEW_IDENTIFICATION_CAPTION);
            if (idValObj is Identifications)
            {
                Identifications identification = (Identifications)idValObj;
                // Only the StationAlias, ExplicitDevice and DataWord identification modes make the
                // alias value meaningful to edit.
                return identification.Equals(Identifications.StationAlias) || identification.Equals(Identifications.ExplicitDevice) || identification.Equals(Identifications.DataWord);
            }
            return false;
        }
        
        private bool IsIdentificationEditable()
        {
            // Identification is editable offline only, and only when Optional or
            // EnableIdentification is true.
            if (IsOnline)
            {
                return false;
            }            
            object optionalValObj = GetValue(Resource.ECAT_OVERVIEW_OPTIONAL_CAPTION);
            if (optionalValObj is bool)
            {
                bool optionalValue = (bool)optionalValObj;
                object idEnabledValObj = GetValue(Resource.ECAT_OVERVIEW_ENABLE_IDENTIFICATION_CAPTION);
                if (idEnabledValObj is bool)
                {
                    bool enableIdentification = (bool)idEnabledValObj;
                    return optionalValue || enableIdentification;
                }
            }
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (IsOnline)
            {
                SetOnlineValue(nColumnIndex, value);
            }
            else
            {
                SetOfflineValue(nColumnIndex, value);
            }

            // The change is raised even when the value had the wrong type and nothing was stored.
            Model.RaiseChanged(this);
        }

        private void SetOfflineValue(int nColumnIndex, object value)
        {
            string colName = Model.GetColumnName(nColumnIndex);
            if (Resource.ECAT_OVERVIEW_OPTIONAL_CAPTION.Equals(colName,StringComparison.InvariantCultureIgnoreCase))
            {
                if (value is bool)
                {
                    bool newValue = (bool)value;
                    Optional = newValue;
                    // Optional and EnableIdentification can change which rows take part in alias
                    // checks, so the model rechecks the whole alias column. If no column carries
                    // the alias caption, no check runs.
                    CheckDuplicatedAlias();
                }
                return;
            }
            if (Resource.ECAT_OVERVIEW_ENABLE_IDENTIFICATION_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (value is bool)
                {
                    bool newValue = (bool)value;
                    EnableIdentification = newValue;
                    CheckDuplicatedAlias();
                }
                return;
            }
            if (Resource.ECAT_OVERVIEW_IDENTIFICATION_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                // Changing Identification does not trigger a duplicate-alias check.
                SetIdentificationValue(value);
                return;
            }
            if (Resource.ECAT_OVERVIEW_ALIAS_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (value is decimal)
                {
                    decimal newValue = (decimal)value;
                    Alias = newValue;
                    CheckDuplicatedAlias();
                }
                return;
            }
        }

        private void CheckDuplicatedAlias()
        {
            int aliasColIndex;
            if (TryGetColIndexByColName(Resource.ECAT_OVERVIEW_ALIAS_CAPTION, out aliasColIndex))
            {
                Model.CheckDuplicatedAlias(aliasColIndex);
            }
        }

        private bool TryGetColIndexByColName(string name,out int index)
        {
            index = -1;
            // Returns the first column whose caption matches, case-insensitively; otherwise the
            // index stays -1 and the result is false.
            for (int i=0;i<Model.ColumnCount;i++)
            {
                if(Model.GetColumnName(i).Equals(name, StringComparison.InvariantCultureIgnoreCase))
                {
                    index = i;
                    return true;
                }
            }
            return false;
        }
        
        private void SetIdentificationValue(object value)
        {
            if (value is int)
            {
                int newIndex = (int)value;
                IList<Identifications> sourceList = EcatMasterOverviewData.IdentificationList;
                // An int value is taken as a position in IdentificationList, and positions at or
                // beyond Count are ignored.
                if (sourceList.Count > newIndex)
                {
                    Identification = sourceList[newIndex];
                }
            }
            else
            {
                Identifications id;
                // Any other value is parsed through its text, either as a member name such as
                // "StationAlias" or as a numeric string. Text that does not parse leaves
                // Identification unchanged.
                if (Enum.TryParse(value.ToString(), out id))
                {
                    Identification = id;
                }
            }
        }

        private void SetOnlineValue(int nColumnIndex, object value)
        {
            string colName = Model.GetColumnName(nColumnIndex);
            // Online, only a decimal Alias is accepted, and no duplicate-alias check follows it.
            if (Resource.ECAT_OVERVIEW_ALIAS_CAPTION.Equals(colName, StringComparison.InvariantCultureIgnoreCase) && value is decimal)
            {
                decimal newValue = (decimal)value;
                Alias = newValue;                
            }
        }

        /// <summary>
        /// Does nothing, so child order always stays in insertion order.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
                       
        }

        internal bool IsDisableChanged(IObject devObj)
        {

            // Returns true when the disable state computed from the given object's meta object
            // differs from the one captured at construction.
            return GetDisable(devObj.MetaObject).Equals(Disable) == false;
        }

        private bool GetDisable(IMetaObject metaObject)
        {
            if (metaObject == null || metaObject.Object == null)
                return false;

            // IDeviceObject13 is tested first so that its inherited disable flag also counts;
            // plain IDeviceObject supplies only its own flag.
            if (metaObject.Object is IDeviceObject13 nextDevObject13)
                return nextDevObject13.Disable || nextDevObject13.InheritedDisable;

            if (metaObject.Object is IDeviceObject nextDevObject)
                return nextDevObject.Disable;

            return false;
        }

        internal bool ValueChanged(IDeviceObject connectorMasterDevObj, IMetaObject metaObject)
        {
            // Builds fresh overview data from the device and relies on that type's Equals; returns
            // true when the stored data no longer matches.
            return new ECATMasterOverviewData(connectorMasterDevObj, metaObject, Editor).Equals(EcatMasterOverviewData) == false;
        }

        private void OnOptionalChanged(object sender, EventArgs e)
        {
            // Only the checkbox tree-table view supports the header redraw, so any other view
            // makes the handler return without action.
            if(!(Model.View is DIATreeTableView<PELTELOR.ElreVia.Controls.Controls.CheckBoxTreeTableViewRenderer, PELTELOR.ElreVia.Controls.Controls.CheckBoxTreeTableViewEditor> view))
            {
                return;
            }
            view.RaiseDrawColumnHeader(Model, ENABLE_IDENTIFICATION_COL_INDEX);
        }
    }
}
