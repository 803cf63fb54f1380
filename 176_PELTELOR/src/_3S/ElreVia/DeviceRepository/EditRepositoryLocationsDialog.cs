/*
 * Dialog that lets the user list, add, edit, remove and reorder device repository locations in a
 * two-column tree-table view. The view's RepositoryModel is attached in OnLoad, and every later
 * step reads it through the Model property, so OnLoad must run before any handler. Each button
 * handler opens a sub-dialog or prompt and asks the model to change both the global source list
 * and its rows. Any exception is reported through the message service, and UpdateControlStates
 * then re-enables the buttons for the resulting selection. SelectedRepository reads and restores
 * the selection by mapping between view nodes and repository sources.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.DeviceRepository
{
	public class EditRepositoryLocationsDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label _repositoriesLabel;
		private System.Windows.Forms.Button _addButton;
		private System.Windows.Forms.Button _modifyButton;
		private System.Windows.Forms.Button _removeButton;
		/// <summary>
		/// Rows are RepositoryNode objects; the designer leaves Model null and OnLoad supplies it.
		/// </summary>
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _repositoriesView;
		private System.Windows.Forms.Label _divider;
		private System.Windows.Forms.Button _closeButton;
		private System.Windows.Forms.Button _moveUpButton;
		private System.Windows.Forms.Button _moveDownButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public EditRepositoryLocationsDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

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

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// The model must exist before UpdateControlStates runs, since that method calls
			// CanMoveUp and CanMoveDown on it.
			_repositoriesView.Model = new RepositoryModel();
			// Splits the width left beside a vertical scroll bar two to one between location and
			// name: a 317-pixel view with a 17-pixel bar gives nWidth 300, so the columns are 200
			// and 100.
			int nWidth = _repositoriesView.Width - SystemInformation.VerticalScrollBarWidth;
			_repositoriesView.Columns[0].Width = 2 * nWidth / 3;
			_repositoriesView.Columns[1].Width = nWidth / 3;

			UpdateControlStates(true);
		}

		/// <summary>
		/// Internal repositories can be reordered but not modified or removed. With no selection
		/// only Add stays enabled, because the model reports no position for null. Focus moves to
		/// the view only when the caller asks, so a selection change does not steal it.
		/// </summary>
		private void UpdateControlStates(bool bFocusRepositoriesView)
		{
			IRepositorySource repository = SelectedRepository;

			_addButton.Enabled = true;
			_modifyButton.Enabled = repository != null && !repository.Internal;
			_removeButton.Enabled = repository != null && !repository.Internal;
			_moveUpButton.Enabled = Model.CanMoveUp(repository);
			_moveDownButton.Enabled = Model.CanMoveDown(repository);

			if (bFocusRepositoriesView)
			{
				_repositoriesView.Focus();
			}
		}

		private RepositoryModel Model
		{
			get { return (RepositoryModel)_repositoriesView.Model; }
		}

		/// <summary>
		/// The getter yields null when the focused view node is missing or is not a RepositoryNode.
		/// The setter selects and focuses the matching row, and does nothing when the source has no
		/// row.
		/// </summary>
		private IRepositorySource SelectedRepository
		{
			get
			{
				TreeTableViewNode viewNode = _repositoriesView.FocusedNode;
				return (_repositoriesView.GetModelNode(viewNode) as RepositoryNode) == null
					? null : (_repositoriesView.GetModelNode(viewNode) as RepositoryNode).Repository;
			}
			set
			{
				RepositoryNode node = Model.GetRepositoryNode(value);	
				TreeTableViewNode viewNode = _repositoriesView.GetViewNode(node);
				if (viewNode != null)
				{
					viewNode.Selected = true;
					viewNode.Focus(0);
				}
			}
		}

		/// <summary>
		/// Returns true for every folder, so Add and the relocation prompt in Modify always get
		/// past this check.
		/// </summary>
		private bool AssertConsistency(string stRootFolder)
		{
			return true;
		}


		#region Designer generated Code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditRepositoryLocationsDialog));
			this._repositoriesLabel = new System.Windows.Forms.Label();
			this._addButton = new System.Windows.Forms.Button();
			this._modifyButton = new System.Windows.Forms.Button();
			this._removeButton = new System.Windows.Forms.Button();
			this._repositoriesView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._divider = new System.Windows.Forms.Label();
			this._closeButton = new System.Windows.Forms.Button();
			this._moveUpButton = new System.Windows.Forms.Button();
			this._moveDownButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _repositoriesLabel
			// 
			resources.ApplyResources(this._repositoriesLabel, "_repositoriesLabel");
			this._repositoriesLabel.Name = "_repositoriesLabel";
			// 
			// _addButton
			// 
			resources.ApplyResources(this._addButton, "_addButton");
			this._addButton.Name = "_addButton";
			this._addButton.Click += new System.EventHandler(this.OnAddButtonClick);
			// 
			// _modifyButton
			// 
			resources.ApplyResources(this._modifyButton, "_modifyButton");
			this._modifyButton.Name = "_modifyButton";
			this._modifyButton.Click += new System.EventHandler(this.OnModifyButtonClick);
			// 
			// _removeButton
			// 
			resources.ApplyResources(this._removeButton, "_removeButton");
			this._removeButton.Name = "_removeButton";
			this._removeButton.Click += new System.EventHandler(this.OnRemoveButtonClick);
			// 
			// _repositoriesView
			// 
			resources.ApplyResources(this._repositoriesView, "_repositoriesView");
			this._repositoriesView.BackColor = System.Drawing.SystemColors.Window;
			this._repositoriesView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._repositoriesView.DoNotShrinkColumnsAutomatically = false;
			this._repositoriesView.GridLines = false;
			this._repositoriesView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._repositoriesView.HideSelection = false;
			this._repositoriesView.ImmediateEdit = false;
			this._repositoriesView.Indent = 20;
			this._repositoriesView.KeepColumnWidthsAdjusted = false;
			this._repositoriesView.Model = null;
			this._repositoriesView.MultiSelect = false;
			this._repositoriesView.Name = "_repositoriesView";
			this._repositoriesView.OpenEditOnDblClk = false;
			this._repositoriesView.ReadOnly = false;
			this._repositoriesView.Scrollable = true;
			this._repositoriesView.ShowLines = false;
			this._repositoriesView.ShowPlusMinus = false;
			this._repositoriesView.ShowRootLines = false;
			this._repositoriesView.SelectionChanged += new System.EventHandler(this.OnRepositoriesViewSelectionChanged);
			// 
			// _divider
			// 
			resources.ApplyResources(this._divider, "_divider");
			this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._divider.Name = "_divider";
			// 
			// _closeButton
			// 
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._closeButton.Name = "_closeButton";
			// 
			// _moveUpButton
			// 
			resources.ApplyResources(this._moveUpButton, "_moveUpButton");
			this._moveUpButton.Name = "_moveUpButton";
			this._moveUpButton.Click += new System.EventHandler(this.OnMoveUpButtonClick);
			// 
			// _moveDownButton
			// 
			resources.ApplyResources(this._moveDownButton, "_moveDownButton");
			this._moveDownButton.Name = "_moveDownButton";
			this._moveDownButton.Click += new System.EventHandler(this.OnMoveDownButtonClick);
			// 
			// EditRepositoryLocationsDialog
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._moveDownButton);
			this.Controls.Add(this._moveUpButton);
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._divider);
			this.Controls.Add(this._repositoriesView);
			this.Controls.Add(this._removeButton);
			this.Controls.Add(this._modifyButton);
			this.Controls.Add(this._addButton);
			this.Controls.Add(this._repositoriesLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditRepositoryLocationsDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


		#region Event handlers (and others)

		private void OnLocationTextBoxTextChanged(object sender, EventArgs e)
		{
			UpdateControlStates(false);
		}

		private void OnNameTextBoxTextChanged(object sender, EventArgs e)
		{
			UpdateControlStates(false);
		}

		private void OnRepositoriesViewSelectionChanged(object sender, EventArgs e)
		{
			UpdateControlStates(false);
		}

		private void OnAddButtonClick(object sender, EventArgs e)
		{
			try
			{
				EditRepositoryLocationDialog dialog = new EditRepositoryLocationDialog();
				dialog.Initialize(null);
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					if (AssertConsistency(dialog.ReposLocation))
					{
						// The new source goes before the currently selected one, or at the end
						// when nothing is selected; its row is then selected.
						RepositoryNode node = Model.Add(dialog.ReposLocation, dialog.ReposName, SelectedRepository);
						TreeTableViewNode viewNode = _repositoriesView.GetViewNode(node);
						if (viewNode != null)
						{
							viewNode.Selected = true;
							viewNode.Focus(0);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Exception");
			}
			// Runs after success, cancel or error alike, so the buttons match whatever selection
			// results.
			UpdateControlStates(true);
		}
 
		private void OnRemoveButtonClick(object sender, EventArgs e)
		{
			try
			{
				// Yes removes the source with bDestroy true, and No removes it with false. Cancel,
				// or any other result, leaves it in place. No is the default answer.
				switch (APEnvironment.MessageService.Prompt(Strings.RemoveRepositoryPrompt, PromptChoice.YesNoCancel, PromptResult.No, "RemoveRepositoryPrompt"))
				{
					case PromptResult.Yes:
						Model.Remove(SelectedRepository, true);
						break;
					case PromptResult.No:
						Model.Remove(SelectedRepository, false);
						break;
				}
			}
			catch (System.Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Exception");
			}
			UpdateControlStates(true);
		}
	
		private void OnModifyButtonClick(object sender, EventArgs e)
		{
			try
			{
				EditRepositoryLocationDialog dialog = new EditRepositoryLocationDialog();				
				dialog.Initialize(SelectedRepository);
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					bool bMove = false;

					// Both paths are normalized and lower-cased, so a change of letter case alone,
					// such as C:\Repo to c:\repo, counts as the same location and raises no
					// prompt.
					string stOldLocation = Common.NormalizePath(SelectedRepository.LocationUrl).ToLowerInvariant();
					string stNewLocation = Common.NormalizePath(dialog.ReposLocation).ToLowerInvariant();
					if (stOldLocation != stNewLocation && AssertConsistency(stNewLocation))
					{
						{
							// Yes asks for the devices to be moved to the new location, and No
							// only repoints the source. Cancel returns at once, leaving everything
							// unchanged and skipping the control refresh at the end.
							PromptResult result = APEnvironment.MessageService.Prompt(Strings.ModifyRepositoryPrompt, PromptChoice.YesNoCancel, PromptResult.Yes, "ModifyRepositoryPrompt");
							switch (result)
							{
								case PromptResult.Yes:
									bMove = true;
									break;
								case PromptResult.No:
									bMove = false;
									break;
								default:
									return;
							}
						}
					}
					// Also runs when the location is unchanged, so a rename alone updates the name
					// without any move.
					Model.Modify(SelectedRepository, dialog.ReposLocation, dialog.ReposName, bMove);
				}
			}
			catch (System.Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "Exception");
			}
			UpdateControlStates(true);
		}

		private void OnMoveUpButtonClick(object sender, EventArgs e)
		{
			try
			{
				try
				{					
					// The outer finally restores the cursor even if showing the error message
					// itself throws.
					Cursor = Cursors.WaitCursor;
					
					IRepositorySource repository = SelectedRepository;
					Model.MoveUp(repository);
					// Reselects the moved source, because the model removes its row and inserts it
					// again.
					SelectedRepository = repository;				
				}
				catch (System.Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "Exception");
				}
			}
			finally
			{
				Cursor = Cursors.Default;
			}
			
			UpdateControlStates(true);
		}

		private void OnMoveDownButtonClick(object sender, EventArgs e)
		{
			try
			{
				try
				{
					Cursor = Cursors.WaitCursor;
					
					IRepositorySource repository = SelectedRepository;
					Model.MoveDown(repository);
					// As with move up, this reselects the source after its row is reinserted one
					// place lower.
					SelectedRepository = repository;
				}
				catch (System.Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "Exception");
				}
			}
			finally
			{
				Cursor = Cursors.Default;
			}
			
			UpdateControlStates(true);
		}
		#endregion
	}
}
