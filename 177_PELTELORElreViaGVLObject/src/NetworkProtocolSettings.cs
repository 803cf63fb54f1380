/*
 * Shows a dialog that lists network variable parameters in a tree table, one row per parameter,
 * with name, value and default value columns. The form builds its controls, gives the view a
 * NetVarParameterModel over the same array and then fills it. OK sets DialogResult to OK and
 * closes the form; Cancel gets its result from the button's DialogResult property.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.GVLObject
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_f_networkvariables.htm")]
    [AssociatedOnlineHelpTopic("core.frame.overview.chm::/network_variables.htm")]
	public class NetworkProtocolSettings : Form
	{
		private TreeTableView _treeTableView;
        private Button _buttonOK;
        private Button _buttonCancel;
		
		private System.ComponentModel.Container components = null;
        private INetVarParameter[] _nwParams;
        private NetVarParameterModel _model;

        public NetworkProtocolSettings(INetVarParameter[] parameter)
		{
			InitializeComponent();
			
			_nwParams = parameter;
            // InitializeComponent has to run first because it creates _treeTableView. Refill comes
            // only after the model is attached. The model keeps the caller's array reference, not
            // a copy.
            _model = new NetVarParameterModel(_nwParams);
		    _treeTableView.Model = _model;
		    _model.Refill();
       }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkProtocolSettings));
            this._treeTableView = new TreeTableView();
            this._buttonOK = new Button();
            this._buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // _treeTableView
            // 
            this._treeTableView.AccessibleDescription = null;
            this._treeTableView.AccessibleName = null;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BackgroundImage = null;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.Font = null;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = true;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = false;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.OpenEditOnDblClk = true;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = false;
            this._treeTableView.ShowRootLines = false;
            // 
            // _buttonOK
            // 
            this._buttonOK.AccessibleDescription = null;
            this._buttonOK.AccessibleName = null;
            resources.ApplyResources(this._buttonOK, "_buttonOK");
            this._buttonOK.BackgroundImage = null;
            this._buttonOK.Font = null;
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Click += new EventHandler(this._buttonOK_Click);
            // 
            // _buttonCancel
            // 
            this._buttonCancel.AccessibleDescription = null;
            this._buttonCancel.AccessibleName = null;
            resources.ApplyResources(this._buttonCancel, "_buttonCancel");
            this._buttonCancel.BackgroundImage = null;
            this._buttonCancel.DialogResult = DialogResult.Cancel;
            this._buttonCancel.Font = null;
            this._buttonCancel.Name = "_buttonCancel";
            // 
            // NetworkProtocolSettings
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._buttonOK);
            this.Controls.Add(this._treeTableView);
            this.Font = null;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkProtocolSettings";
            this.ShowIcon = false;
            this.ResumeLayout(false);
		}

        private void _buttonOK_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close so the caller sees OK once the form closes.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
	}

    /// <summary>
    /// Table model with three columns; the last AddColumn argument is true only for the value
    /// column.
    /// </summary>
    class NetVarParameterModel : AbstractTreeTableModel
    {
        private INetVarParameter[] _params;

        public NetVarParameterModel(INetVarParameter[] prms)
        {
            _params = prms;
            UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextParameter"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextValue"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextDefaultValue"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public void Refill()
        {
            // Clearing first means Refill can run again without duplicating rows. Nodes are added
            // as root nodes in array order, so an empty array gives an empty table.
            UnderlyingModel.ClearRootNodes();
            ArrayList parameter = new ArrayList();
            foreach (var p in _params)
            {
                var nd = new NetVarParameterNode(p, this);
                UnderlyingModel.AddRootNode(nd);
                parameter.Add(p.Name);
            }
        }
    }
}
