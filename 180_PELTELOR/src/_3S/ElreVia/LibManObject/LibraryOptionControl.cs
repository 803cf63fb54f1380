/*
 * Options page control that shows the library mappings in a two-column tree table view backed by a
 * MappingModel. The constructor builds the designer controls, attaches the model and then sizes
 * the columns. Pressing Delete maps the selected view nodes back to model nodes and hands them to
 * the model in one batch.
 */
namespace PELTELOR.ElreVia.LibManObject
{
    using System.ComponentModel;
    using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Controls.Collections;

    /// <summary>
    /// UserControl to define the library mapping options
    /// </summary>
    [AssociatedOnlineHelpTopic("core.Frame.Preferences.Options.chm::/Options_Libraries.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_dlg_options_lib.htm")]
    public class LibraryOptionControl : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TreeTableView _mappingListView;
        private OpenFileDialog _selectLibraryDialog;

        /// <summary>
        /// Standard Constructor
        /// </summary>
		public LibraryOptionControl()
		{
			// Must run first because it creates _mappingListView, which the following lines use.
			InitializeComponent();

            // Set the model.
            _mappingListView.Model = new MappingModel();

            // Set the column widths.
            _mappingListView.Columns[0].Width = (2 * _mappingListView.Width) / 3;
            // Gives the source column two thirds of the view's current width and the target column
            // one third; e.g. a width of 300 gives 200 and 100, with integer division dropping any
            // remainder.
            _mappingListView.Columns[1].Width = _mappingListView.Width / 3;
        }

        /// <summary>
        /// Copies the whole selection into an array before removing anything, so the removal works
        /// on a fixed set rather than on the live selection.
        /// </summary>
        private void _mappingListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // Prepare the selected nodes.
                MappingNode[] nodesToRemove = new MappingNode[_mappingListView.SelectedNodes.Count];
                for (int i = 0; i < nodesToRemove.Length; ++i)
                {
                    nodesToRemove[i] = (MappingNode)_mappingListView.GetModelNode(_mappingListView.SelectedNodes[i]);
                }

                // Remove the selected nodes.
                ((MappingModel)_mappingListView.Model).RemoveMappings(nodesToRemove);
			}
		}

        #region Component Designer code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class disposes the child
            // controls held in Controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label label1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryOptionControl));
            this._mappingListView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._selectLibraryDialog = new System.Windows.Forms.OpenFileDialog();
            label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _mappingListView
            // 
            this._mappingListView.AllowColumnReorder = false;
            this._mappingListView.AutoRestoreSelection = false;
            this._mappingListView.BackColor = System.Drawing.SystemColors.Window;
            this._mappingListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._mappingListView.DoNotShrinkColumnsAutomatically = false;
            this._mappingListView.ForceFocusOnClick = false;
            this._mappingListView.GridLines = true;
            this._mappingListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._mappingListView.HideSelection = false;
            this._mappingListView.ImmediateEdit = false;
            this._mappingListView.Indent = 20;
            this._mappingListView.KeepColumnWidthsAdjusted = false;
            resources.ApplyResources(this._mappingListView, "_mappingListView");
            this._mappingListView.Model = null;
            this._mappingListView.MultiSelect = true;
            this._mappingListView.Name = "_mappingListView";
            this._mappingListView.NoSearchStrings = false;
            this._mappingListView.OnlyWhenFocused = false;
            this._mappingListView.OpenEditOnDblClk = true;
            this._mappingListView.ReadOnly = false;
            this._mappingListView.Scrollable = true;
            this._mappingListView.ShowLines = false;
            this._mappingListView.ShowPlusMinus = false;
            this._mappingListView.ShowRootLines = false;
            this._mappingListView.ToggleOnDblClk = false;
            this._mappingListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this._mappingListView_KeyDown);
            // 
            // _selectLibraryDialog
            // 
            resources.ApplyResources(this._selectLibraryDialog, "_selectLibraryDialog");
            // 
            // LibraryOptionControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._mappingListView);
            this.Controls.Add(label1);
            resources.ApplyResources(this, "$this");
            this.Name = "LibraryOptionControl";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
