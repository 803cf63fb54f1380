using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverLibraries.ConfigPages
{
	[AssociatedOnlineHelpTopic( "elrevia_test_manager.chm::/_tm_test_action_libraries_uninstalllibrary.htm" )]
	public class UninstallLibraryPage : UserControl, ITestCaseConfiguratorPage2
	{
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;
		private LibraryControl _libraryControl;
		private RepositoryControl _reposityControl;
		private IContainer components;
		private TableLayoutPanel _tableLayoutPanel;
		private Label _repositoryLabel;

		/// <summary>
		/// Constructor, standalone appearance
		/// </summary>
		public UninstallLibraryPage()
		{
			InitializeComponent();
			_libraryControl = new LibraryControl();
			_libraryControl.AllowPlaceholders = false;
			_reposityControl = new RepositoryControl();
			_reposityControl.AllowEmptyInput = false;

			SuspendLayout();
			Controls.Add( _libraryControl );
			_libraryControl.AutoSize = true;
			_libraryControl.Dock = DockStyle.Top;
			_reposityControl.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			_tableLayoutPanel.Controls.Add( _reposityControl, 1, 0 );
			// The third column takes the library table's third column width so both rows line up.
			_tableLayoutPanel.ColumnStyles[2].Width = _libraryControl.MainTable.GetColumnWidths()[2];
			_tableLayoutPanel.Update();
			// The library table's first column and the repository label share one width, so the
			// input fields start at the same place.
			ISyncControlWidth sync = ComponentManager.Singleton.CreateInstance<ISyncControlWidth>( Guids.SyncControlWidth );
			// Sync the first column with the repository label
			sync.AddTable( _libraryControl.MainTable, 0 );
			sync.AddControl( _repositoryLabel );
			sync.Update();
			ResumeLayout();
		}

		/// <summary>
		/// Constructor for individual embedded into test action appearance
		/// </summary>
		/// <param name="action"></param>
		public UninstallLibraryPage( ITestAction action ) : this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess( action );
		}

		public string PageName { get { return null; } }
		public Control Control { get { return this; } }

		/// <summary>
		/// Needs the page built with an action. The parameterless constructor leaves the action and
		/// data access unset.
		/// </summary>
		public void Reload()
		{
			// Reload the data
			_libraryControl.Reload( _dataAccess );
			_reposityControl.Reload( _dataAccess );
			// Store empty configuration when new test action is added
			if ( _action.Configuration.Count == 0 )
				Save();
			// This marks errors right after loading, without saving the user's values.
			Validate( out _, out _ );
		}

		public bool SaveAndValidate( out string stMessage, out Control failedControl )
		{
			// Initialize output values
			stMessage = null;
			failedControl = null;

			// Try to save the configuration
			Save();

			return Validate( out stMessage, out failedControl );
		}

		public bool CanExecuteStandardCommand( Guid commandGuid )
		{
			// No standard commands are offered, so ExecuteStandardCommand is never expected to
			// run.
			return false;
		}

		public void ExecuteStandardCommand( Guid commandGuid )
		{
			throw new InvalidOperationException( Strings.Error_NotSupported );
		}

		/// <summary>
		/// Store application specific data into data access.
		/// </summary>
		public void Save()
		{
			_libraryControl.Save( _dataAccess );
			_reposityControl.Save( _dataAccess );
		}

		public bool CanSave { get { return true; } }

		/// <summary>
		/// This is the part of SaveAndValidate which acutally validates the configuration
		/// Since this is a standalone page in the test editor
		/// we do not have to save the configuration here.
		/// </summary>
		/// <param name="stMessage">This parameter is only used by test steps to save testresult message</param>
		/// <param name="failedControl">This parameter is used to set focus to failed control in page</param>
		private bool Validate( out string stMessage, out Control failedControl )
		{
			// Initialize output values
			stMessage = null;
			failedControl = null;

			// OnlineTestManager validated the configuration already
			ICollection<IMessage> messages;
			// The action validates itself and keeps its own messages.
			if ( _action is IValidateableObject action )
			{
				action.Validate();
				messages = action.ValidationMessages;
			}
			else
			{
				// Otherwise configuration has to be revalidated
				messages = TestActionUninstallLibrary.ValidateConfiguration( _action );
			}

			// Distribute messages to controls
			_libraryControl.Validate( messages, ref stMessage, ref failedControl );
			// The library goes first, so a library error wins the message and focus over a
			// repository error.
			_reposityControl.Validate( messages, ref stMessage, ref failedControl );

			// Messages with other names mark nothing and do not fail the page.
			return failedControl == null;
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager( typeof( UninstallLibraryPage ) );
			_tableLayoutPanel = new TableLayoutPanel();
			_repositoryLabel = new Label();
			_tableLayoutPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _tableLayoutPanel
			// 
			resources.ApplyResources( _tableLayoutPanel, "_tableLayoutPanel" );
			_tableLayoutPanel.Controls.Add( _repositoryLabel, 0, 0 );
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			// 
			// _repositoryLabel
			// 
			resources.ApplyResources( _repositoryLabel, "_repositoryLabel" );
			_repositoryLabel.Name = "_repositoryLabel";
			// 
			// UninstallLibraryPage
			// 
			resources.ApplyResources( this, "$this" );
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add( _tableLayoutPanel );
			Name = "UninstallLibraryPage";
			_tableLayoutPanel.ResumeLayout( false );
			_tableLayoutPanel.PerformLayout();
			ResumeLayout( false );
			PerformLayout();
		}
	}
}
