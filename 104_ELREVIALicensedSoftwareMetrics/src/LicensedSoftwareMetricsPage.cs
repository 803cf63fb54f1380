/*
 * WinForms editor page that shows a device's licensed software metrics in a tree table, with a
 * toolbar button that reads licenses from the device. It creates its own controller, passing
 * itself as the model listener, so the controller calls back into SetTableModel and the expansion
 * methods. Initialize calls are forwarded to the controller, and handle destruction detaches it
 * from the supervisor and the communication editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Windows.Forms;
using ELREVIA.LicensedSoftwareMetrics.Model;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Controls.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.LicenseManagement;

namespace ELREVIA.LicensedSoftwareMetrics
{
	[TypeGuid("{998EA27A-1AE8-469F-9E01-9EC3B554D7B3}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_licensed_software_metrics.htm")]
	public class LicensedSoftwareMetricsPage : UserControl, IEditorPage, IEditorPageAppearance2, ILicensedSoftwareMetrics2, ILicensedSoftwareMetricsModelListener
	{
		public LicensedSoftwareMetricsPage()
		{
			InitializeComponent();
			_licensedSoftwareMetricsViewListener = new LicensedSoftwareMetricsController(this);
			// These width values are stored by the adjuster and applied each time a model is set
			// on the view.
			_columnWidthAdjuster = new ColumnWidthAdjuster(_ttvLicensedSoftwareMetrics, new int[] { 20, 16, 17, 16, 10 });
		}

		/// <summary>
		/// After the base handling, the controller unsubscribes from the path-change event and
		/// unregisters, so it stops receiving device notifications.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);

			_licensedSoftwareMetricsViewListener.PresentationLayerDestroyed();
		}

		/// <summary>
		/// The device read runs synchronously on the UI thread; the finally block restores the
		/// cursor even if the read throws.
		/// </summary>
		private void _readLicensesButton_Click(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				_licensedSoftwareMetricsViewListener.ReadLicensesFromDevice();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		#region IEditorPage

		public Control Control => this;

		public System.Drawing.Icon Icon => Utils.GetIcon("CaliperRule");

		public string PageName => Strings.LicensedSoftwareMetricsPageName;

		public bool HasOnlineMode => true;

		public string PageIdentifier => String.Empty;

		#endregion

		#region ILicensedSoftwareMetrics / ILicensedSoftwareMetrics2

		/// <summary>
		/// Without a communication editor, path changes are not tracked.
		/// </summary>
		public void Initialize(int iProjectHandle, Guid gdDevice)
		{
			Initialize(iProjectHandle, gdDevice, null);
		}

		public void Initialize(int iProjectHandle, Guid gdDevice, IDeviceCommunicationEditor devCommEd)
		{
			_licensedSoftwareMetricsViewListener.Initialize(iProjectHandle, gdDevice, devCommEd);
		}

		#endregion

		#region ILicensedSoftwareMetricsModelListener

		/// <summary>
		/// Links the model and view both ways, applies the stored column widths, then expands every
		/// node.
		/// </summary>
		public void SetTableModel(LicensedSoftwareMetricsTreeTableModel tableModel)
		{
			_ttvLicensedSoftwareMetrics.Model = tableModel;
			tableModel.TreeTableView = _ttvLicensedSoftwareMetrics;
			_columnWidthAdjuster.SetColumnsWidths();

			tableModel.TreeTableView.ExpandAll();
		}

		public IEnumerable<string> GetExpandedNodes()
		{
			return NodeExpansionHelper.Instance.GetExpandedNodes(_ttvLicensedSoftwareMetrics);
		}

		/// <summary>
		/// Null means no nodes are re-expanded.
		/// </summary>
		public void SetExpandedNodes(IEnumerable<string> expandedNodesDescr)
		{
			if(expandedNodesDescr != null)
			{
				ICollection<ExpandedModelNodeDescription> expandedNodesInstances = NodeExpansionHelper.Instance.CreateExpandedModelNodeDescriptionInstances(expandedNodesDescr);
				NodeExpansionHelper.Instance.ExpandNodes(_ttvLicensedSoftwareMetrics, expandedNodesInstances);
			}
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicensedSoftwareMetricsPage));
			this._ttvLicensedSoftwareMetrics = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._toolStrip1 = new System.Windows.Forms.ToolStrip();
			this._readLicensesButton = new System.Windows.Forms.ToolStripButton();
			this._toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _ttvLicensedSoftwareMetrics
			// 
			this._ttvLicensedSoftwareMetrics.AllowColumnReorder = false;
			resources.ApplyResources(this._ttvLicensedSoftwareMetrics, "_ttvLicensedSoftwareMetrics");
			this._ttvLicensedSoftwareMetrics.AutoRestoreSelection = false;
			this._ttvLicensedSoftwareMetrics.BackColor = System.Drawing.SystemColors.Window;
			this._ttvLicensedSoftwareMetrics.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._ttvLicensedSoftwareMetrics.DoNotShrinkColumnsAutomatically = false;
			this._ttvLicensedSoftwareMetrics.ForceFocusOnClick = true;
			this._ttvLicensedSoftwareMetrics.GridLines = true;
			this._ttvLicensedSoftwareMetrics.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvLicensedSoftwareMetrics.HideSelection = false;
			this._ttvLicensedSoftwareMetrics.ImmediateEdit = true;
			this._ttvLicensedSoftwareMetrics.Indent = 30;
			this._ttvLicensedSoftwareMetrics.KeepColumnWidthsAdjusted = false;
			this._ttvLicensedSoftwareMetrics.Model = null;
			this._ttvLicensedSoftwareMetrics.MultiSelect = false;
			this._ttvLicensedSoftwareMetrics.Name = "_ttvLicensedSoftwareMetrics";
			this._ttvLicensedSoftwareMetrics.NoSearchStrings = false;
			this._ttvLicensedSoftwareMetrics.OnlyWhenFocused = false;
			this._ttvLicensedSoftwareMetrics.OpenEditOnDblClk = true;
			this._ttvLicensedSoftwareMetrics.ReadOnly = false;
			this._ttvLicensedSoftwareMetrics.Scrollable = true;
			this._ttvLicensedSoftwareMetrics.ShowLines = true;
			this._ttvLicensedSoftwareMetrics.ShowPlusMinus = true;
			this._ttvLicensedSoftwareMetrics.ShowRootLines = true;
			this._ttvLicensedSoftwareMetrics.SmallImageList = null;
			this._ttvLicensedSoftwareMetrics.ToggleOnDblClk = false;
			// 
			// toolStrip1
			// 
			this._toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._readLicensesButton});
			resources.ApplyResources(this._toolStrip1, "_toolStrip1");
			this._toolStrip1.Name = "_toolStrip1";
			// 
			// readLicensesButton
			// 
			resources.ApplyResources(this._readLicensesButton, "_readLicensesButton");
			this._readLicensesButton.Name = "_readLicensesButton";
			this._readLicensesButton.Click += new System.EventHandler(this._readLicensesButton_Click);
			// 
			// LicensedSoftwareMetricsPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._toolStrip1);
			this.Controls.Add(this._ttvLicensedSoftwareMetrics);
			this.Name = "LicensedSoftwareMetricsPage";
			resources.ApplyResources(this, "$this");
			this._toolStrip1.ResumeLayout(false);
			this._toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		/// <summary>
		/// The controller, reached only through its view-listener interface.
		/// </summary>
		private readonly ILicensedSoftwareMetricsViewListener _licensedSoftwareMetricsViewListener;
		private readonly ColumnWidthAdjuster _columnWidthAdjuster;

		private System.ComponentModel.IContainer components;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvLicensedSoftwareMetrics;
		private System.Windows.Forms.ToolStrip _toolStrip1;
		private System.Windows.Forms.ToolStripButton _readLicensesButton;
	}
}
