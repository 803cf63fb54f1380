using System;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;


namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
	public partial class ReadDirectoryPage : UserControl, ITestCaseConfiguratorPage
	{
		#region Construction
	
		/// <summary>
		/// Creates an empty page
		/// </summary>
		public ReadDirectoryPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Creates a page for editing an TestDrvFileTransfer.ReadDirectory action
		/// </summary>
		public ReadDirectoryPage(ITestAction action) : this()
		{
			_action = action;
		}

		#endregion Construction

		#region ITestCaseConfiguratorPage Members
		
		/// <summary>
		/// Returns the empty page name
		/// </summary>
		public string PageName
		{
			get { return null; }
		}
		
		/// <summary>
		/// Returns this control
		/// </summary>
		public Control Control
		{
			get { return this; }
		}
		
		/// <summary>
		/// Loads the action and shows its contents
		/// </summary>
		public void Reload()
		{
			TestCaseData storage = new TestCaseData(_action);
			_model = new ReadDirectoryModel();
			_model.Load(storage);
			// Each Reload builds a new model, so unsaved edits are dropped; rebinding points both
			// text boxes at it.
			readDirectoryModelBindingSource.DataSource = _model;
			// A mode that matches none of the three leaves every button unchecked, and
			// SaveAndValidate then keeps the loaded mode.
			_rbModeDontExist.Checked = _model.Mode == ReadDirectoryMode.DontExist;
			_rbModeExist.Checked = _model.Mode == ReadDirectoryMode.Exist;
			_rbModeMatch.Checked = _model.Mode == ReadDirectoryMode.Match;

			_ttvDirEntries.Model = new DirectoryEntryTreeTableModel(_model);
		}

		/// <summary>
		/// Validates the user input and saves the action
		/// </summary>
		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			
			if (_rbModeExist.Checked )
				_model.Mode = ReadDirectoryMode.Exist;
			else if (_rbModeDontExist.Checked )
				_model.Mode = ReadDirectoryMode.DontExist;
			else if (_rbModeMatch.Checked )
				_model.Mode = ReadDirectoryMode.Match;

			// Reload must have run first, otherwise _model is null. Entry edits made in the tree
			// are saved too, since its model wraps this same _model.
			_model.Save(new TestCaseData(_action));
			
			// No input is rejected here; the method always reports success.
			stMessage = null;
			failedControl = null;
			return true;
		}
		
		/// <summary>
		/// Determines if the standard command delete is available
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// Delete is offered only while the entry list has focus and something is selected.
			return commandGuid == StandardCommandGuids.GUID_EDITDELETE && _ttvDirEntries.ContainsFocus && _ttvDirEntries.SelectedNodes.Count > 0;
		}
		
		/// <summary>
		/// Excecutes the standard command delete
		/// </summary>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == StandardCommandGuids.GUID_EDITDELETE && _ttvDirEntries.ContainsFocus)
			{
				DirectoryEntryTreeTableModel model = _ttvDirEntries.Model as DirectoryEntryTreeTableModel;
				if (model == null)
					return;
				// Highest index first, so each removal leaves the lower indices valid.
				foreach (int nIndex in _ttvDirEntries.SelectedNodes.Select(node => node.Index).OrderByDescending(n => n).ToList())
					model.RemoveAt(nIndex);
			}
		}

		#endregion ITestCaseConfiguratorPage Members

		#region Variables

		/// <summary>
		/// The test action that is configurated with this control
		/// </summary>
		private ITestAction _action;
		/// <summary>
		/// The content of the configuration editor
		/// </summary>
		private ReadDirectoryModel _model;
		#endregion Variables
	}
}
