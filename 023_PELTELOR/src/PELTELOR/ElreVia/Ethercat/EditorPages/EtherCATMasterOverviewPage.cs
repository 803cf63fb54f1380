/*
 * Shows the EtherCAT slaves below a master connector as a tree and, while online, polls each
 * visible row for its state and error counters. UpdateView rebuilds the model from the connector's
 * child providers through FillModel and FillNode, which also record which ports each row expects
 * to be linked. A 500 ms timer, running only while the page is online and not hidden, reads one
 * row per tick and moves _node to the next visible row. When it runs past the last row, polling
 * stops unless auto-update is checked, in which case it starts again from the top row. Structure
 * changes under the associated device trigger a rebuild while the window handle exists.
 */
namespace PELTELOR.ElreVia.Ethercat.EditorPages {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Text;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.DeviceObject.PLCOpenParameterTypes;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Online;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Controls.Common;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.DeviceEditor;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Objects;

	[AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_master_overview.htm")]
	public partial class EtherCATMasterOverviewPage : UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance {
		#region Fields
		
		private bool _bIsHidden;
        private bool _bIsOnline;
		EthercatMasterOverviewModel _model;
		/// <summary>
		/// Set during a tick so that a tick arriving before the previous one finishes returns at
		/// once.
		/// </summary>
		private bool _bIsInTick;
        /// <summary>
        /// Row the next tick reads; null means the last pass ran past the final visible row.
        /// </summary>
        private TreeTableViewNode _node;
		
		#endregion
		Guid _masterGuid = Guid.Empty;
		internal int ConnectorId { get; set; } = -1;
		
		#region Construction & Destruction
		public EtherCATMasterOverviewPage() {
			InitializeComponent();
			_toolStrip.Renderer = new ProfessionalToolStripRenderer();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Subscribing on handle creation and unsubscribing on destruction ties the project
			// event subscription to the window's lifetime.
			AttachEvents();
		}
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			DetachEvents();
		}

		IProjectStructure _projectStructure;
		internal void AttachEvents()
		{
			// Subscribes at most once, and only when a primary project is open.
			if (_projectStructure == null && APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				_projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(APEnvironment.Engine.Projects.PrimaryProject.Handle);
				_projectStructure.Changed += OnProjectStructureChanged;
			}
		}
		internal void DetachEvents()
		{
			if (_projectStructure != null)
			{
				_projectStructure.Changed -= OnProjectStructureChanged;
				_projectStructure = null;
			}
		}
		void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
		{
			Guid deviceGuid = Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;
			foreach (IPSChange change in e.Changes)
			{
				switch (change.Action)
				{
					case PSChangeAction.ParentNodeChange:
					case PSChangeAction.ChildNodeAdd:
					case PSChangeAction.Delete:
						// Walks up the ancestors of an added, moved or deleted device; if any
						// ancestor is this device, the view is rebuilt once and the remaining
						// changes are ignored.
						if (typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType))
							for (IPSNode parent = change.AffectedNode.ParentNode; parent != null; parent = parent.ParentNode)
								if (parent.ObjectGuid == deviceGuid) {
									UpdateView();
									return;
								}
						break;
				}
			}
		}
		#endregion
		#region IEditorPage Members

		public Control Control {
			get { return this; }
		}

		public bool HasOnlineMode {
			get { return true; }
		}

		public Icon Icon {
			get { return null; }
		}

		public bool IsHidden {
			get { return _bIsHidden; }
			set { 
				_bIsHidden = value;
				// Showing the page starts polling, which StartReadTimer allows only when online;
				// hiding the page stops it.
				if (!_bIsHidden)
					StartReadTimer();
				else
					StopReadTimer();
			}
		}
		void StartReadTimer()
		{
			if (_bIsOnline) {
				if (_node == null)
					_node = _parametersTree.TopNode;
				// The Tick handler is added only when the timer is not running, and StopReadTimer
				// removes it, so it is never attached twice.
				if (!_timer.Enabled) {
					_timer.Tick += _timer_Tick;
					_timer.Interval = 500;
					_timer.Start();
				}
			}
		}
		private void StopReadTimer()
		{
			if (_timer.Enabled)
			{
				_timer.Stop();
				_timer.Tick -= _timer_Tick;
			}
		}
		private void _timer_Tick(object sender, EventArgs e)
		{
			if (_bIsInTick)
				return;
			try
			{
				_bIsInTick = true;
				UInt16 wRetValue;
				Byte[] buffer;
				// With auto-update checked, reaching the end wraps back to the top row; otherwise
				// polling stops after one pass.
				if (_node == null && _btAutoUpdate.Checked)
					_node = _parametersTree.TopNode;
				if (_node == null) {
					StopReadTimer();
					return;
				}
				var mm = _parametersTree.GetModelNode(_node) as MasterOverviewNode;
				if (mm != null) {
					int iStartAddress;
					// If parsing fails, the address is 0; the ushort cast wraps negatives, so -1
					// becomes 65535.
					int.TryParse(mm.IncrementAddress, out iStartAddress);
					ushort wStartAddress = (ushort)iStartAddress;
					byte byPortOperationState = 0;
					// Reads 48 bytes starting at 0x110, so buffer[1] is 0x111 and buffer[32] is
					// 0x130. A false result or a zero return value marks the row NO_COMM.
					if (APEnvironment.EthercatService.ReadMemory(null, _masterGuid, wStartAddress, true, false, 0x110, 48, out wRetValue, out buffer) && wRetValue > 0) {
						StringBuilder sbMasterState = new StringBuilder();
						var byAlStatusEcStatus = buffer[1];
						byPortOperationState = byAlStatusEcStatus;

						// Bit 4 is the error flag and the low nibble is the state, e.g. 0x14 gives
						// "SAFEOP ERR"; codes other than 1, 2, 3, 4 and 8 add no name.
						bool bIsError = (buffer[32] & 0x10) != 0;
						var byMaMasterState = (byte)(buffer[32] & 0x0F);
						switch (byMaMasterState)
						{
							case 1:
								sbMasterState.Append("INIT");
								break;
							case 2:
								sbMasterState.Append("PREOP");
								break;
							case 3:
								sbMasterState.Append("BOOT");
								break;
							case 4:
								sbMasterState.Append("SAFEOP");
								break;
							case 8:
								sbMasterState.Append("OP");
								break;
						}
						if (bIsError)
							sbMasterState.Append(" ERR");

						// Port p (A to D) is linked when bit 2p+1 of buffer[1] is set, e.g. port B
						// tests 2<<2 = 8; an unexpected link adds LNK_ADD and a missing required
						// one adds LNK_MIS.
						for (byte lp3 = 0; lp3 < 4; lp3++)
						{
							char cPortName = (char)('A' + lp3);
							if ((byPortOperationState & (2 << (lp3 * 2))) != 0) {
								if (!mm.RequiredPorts.Contains(lp3))
									sbMasterState.Append(" LNK_ADD " + cPortName);
							} else if (mm.RequiredPorts.Contains(lp3))
								sbMasterState.Append(" LNK_MIS " + cPortName);
						}
						mm.State = sbMasterState.ToString();
					} else
						mm.State = "NO_COMM";
					// The value at buffer[0] is always shown; buffer[2], [4] and [6] are added
					// only when ports B, C or D were linked in the first read. If that read failed
					// the state stays 0, so only buffer[0] appears. Crc is left unchanged when
					// this read fails.
					if (APEnvironment.EthercatService.ReadMemory(null, _masterGuid, wStartAddress, true, false, 0x300, 8, out wRetValue, out buffer) && wRetValue > 0) {
						string s = String.Empty;
						s += buffer[0].ToString();
						if ((byPortOperationState & 8) != 0)
							s += ", " + buffer[2].ToString();
						if ((byPortOperationState & 32) != 0)
							s += ", " + buffer[4].ToString();
						if ((byPortOperationState & 128) != 0)
							s += ", " + buffer[6].ToString();
						mm.Crc = s;
					}
					// Notifies the model so that the updated row is redrawn.
					_model.RaiseChanged(mm);
				}
				// Advances even when the row is not a MasterOverviewNode, so such rows are
				// skipped.
				_node = _node.NextVisibleNode;
			} catch (Exception exp) {
				// Errors are only traced and the flag is reset, so the timer keeps ticking.
				System.Diagnostics.Trace.TraceError(exp.Message);
			} finally {
				_bIsInTick = false;
			}			
		}
        public bool IsOnline {
            get { return _bIsOnline; }
            set {
                _bIsOnline = value;
				_toolStrip.Enabled = _bIsOnline;
				// A hidden page neither rebuilds nor changes polling here; showing it later only
				// restarts the timer.
				if (!_bIsHidden) {
					UpdateView();
					if (_bIsOnline)
						StartReadTimer();
					else
						StopReadTimer();
				}

			}
        }

        public IList<Control> OnlineModeExcludeList {
            get { return new List<Control> { _parametersTree }; }
        }

        public string PageIdentifier {
            get { return "EtherCATMasterOverviewPage"; }
        }

        public string PageName {
            get { return Strings.EtherCATOverviewPageName; }
        }

		internal IConnectorEditorFrame ConnectorEditorFrame { get; set; }
		internal EthercatMasterConnectorEditor Editor { get; set; }
		#endregion

		/// <summary>
		/// Each call replaces the model, discarding all rows and their states. Bit 0 of the
		/// auto-config parameter selects computed addresses.
		/// </summary>
		internal void UpdateView() {
			_model = new EthercatMasterOverviewModel(_parametersTree, _bIsOnline);
			_parametersTree.Model = _model;

			IIoProvider deviceObject = ConnectorEditorFrame.GetConnector(ConnectorId, false) as IIoProvider;
			if (deviceObject != null) {
				var metaObject = deviceObject.GetMetaObject();
				_masterGuid = metaObject.ObjectGuid;
				bool bAutoConfig = false;
				IParameter parameter = deviceObject.ParameterSet.GetParameter((long)ETCConstants.ETC_AUTOCONFIG);
				if (parameter != null) {
					int i;
					int.TryParse(parameter.Value, out i);
					bAutoConfig = (i & 0x1) != 0;
				}
				MasterOverviewNode lastLevel = null;
				foreach (IIoProvider io in deviceObject.Children)
					FillModel(io, null, ref lastLevel, bAutoConfig, 0);
				_model.AdjustColumnWidths();
			}
			// Restarts polling from the first row of the new tree.
			_node = _parametersTree.TopNode;
		}

		/// <summary>
		/// Creates this provider's row with the incoming port, then recurses into its children. A
		/// TypeId 67 provider passes its port-number parameter minus one (e.g. "2" gives 1), and
		/// any other type passes 1. Children attach to the new row, or to the parent when no row
		/// was made, and each child list tracks its own previous row.
		/// </summary>
		internal void FillModel(IIoProvider ioprovider, MasterOverviewNode parent, ref MasterOverviewNode lastLevel, bool bAutoConfig,  byte byPort) {
			MasterOverviewNode me = parent;
			byte byPortNumber = byPort;
			if (ioprovider.TypeId == 67) {
				IParameter parameter  = ioprovider.ParameterSet.GetParameter((long)ETCConstants.ETC_PORTNUMBER);
				if (!String.IsNullOrEmpty( parameter?.Value)) {
					byte.TryParse(parameter.Value, out byPortNumber);
					byPortNumber--;
				}
			} else
				byPortNumber = 1;
			MasterOverviewNode node = FillNode(ioprovider, parent, ref lastLevel, bAutoConfig, byPort);
			if (node != null)
				me = node;
			MasterOverviewNode lastSubLevel = null;
			foreach (IIoProvider io in ioprovider.Children)
				FillModel(io, me, ref lastSubLevel, bAutoConfig, byPortNumber);
		}
		/// <summary>
		/// Only providers with TypeId 65 and at least one parameter become rows. The incoming port
		/// is added to the parent's required ports, without duplicates and only if it is non-zero.
		/// The previous row at this level gets port 1 when it has no children and port 2 otherwise,
		/// and every row requires port 0.
		/// </summary>
		MasterOverviewNode FillNode(IIoProvider ioprovider, MasterOverviewNode parent, ref MasterOverviewNode lastLevel, bool bAutoConfig, byte byPort) {
			if (ioprovider.TypeId != 65 || ioprovider.ParameterSet.Count == 0)
				return null;
			var node = ioprovider.GetMetaObject();
			if (node == null)
				return null;
			if ((byPort > 0) && (parent != null) && !parent.RequiredPorts.Contains(byPort))
				parent.RequiredPorts.Add(byPort);
			if (lastLevel != null) {
				if (lastLevel.ChildCount == 0)
					lastLevel.RequiredPorts.Add(1);
				else
					lastLevel.RequiredPorts.Add(2);
			}

			Bitmap img = ((node?.Object as IDeviceObject)?.DeviceInfo.Icon)?.ToBitmap();
			if (img == null)
				img = APEnvironment.CreateDeviceObjectFactory()?.SmallIcon?.ToBitmap();
			string physicalAddress, alias;
			// With auto-config, an id of 3 gives physical address "1004" and alias "-3".
			if (bAutoConfig) {
				var tmpid = ETCHelper.CalculateAutoAddress(node.ObjectGuid, node.ProjectHandle);
				physicalAddress = (tmpid + 1001).ToString();
				alias = (-tmpid).ToString();
			} else {
				physicalAddress = ioprovider.ParameterSet.GetParameter((long)ETCConstants.ETC_PHYSADRPARAADR)?.Value;
				alias = ioprovider.ParameterSet.GetParameter((long)ETCConstants.ETC_AUTOINCPARAADR)?.Value;
			}
			var currentNode = new MasterOverviewNode(parent, ioprovider, img, node.Name, physicalAddress, alias);
			currentNode.RequiredPorts.Add(0);
			// Rows without a parent become top-level rows of the model.
			if (parent == null)
				_model.AddNode(currentNode);
			else
				_model.AddChildNode(parent, currentNode);
			lastLevel = currentNode;
			return currentNode;
		}

		private void _btUpdateHistory_Click(object sender, EventArgs e) {
			StartReadTimer();
		}

		private void _btAutoUpdate_Click(object sender, EventArgs e) {
			StartReadTimer();
		}
	}
}
