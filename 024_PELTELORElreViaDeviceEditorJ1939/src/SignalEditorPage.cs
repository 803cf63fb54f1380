/*
 * Edits the J1939 parameter groups and their signals for one connector, either the transmit or the
 * receive side as chosen in the constructor, as a tree of groups with signals beneath them and a
 * property grid for the selection. Reload copies the groups from the connector into the helper's
 * list and rebuilds the tree model, edits change that list and set a changed flag, and Save writes
 * the list back only when that flag is set. Parameter changes from the editor frame mark the page
 * for reload. Groups and signals come in through the add dialogs or the J1939 clipboard, and both
 * paths end in the same add routines.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceIdentification.DINameCache;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObjectAccess;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.UIService;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
	public partial class SignalEditorPage : EditorPageBase, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IHasAssociatedOnlineHelpTopic2, IHasAssociatedOnlineHelpTopic, IVisibleEditor, ICommands
	{
		/// <summary>
		/// Holds the working list of parameter groups that the tree shows and that Save writes
		/// back.
		/// </summary>
		private readonly J1939PGConfigHelper _PGHelper = null;
		private IConnectorEditor _editor = null;
        /// <summary>
        /// Fixed at construction; it picks the page name, the help topic, the dialogs' mode and
        /// which parameter ids cause a reload.
        /// </summary>
        private readonly bool _bTxSignals = false;
		/// <summary>
		/// Replaced on every ReloadPgList, so nodes from an earlier model are not valid after a
		/// reload.
		/// </summary>
		private ConfigPGSelectModel _model;

		/// <summary>
		/// Starts true so the first Reload loads from the connector.
		/// </summary>
		private bool _bNeedsReload = true;
		/// <summary>
		/// While true, SetProjectChange does nothing, so rebuilding the tree does not count as an
		/// edit.
		/// </summary>
		private bool _bReloadActive = false;
		/// <summary>
		/// While true, _ehParameterChanged ignores events, so the page's own Save does not schedule
		/// a reload.
		/// </summary>
		private bool _bSaveActive = false;
		private bool _bChanged = false;
		private bool _bLocalDevice = false;
		private bool _bIsOnline = false;
		private bool _bIsVisible = false;
		/// <summary>
		/// Encoded group and signal index (see EncodePosition); UInt32.MaxValue means nothing is
		/// selected.
		/// </summary>
		private uint _editorPagePosition = UInt32.MaxValue;

        public SignalEditorPage(bool TxSignals)
		{
			// erzeugt die Controls auf der Form
			InitializeComponent();
            _bTxSignals = TxSignals;
			// Initial state only; UpdateButtons sets it from the selection when that changes.
			_btAddSignal.Enabled = true;
			// PG-Editor initialisieren
			_PGHelper = new J1939PGConfigHelper(_bTxSignals);
		}

		public int ConnectorId
		{
			// SetEditor must have supplied an editor before this is read.
			get { return _editor.ConnectorId; }
		}

		#region event handler

		private void _propertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			// Resorting is based on the first selected node only, and only when that node has a
			// parent, which is the signal case.
			if (_PGList.SelectedNodes.Count > 0)
			{

				// Properties that are not CustomPropertyDescriptor instances fail this cast with
				// an exception; a descriptor with no Property gives null and skips the sort.
				CustomProperty prop = ((CustomPropertyDescriptor)e.ChangedItem.PropertyDescriptor)?.Property;
				/* since we have to sort the signal after pnumber is set,
				 * we need to check if we need to sort the signals
				 */
				if (prop!=null &&
					(prop.Key == 4u
					|| prop.Key == 3u))
				{
					// A change to the property with key 3 or 4 resorts the parent group's signals
					// by bit position.
					var signalNode = _PGList.GetModelNode(_PGList.SelectedNodes[0]);
					if (signalNode.Parent != null)
					{
						_model.Sort(signalNode.Parent, true, new SignalBitPositionComparer());
					}
				}
			}
			foreach (TreeTableViewNode node in _PGList.SelectedNodes)
			{
				// update nodes
				int index = -1;
				// Top-level nodes have no parent, so they are reported with index -1.
				ITreeTableNode model = _PGList.GetModelNode(node);
				if (model.Parent != null)
				{
					index = model.Parent.GetIndex(model);
				}
				_model.RaiseChanged(new TreeTableModelEventArgs(model.Parent, index, model));
			}
			_propertyGrid.Refresh();
			// Runs even when nothing was selected, so any grid edit marks the page changed.
			SetProjectChange();
		}

		#endregion

		#region helper functions

        private void SetPropertyGrid(TreeTableViewNode node) 
		{
			// Other node types leave the grid showing its previous object.
			ITreeTableNode tttn = _PGList.GetModelNode(node);

			if (tttn is ConfigPGNode) {
				_propertyGrid.SelectedObject = (tttn as ConfigPGNode).ItemData.PropertyList;
			}
			else if (tttn is ConfigSignalNode) {
				_propertyGrid.SelectedObject = (tttn as ConfigSignalNode).ItemData.PropertyList;
			}
        }
		#endregion

		#region IEditorPage Members

		internal void SetEditor(IConnectorEditor editor)
		{
			// Passing null detaches the handler from the current frame; a non-null editor
			// subscribes and reads whether the device is local.
			if (editor == null && _editor != null)
			{
                _editor.ConnectorEditorFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
				_editor = null;
			}
			else
			{
				_editor = editor;
				if (_editor != null)
				{
					_editor.ConnectorEditorFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
                    _bLocalDevice = J1939Helper.IsLocalDevice(
						_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false)
					);
				}
			}
		}

		private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			// The page's own Save is running, so this change came from here.
			if (_bSaveActive)
				return;

			// A local-device switch changes which group types are allowed, so the helper is told
			// and the tree is rebuilt at once, not deferred.
			if (e.Parameter.Id == J1939Constants.ECU_LOCALDEVICE)
			{
				IConverterFromIEC cvt = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
				SetProjectChange();
				_bLocalDevice = cvt.GetBoolean(e.Parameter.Value);
				_PGHelper.OnLocalDeviceChanged(_editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true));
				ReloadPgList();
			}
			else if (_bTxSignals)
			{
				// Transmit pages react only to ids from FIRST_TXPG_OFFLINE_ID up to but not
				// including FIRST_RXPG_OFFLINE_ID; receive pages react to ids from
				// FIRST_RXPG_OFFLINE_ID up. In both, ids where (Id - 3) % 4 is 0 are ignored: 7
				// gives 0 and is skipped, 8 gives 1 and sets the flag.
				if (e.Parameter.Id < J1939Constants.FIRST_TXPG_OFFLINE_ID ||
                    e.Parameter.Id >= J1939Constants.FIRST_RXPG_OFFLINE_ID ||
					((e.Parameter.Id - 3) % 4) == 0
					)
					return;
			}
			else
			{
				if (e.Parameter.Id < J1939Constants.FIRST_RXPG_OFFLINE_ID ||
					((e.Parameter.Id - 3) % 4) == 0
					)
					return;
			}
			// Only flags the page; the data is reloaded on the next Reload call.
			_bNeedsReload = true;
		}

		#endregion

		#region IEditorPageAppearance Members

		public override string PageName
		{
			get { return _bTxSignals ? Strings.DeviceTxSignalsPageName : Strings.DeviceRxSignalsPageName; }
		}

		public override byte EditorPageSelectionIdentifier
		{
			// 1 for transmit and 2 for receive.
			get { return (byte)(_bTxSignals ? 1 : 2); }
		}

		internal static bool DecodePosition(uint editorPosition, out ushort pgIndex, out ushort signalIndex)
		{
			// Upper 16 bits are the group index, lower 16 the signal index; 0x00020005 decodes to
			// group 2, signal 5.
			pgIndex = (ushort)(editorPosition >> 16);
			signalIndex = (ushort)(editorPosition & 0xffff);
			return true;
		}

		internal static uint EncodePosition(ushort pgIndex, ushort signalIndex)
		{
			// Group 2, signal 5 gives (2 << 16) + 5 = 131077; 65535 in either half means none.
			return (((uint)pgIndex) << 16) + (signalIndex & 0xffffu);
		}

		internal static uint EncodePosition(List<ConfigParameterGroup> parameterGroups, ConfigParameterGroup pg, ConfigSignal signal)
		{
			// A missing group or signal makes IndexOf return -1, which the unchecked ushort cast
			// turns into 65535, the same none value as a null argument.
			int pgIndex = (pg != null) ? parameterGroups.IndexOf(pg) : UInt16.MaxValue;
			int signalIndex = ((signal != null) && (pg != null)) ? pg.SignalList.IndexOf(signal) : UInt16.MaxValue;
			return EncodePosition((ushort)pgIndex, (ushort)signalIndex);
		}

		public override uint EditorPagePosition
		{
			get
			{
				ushort pgIndex = UInt16.MaxValue;
				ushort signalIndex = UInt16.MaxValue;
				// Only the first selected node is encoded; a selected group leaves signalIndex at
				// none.
				TreeTableViewNode selectedNode = ((_PGList.SelectedNodes.Count > 0) ? _PGList.SelectedNodes[0] : null);
				if (selectedNode != null)
				{
					ITreeTableNode model = _PGList.GetModelNode(selectedNode);
					if (model is ConfigPGNode)
					{
						// Indexes come from the view's node order, which the setter uses to find
						// the node again.
						pgIndex = (ushort)_PGList.Nodes.IndexOf(selectedNode);
					}
					else if (model is ConfigSignalNode)
					{
						TreeTableViewNode pgNode = selectedNode.Parent;
						pgIndex = (ushort)_PGList.Nodes.IndexOf(pgNode);
						signalIndex = (ushort)pgNode.Nodes.IndexOf(selectedNode);
					}
				}
				_editorPagePosition = EncodePosition(pgIndex, signalIndex);
				return _editorPagePosition;
			}
			set
			{
				_editorPagePosition = value;
				if (_PGList == null)
					return;

				// Clears every selection first so that only the restored node ends up selected.
				while (_PGList.SelectedNodes.Count > 0)
					_PGList.SelectedNodes[0].Selected = false;

				if (DecodePosition(_editorPagePosition, out ushort pgIndex, out ushort signalIndex))
				{
					// An index past the current node count restores no selection instead of
					// failing.
					if (pgIndex < UInt16.MaxValue && pgIndex < _PGList.Nodes.Count)
					{
						TreeTableViewNode pgNode = _PGList.Nodes[pgIndex];
						if (signalIndex < UInt16.MaxValue)
						{
							// Expands the group so that its signal nodes exist in the view before
							// one is selected.
							pgNode.Expand();
							if (signalIndex < pgNode.Nodes.Count)
								pgNode.Nodes[signalIndex].Selected = true;
						}
						else
						{
							pgNode.Selected = true;
						}
						_PGList.Focus();
					}
				}
			}
		}

		public string PageIdentifier { get { return this.GetType().Name; } }

		#region IEditorPageAppearance2 Members

		public bool HasOnlineMode
		{
			get { return false; }
		}

		#endregion

		#region IEditorPageAppearance3 Members

		public IList<Control> OnlineModeExcludeList
		{
			get
			{
				return new List<Control>() { _PGList, _propertyGrid};
			}
		}
		#endregion

		public bool IsOnline
		{
			get
			{
				return _bIsOnline;
			}
			set
			{
				if (_bIsOnline != value)
				{
					_bIsOnline = value;
					// Going online makes both the grid and the tree read-only.
					_propertyGrid.ReadOnly = _bIsOnline;
					_propertyGrid.Refresh();
					UpdateButtons();
					_PGList.ReadOnly = _bIsOnline;
					// Each top-level node is reported as changed so the tree redraws its rows in
					// the new mode.
					var child = _PGList.Model.Sentinel;
					for (int i = 0; i < child.ChildCount; i++)
					{
						var child_1 = child.GetChild(i);
						_PGList.Model.RaiseChanged(new TreeTableModelEventArgs(child_1.Parent, -1, child_1));
					}
				}
			}
		}

		public void Reload()
		{
			if (_bNeedsReload)
			{
				_bNeedsReload = false;
				_bReloadActive = true;
				// The connector is fetched with false here, while Save and SetProjectChange pass
				// true.
				_PGHelper.LoadPGsFromConfig(_editor.ConnectorEditorFrame.GetConnector(ConnectorId, false));
				ReloadPgList();
                // Between these two flags, model change events cannot set _bChanged.
                UpdateButtons();
				_bReloadActive = false;
			}
		}

		public void Save(bool bCommit, UniqueVariableCreator variableCreator)
		{
			// Without commit, or with no edits since the last save, nothing is written.
			if (bCommit && _bChanged)
			{
				_bSaveActive = true;
				// Cleared before writing, so a failing save leaves the page marked unchanged.
				_bChanged = false;
				IConnector connector = _editor.ConnectorEditorFrame.GetConnector(ConnectorId, true);
				_PGHelper.SavePGsToConfig(connector, variableCreator);
				_bSaveActive = false;
			}
		}

		#endregion

		private void SetProjectChange()
		{
			if (!_bReloadActive)
			{
				_bChanged = true;
				_editor.ConnectorEditorFrame.GetConnector(ConnectorId, true);
			}
		}

		private void AddParameterGroups(List<ConfigParameterGroup> parameterGroups)
		{
			// Remove Broadcast PGs on received signals of local devices
			if (_bLocalDevice && !_bTxSignals)
				parameterGroups.RemoveAll(pg => pg.Type == ParameterGroup.PGType.BROADCAST);
			// Remove P2P PGs
			else if (!_bLocalDevice)
				parameterGroups.RemoveAll(pg => pg.Type == ParameterGroup.PGType.P2P);
			// nothing more to do
			if (parameterGroups.Count == 0)
				return;
			// show new PGs
			_PGList.BeginUpdate();
			try
			{
				foreach (var item in parameterGroups)
				{
					item.IsTxPg = _bTxSignals;
					// Only a local device's transmit page gets other group types and visible
					// transmit properties; the other three combinations hide them.
					item.SupportOtherPgTypes = _bLocalDevice && _bTxSignals;
					item.HideTxProperties = !_bLocalDevice || !_bTxSignals;
					item.SignalList.ForEach(signal => signal.EnableConversion = true);
                    // The group goes into the helper's list as well as the tree, so Save includes
                    // it.
                    _PGHelper.PgList.Add(item);
					var newPGNode = _model.AddConfigPGNode(item);
					var viewNode = _PGList.GetViewNode(newPGNode);

					if (viewNode != null)
						viewNode.Selected = true;
				}
			}
			finally
			{
				_PGList.EndUpdate();
			}
			SetProjectChange();
		}

		private void _btAddPG_Click(object sender, EventArgs e)
		{
			// Stays empty when no J1939 manager device is found, and the dialog is opened with
			// that empty path.
			string databasePath = String.Empty;
			var deviceObj = J1939Helper.GetJ1939ManagerDevice(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
			if (deviceObj != null)
				databasePath = J1939Helper.GetCurrentDatabasePath(deviceObj);

			bool isLocalDevice = J1939Helper.IsLocalDevice(
				_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false)
			);
			using (AddPGDialog dlg = new AddPGDialog(databasePath, isLocalDevice, _bTxSignals))
			{

				if (dlg.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				// The selected groups are wrapped for the page's side and then filtered in
				// AddParameterGroups.
				var parameterGroups = dlg.GetSelectedPGs().Select(pg => { return new ConfigParameterGroup(_bTxSignals, pg); });
				AddParameterGroups(parameterGroups.ToList());
			}
		}

		private void ReloadPgList() {
			try {
				// The old model is dropped and a new one built from the helper's list, so any view
				// selection is lost.
				_PGList.BeginUpdate();

				_PGList.Clear();
				_model = new ConfigPGSelectModel(_PGList, _bLocalDevice);
				for (int iPGIndex = 0; iPGIndex < _PGHelper.PgList.Count; iPGIndex ++)
				{
					ConfigParameterGroup configPG = _PGHelper.PgList[iPGIndex];
					// Transmit pages of non-local devices do not show point-to-point groups,
					// though they stay in the helper's list.
					if (_bTxSignals && !_bLocalDevice && configPG.Type == ParameterGroup.PGType.P2P)
					{
						continue;
					}
					else
					{
						configPG.SupportOtherPgTypes = _bLocalDevice && _bTxSignals;
						_model.AddConfigPGNode(configPG);
						configPG.HideTxProperties = !_bLocalDevice;
					}
				}
				_PGList.Model = _model;
				// Subscribed on each new model, so edits made in the tree mark the page changed.
				_model.Changed += new TreeTableModelEventHandler(_model_Changed);
				_PGList.Refresh();

				// The old grid object belongs to a node that no longer exists.
				_propertyGrid.SelectedObject = null;
			}
			finally {
				_PGList.EndUpdate();
			}
		}

		void _model_Changed(object sender, TreeTableModelEventArgs e)
		{
			_propertyGrid.Refresh();
			SetProjectChange();
		}

		private ConfigPGNode GetPossibleNodeForAddingSignals()
		{
			ConfigPGNode pgNode = null;
			ConfigSignalNode signalNode = null;
			// A selected group wins at once; otherwise the first selected signal is remembered and
			// its parent group is used.
			foreach (var viewNode in _PGList.SelectedNodes.Select(node => {
					return _PGList.GetModelNode(node);
				})) {
				var newPGNode = viewNode as ConfigPGNode;
				if (newPGNode!=null) {
					pgNode = newPGNode;
					break;
				}
				var newSignalNode = viewNode as ConfigSignalNode;
				if (newSignalNode != null && signalNode==null) {
					signalNode = newSignalNode;
				}
			}
			if (pgNode==null && signalNode!=null) {
				pgNode = signalNode.Parent as ConfigPGNode;
			}
			return pgNode;
		}

		private void AddSignals(ConfigPGNode parentNode, List<ConfigSignal> signals) {
			// Without a target group the signals are not added.
			if (parentNode == null)
				return;

			ConfigParameterGroup pg = parentNode.ItemData;
			_PGList.BeginUpdate();
			try {
				foreach (ConfigSignal signal in signals) {
					if (signal.Link == null) {
						signal.Link = new Signal.PGLink();
						}
					// Each signal is linked to the target group's PGN before it is appended.
					signal.Link.Pgn = parentNode.ItemData.uiPGN;
					pg.SignalList.Add(signal);
				}
				// Child nodes are rebuilt first so that GetChild finds each new signal at its list
				// index for the insert event.
				parentNode.UpdateChildNodes();
				foreach (ConfigSignal signal in signals) {
					ITreeTableNode sigNode = parentNode.GetChild(pg.SignalList.IndexOf(signal));
					_model.RaiseInserted(new TreeTableModelEventArgs(parentNode, pg.SignalList.IndexOf(signal), sigNode));
					TreeTableViewNode viewNode = _PGList.GetViewNode(sigNode);
					if (viewNode!=null) {
						viewNode.Selected = true;
					}
				}
			}
			finally {
				_PGList.EndUpdate();
				}
			_PGList.Refresh();
			SetProjectChange();
		}
		
		private void _btAddSignal_Click(object sender, EventArgs e) {
			string path = string.Empty;
			IDeviceObject j1939Manager = J1939Helper.GetJ1939ManagerDevice(_editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
			if (j1939Manager != null)
				path = J1939Helper.GetCurrentDatabasePath(j1939Manager);
			using (AddSignalDialog dlg = new AddSignalDialog(path, _bTxSignals))
			{
				if (dlg.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				List<ConfigSignal> signals = dlg.GetSelectedSignals();

				// With no group or signal selected, the signals chosen in the dialog are
				// discarded.
				ConfigPGNode pg = GetPossibleNodeForAddingSignals();
				if (pg == null) {
					return;
				}
				_PGList.DeselectAll();
				ConfigParameterGroup parameterGroup = pg.ItemData;
				// Bit positions continue from the group's last listed signal, not from its highest
				// bit position.
				ConfigSignal lastAddedSignal = (parameterGroup.SignalList.Count > 0) ? parameterGroup.SignalList[parameterGroup.SignalList.Count - 1] : null;
				foreach (var signal in signals) {
					if (signal.Link == null) {
						signal.Link = new Signal.PGLink();
					}
					// A new signal starts right after the previous signal: last BitPos 8 with
					// size 16 gives BitPos 24. An empty group starts at bit 0.
					if (lastAddedSignal != null)
					{
						signal.Link.BitPos = (ushort)(lastAddedSignal.Link.BitPos + lastAddedSignal.usBitSize);
					}
					else
					{
						signal.Link.BitPos = 0;
					}
					signal.EnableConversion = true;
					lastAddedSignal = signal;
				}
				AddSignals(pg, signals);
			}
		}

		public void DeleteSelectedItems()
		{
			if (_PGList.SelectedNodes.Count <= 0)
				return;
			_PGList.BeginUpdate();
			try {
				foreach (TreeTableViewNode node in _PGList.SelectedNodes) {
					ITreeTableNode tttn = _PGList.GetModelNode(node);
					if (tttn is ConfigPGNode) {
						ConfigPGNode ttn = tttn as ConfigPGNode;
						this._PGHelper.PgList.Remove(ttn.ItemData);
						_model.RemoveConfigPGNode(ttn);
					}
					else if (tttn is ConfigSignalNode) {
						ConfigSignalNode sig = tttn as ConfigSignalNode;
						ConfigPGNode pn = sig.Parent as ConfigPGNode;
						if (pn!=null) {
							// The index is read before removal so the removal event reports the
							// signal's old position.
							int index = pn.GetIndex(sig);
							pn.ItemData.SignalList.Remove(sig.ItemData);
							pn.UpdateChildNodes();
							_model.RaiseRemoved(new TreeTableModelEventArgs(pn, index, sig));
						}
					}
				}
				_PGList.Refresh();
				UpdateButtons();
			}
			finally {
				_PGList.EndUpdate();
				}
			SetProjectChange();
		}

		private void _btDelete_Click(object sender, EventArgs e)
		{
			DeleteSelectedItems();
		}

		private void UpdateButtons() {
			if (!_bIsOnline)
			{
				
				if (_PGList.SelectedNodes.Count > 0)
				{
					// Adding signals needs exactly one selected node; delete works for any
					// selection.
					_btAddSignal.Enabled = ((_PGList.SelectedNodes.Count == 1));
					_btDelete.Enabled = true;
				}
				else
				{
					_btDelete.Enabled = false;
					_btAddSignal.Enabled = false;
				}
			}
		}

		#region IVisibleEditor Members

		public bool IsHidden
		{
			get
			{
				return !_bIsVisible;
			}
			set
			{
				if (!value && !_bIsVisible)
					_bIsVisible = true;
				else
					_bIsVisible = !value;
			}
		}

		#endregion


		private void _PGList_SelectionChanged(object sender, EventArgs e)
		{
			UpdateButtons();

			if (_PGList.SelectedNodes.Count == 1) {
				SetPropertyGrid(_PGList.SelectedNodes[0]);
			} else if (_PGList.SelectedNodes.Count > 1) {
				List<ConfigSignal> data = new List<ConfigSignal>();
				foreach (TreeTableViewNode node in _PGList.SelectedNodes) {
					// A root node in the selection means a group is selected, and then the grid
					// shows nothing.
					if (node.Parent == null) {
						// not all selected nodes are signals
						data = null;
						break;
					}
					ConfigSignalNode signalNode = _PGList.GetModelNode(node) as ConfigSignalNode;
					if (signalNode != null) {
						data.Add(signalNode.ItemData);
					}
				}
				if (data != null) {
					// select multi select property grid if more signals are selected
					SignalMultiSelectGroup multiSelectGroup = new SignalMultiSelectGroup(data);
					_propertyGrid.SelectedObject = multiSelectGroup.PropertyList;

				} else {
					_propertyGrid.SelectedObject = null;
				}
				
			}
			else {
				_propertyGrid.SelectedObject = null;
				
			}

		}

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			// The list always holds exactly one URL, so the first MoveNext succeeds.
			IEnumerator<string> e = GetOnlineHelpUrls().GetEnumerator();
			e.MoveNext();
			string text = e.Current;
			e.Dispose();
			return text;
		}

		public IEnumerable<string> GetOnlineHelpUrls()
		{
			var urls = new List<string>();
			if (_bTxSignals)
			{
				urls.Add("core_canbus_configuration_editor.chm::/_can_edt_j1939_ecu_txsignals.htm");
			}
			else
			{
				urls.Add("core_canbus_configuration_editor.chm::/_can_edt_j1939_ecu_rxsignals.htm");
			}

			return urls;
		}

		public bool CanDelete
		{
			get
			{
				// Deleting needs focus in the tree, a focused node, and a selection that enabled
				// the delete button.
				return _PGList.ContainsFocus && _PGList.FocusedNode != null && _btDelete.Enabled;
			}
		}

		public bool CanSelectAll
		{
			get
			{
				return _PGList.ContainsFocus;
			}
		}

		public void SelectAll()
		{
			try
			{
				_PGList.BeginUpdate();
				// Selects each group and each of its signals; any exception is swallowed and only
				// EndUpdate still runs.
				foreach (TreeTableViewNode rootNode in _PGList.Nodes)
				{
					rootNode.Selected = true;
					if (rootNode.Nodes != null) {
						foreach (TreeTableViewNode node in ((TreeTableViewNodeCollection)rootNode.Nodes)) {
							node.Selected = true;
						}
					}
					
				}
			}
			catch { // nothing to do
			}
			finally
			{
				_PGList.EndUpdate();
			}
		}
		#region ICommands Members

		public override bool CanExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == CommandGuids.GUID_EDITCOPY || commandGuid == CommandGuids.GUID_EDITCUT)
			{
				// Copy and cut need focus in the tree and a selection; paste only needs focus.
				return _PGList.ContainsFocus && _PGList.SelectedNodes.Count > 0;
			}
			else if (commandGuid == CommandGuids.GUID_EDITPASTE)
			{
				return _PGList.ContainsFocus;
			}
			else
			{
				return base.CanExecuteStandardCommand(commandGuid);
			}
		}

		public override void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == CommandGuids.GUID_EDITCOPY || commandGuid == CommandGuids.GUID_EDITCUT)
			{
				CopyToClipboard();
				if (commandGuid == CommandGuids.GUID_EDITCUT)
				{
					// Cut copies first, so the clipboard holds the items before they are deleted.
					DeleteSelectedItems();
				}
			}
			else if (commandGuid == CommandGuids.GUID_EDITPASTE)
			{
				PasteFromClipboard();
			}
			else
			{
				base.ExecuteStandardCommand(commandGuid);
			}
		}

		#endregion

		#region Signal Cut, Copy and Paste

		private void CopyToClipboard()
		{
			// remember selected nodes

			List<ITreeTableNode> treeNodes = _PGList.SelectedNodes.Select(node => _PGList.GetModelNode(node)).ToList();

			//Dictionary with all nodes, that exist and all children that are selected
			Dictionary<ConfigPGNode, List<ConfigSignalNode>> pgListWithSelectedSignals = new Dictionary<ConfigPGNode, List<ConfigSignalNode>>();
			foreach (var node in treeNodes)
			{
				// Builds a map from each group to its selected signals, used below to trim copied
				// groups.
				var pgNode = node.Parent as ConfigPGNode;
				if (pgNode != null)
				{
					if (!pgListWithSelectedSignals.ContainsKey(pgNode))
						pgListWithSelectedSignals[pgNode] = new List<ConfigSignalNode>();
					pgListWithSelectedSignals[pgNode].Add(node as ConfigSignalNode);
				}
			}

			List<object> configPGsAndSignals = new List<object>();
			/*copy the selected signals and pgs*/
			var signalLinkcounter = (long)1;
			foreach (var node in treeNodes)
			{
				var configSignalNode = node as ConfigSignalNode;
				if (configSignalNode != null)
				{
					// give copy signals a temporary index,
					// so that it can be identified with Paste
					configSignalNode.ItemData.Link._databaseId = signalLinkcounter;
					signalLinkcounter += 1;
					configPGsAndSignals.Add(configSignalNode.ItemData);
				}
				else
				{
					var configPGNode = node as ConfigPGNode;
					if (configPGNode != null)
					{
						// A copied group keeps all its signals unless some of them are selected,
						// then only those; with A, s1 and s3 selected, A's copy holds s1 and s3.
						var tmpPg = configPGNode.ItemData.DeepCopy();
						if (pgListWithSelectedSignals.ContainsKey(configPGNode))
						{
							tmpPg.SignalList = pgListWithSelectedSignals[configPGNode].Select(signalNode => signalNode.ItemData).ToList();
						}
						configPGsAndSignals.Add(tmpPg);
					}
				}
			}
			// The list can hold a signal both alone and inside its copied group; Paste removes
			// such duplicates by id.
			APEnvironment.J1939Singleton.ClipboardManager.CopyToClipboard(configPGsAndSignals);
		}

		private void PasteFromClipboard()
		{
			// A null result means there is nothing to paste.
			var objectsFromClipboard = APEnvironment.J1939Singleton.ClipboardManager.GetFromClipboard();
			if (objectsFromClipboard == null)
				return;
			//split content into Signals and PGs
			var parameterGroups = new List<ConfigParameterGroup>();
			var signals = new List<ConfigSignal>();
			foreach (var obj in objectsFromClipboard)
			{
				var configPG = obj as ConfigParameterGroup;
				if (configPG != null)
				{
					parameterGroups.Add(configPG);
					continue;
				}
				var configSignal = obj as ConfigSignal;
				if (configSignal != null)
				{
					signals.Add(configSignal);
					continue;
				}
			}

			// there should be maybe a node selected for pasting Signals
			var configPGNode = GetPossibleNodeForAddingSignals();
			// deselect all nodes in UI before pasting
			_PGList.DeselectAll();

			//first add the pasted PGs
			if (parameterGroups.Count > 0)
				this.AddParameterGroups(parameterGroups);

			// remove signals from list that are already added by adding their parent PG
			foreach (var signal in parameterGroups.SelectMany(configParameterGroup => configParameterGroup.SignalList))
			{
				// Drops loose signals whose temporary id matches a signal inside a pasted group;
				// in the A, s1, s3 example both loose signals are dropped.
				signals.RemoveAll(item => item.Link._databaseId == signal.Link._databaseId);
			}
			// if there are items to paste into a Parametergroup
			if (signals.Count > 0 && configPGNode != null)
			{
				// The target group was found before the selection was cleared, so pasted signals
				// go where the user had selected.
				this.AddSignals(configPGNode, signals);
			}
		}

		#endregion
	}
}
