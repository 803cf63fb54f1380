/*
 * A dialog that runs a device scan through a ScanDialogController, shows each returned PNScanInfo
 * as a root row of a tree table, and lets the user copy the selected devices into the project. The
 * Controller setter must be called before the form is shown. It builds the table model, and the
 * Shown event starts the first scan through that controller. Every selection change in the table
 * replaces the controller's list of selected devices. DisplaySlaves and EnableCopy let the caller
 * fill the table and switch the copy button.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.GSDML.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    [AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/_pnio_cmd_scan_devices.htm")]
    [AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/ProfinetIO_scan_for_devices.htm")]
    [AssociatedOnlineHelpTopic("core.DeviceScan.Devices.chm::/Scan_devices.htm")]
    public partial class DeviceScanForm : Form
	{
		#region fields
		/// <summary>
		/// Stays null until the Controller setter creates it, so DisplaySlaves depends on the
		/// controller having been assigned first.
		/// </summary>
		private ScanTableModel tableModel = null;
		private ScanDialogController _controller = null;

        #endregion

        public DeviceScanForm()
        {
            InitializeComponent();
            // The copy button stays off until EnableCopy(true) is called.
            _btCopyProject.Enabled = false;
			_treeTable.SelectionChanged += new EventHandler(OnSelectionChanged);
        }

		#region client API
		
		internal ScanDialogController Controller
		{
			get {return _controller;}
			set
			{
				_controller = value;

                // Every assignment replaces the model, so rows shown for an earlier controller are
                // dropped; a null value throws here when MasterConfig is read.
                tableModel = new ScanTableModel(_controller.MasterConfig.ScanModuleIdentNrSupported);
                _treeTable.Model = tableModel;				
			}
		}
		#endregion // client API

		#region GUI event handling

		private void DeviceScanForm_Shown(object sender, EventArgs e)
		{
			// The first scan starts as soon as the form is displayed.
			PerformScan();
		}

		private void DeviceScanForm_Load(object sender, EventArgs e)
		{
            this.CenterToParent();
		}

		private void _btScan_Click(object sender, EventArgs e)
		{
			PerformScan();
		}

		private void PerformScan()
		{
			// Disabling the button blocks a second scan while one is running; the finally block
			// turns it back on whether Scan succeeds or throws.
			_btScan.Enabled = false;
			try 
			{
				Controller.Scan();
			}
			catch 
			{
				// Any exception from Scan closes the dialog without showing a message.
				Close();
			}
			finally 
			{
				_btScan.Enabled = true;
			}
		}

		private void DeviceScanForm_FormClosed(object sender, FormClosedEventArgs e)
		{
		}

		private void _btCopyProject_Click(object sender, EventArgs e)
		{
			// The dialog closes only when the copy reports success; on false it stays open so the
			// user can change the selection.
			if (Controller.CopyToProject())
				Close();
		}

		/// <summary>
		/// Display devices in a tree view
		/// </summary>
        internal void DisplaySlaves(List<PNScanInfo> slaves)
        {
			try 
			{
				// Clearing the root nodes first makes each call replace the previous scan results
				// instead of appending to them; every node gets the model's sentinel as its
				// parent.
				_treeTable.BeginUpdate();

				tableModel.ClearRootNodes();

                foreach (PNScanInfo scanInfo in slaves)
                {
					ScanTableNode node = new ScanTableNode(scanInfo, Controller, tableModel, tableModel.Sentinel);
					tableModel.AddRootNode(node);
				}

				_treeTable.EndUpdate();

				// Runs after EndUpdate so that the column fitting sees the new rows.
				_treeTable.FitToControl(true, false, true);
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Exception");
			}
		}

		/// <summary>
		/// Tree view: Compile list of selected devices.
		/// </summary>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
            List<PNScanInfo> selection = new List<PNScanInfo>();
			SelectedTreeTableViewNodeCollection selectedNodes = _treeTable.SelectedNodes;

			// Rows whose model node is not a ScanTableNode are skipped, and the controller always
			// receives a fresh list, which is empty when nothing is selected.
			for (int i = 0; i < selectedNodes.Count; i++)
			{
				PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node = selectedNodes[i];

				object obj = _treeTable.GetModelNode(node);
				ScanTableNode tableNode = obj as ScanTableNode;

				if (tableNode != null)
					selection.Add(tableNode.ScanInfo);
			}		
			Controller.SelectedNodes = selection;
		}
		#endregion // event handling

		#region client API
		private void _btClose_Click(object sender, EventArgs e)
		{
			Close();
		}
		#endregion

		#region client API
		internal void EnableCopy(bool enableCopy)
		{
			_btCopyProject.Enabled = enableCopy;
		}
		#endregion // client API

		private void OnHideUsedCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			this.Controller.HideUsedSlaves = hideUsedCheckBox.Checked;
		}
	}
}
