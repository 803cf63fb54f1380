/*
 * Lets the user pick or type a repository name and stores it under the "Repository" key of an
 * ITestDataAccess. OnLoad fills the combo box and its autocomplete list from the library manager's
 * repositories, and Reload puts the stored value back into the text. Save and SaveAndValidate
 * write the key, or remove it when the text is empty and AllowEmptyInput is set. Validate shows
 * configuration messages named "Repository" on the combo box. When the combo box validates or the
 * clear button is clicked, the control walks up its parents to the first ITestCaseConfiguratorPage
 * and asks it to save and validate the whole page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverLibraries.ConfigPages
{
	public class RepositoryControl : UserControl
	{
		private IContainer components;
		private ComboBox _comboBox;
		private Button _clearButton;
		private System.Windows.Forms.ToolTip _toolTip;
		private TableLayoutPanel _tableLayoutPanel;
		private ErrorProvider _errorProvider;

		bool _allowEmptyInput = true;

		public RepositoryControl()
		{
			InitializeComponent();
			// A negative icon padding draws the error icon over the combo box's own area instead
			// of to its right.
			_errorProvider.SetIconPadding( _comboBox, -30 );
		}

		public string Repository => _comboBox.Text;

		public void Reload( ITestDataAccess dataAccess )
		{
			// A missing key yields an empty text.
			_comboBox.Text = dataAccess.ReadString( "Repository", string.Empty );
		}

		public bool SaveAndValidate( ITestDataAccess dataAccess, out string stMessage, out Control failedControl )
		{
			// Initialize output values
			stMessage = null;
			failedControl = null;

			// An empty text is the only case that can fail; any non-empty text is written as it
			// stands.
			if ( string.IsNullOrEmpty( _comboBox.Text ) )
			{
				if ( _allowEmptyInput )
				{
					dataAccess.Remove( "Repository" );
				}
				else
				{
					// Do not allow empty or null reposity name
					stMessage = Strings.Error_ConfigEntry_NullOrEmpty;
					failedControl = _comboBox;
					_errorProvider.SetError( _comboBox, Strings.Error_ConfigEntry_NullOrEmpty );
					return false;
				}
			}
			else
			{
				dataAccess.UpdateString( "Repository", _comboBox.Text );
			}
			// A successful save also clears an error icon left from an earlier failure.
			_errorProvider.SetError( _comboBox, string.Empty );
			return true;
		}

		protected override void OnLoad( EventArgs e )
		{
			// In the designer, returning here keeps the control from querying the library manager.
			if ( DesignMode )
				return;
			try
			{
				// The list and the autocomplete source are rebuilt from the same names, so a
				// repeated load replaces the entries instead of adding to them.
				_comboBox.AutoCompleteCustomSource = new AutoCompleteStringCollection();
				_comboBox.Items.Clear();
				IManagedLibraryRepository[] repositories = Utilities.ManagedLibraryMgr.GetAllRepositories();
				string[] repostrings = new string[repositories.Length];
				for ( int i = 0; i < repositories.Length; i++ )
				{
					repostrings[i] = repositories[i].Name;
				}

				_comboBox.Items.AddRange( repostrings );
				_comboBox.AutoCompleteCustomSource.AddRange( repostrings );
			}
			catch
			{ }
		}

		void _clearRepoNameButton_Click( object sender, EventArgs e )
		{
			_comboBox.Text = "";
			// In case the text has not been changed...
			_comboBox.SelectedIndex = -1;
			// Saves and validates the enclosing page at once, so the cleared value is stored.
			OnValidating( this, new CancelEventArgs() );
		}

		// Add our properties to Designer.
		[Browsable( true )]
		public bool AllowEmptyInput
		{
			get { return _allowEmptyInput; }
			set
			{
				_allowEmptyInput = value;
				// The clear button is shown only while an empty name is allowed.
				_clearButton.Visible = value;
			}
		}

		[Browsable( true )]
		public string ToolTip
		{
			get { return _toolTip.GetToolTip( this ); }
			set
			{
				_toolTip.SetToolTip( this, value );
				// Only direct children get the tooltip. The getter reads the control's own
				// tooltip.
				foreach ( Control child in Controls )
				{
					_toolTip.SetToolTip( child, value );
				}
			}
		}

		void _comboBox_TextChanged( object sender, EventArgs e )
		{
			// Raise the TextChanged event for the whole control here.
			OnTextChanged( e );
		}

		internal void Save( ITestDataAccess dataAccess )
		{
			// When empty input is not allowed, an empty text falls through and is written as an
			// empty string.
			if ( string.IsNullOrEmpty( _comboBox.Text ) && _allowEmptyInput )
			{
				dataAccess.Remove( "Repository" );
				return;
			}

			dataAccess.UpdateString( "Repository", _comboBox.Text );
		}

		/// <summary>
		/// Only the first matching message fills stMessage and failedControl, and only if no
		/// earlier control has already set failedControl. Each later match overwrites the icon
		/// text, so with messages A then B, stMessage is A and the icon shows B.
		/// </summary>
		internal void Validate( ICollection<IMessage> messages, ref string stMessage, ref Control failedControl )
		{
			// Reset error messages
			_errorProvider.SetError( _comboBox, "" );

			if ( messages == null || messages.Count == 0 )
				return;

			// Analyze the configuration messages
			foreach ( var message in messages )
			{
				if ( message is IConfigurationMessage configurationMessage && configurationMessage.Name == "Repository" )
				{
					// Take the first message and set failedControl
					if ( failedControl == null )
					{
						stMessage = configurationMessage.Text;
						failedControl = _comboBox;
					}
					// Mark repository name control
					_errorProvider.SetError( _comboBox, configurationMessage.Text );
				}
			}
		}


		/// <summary>
		/// Every time the repository changes update the test action result
		/// </summary>
		void OnValidating( object sender, CancelEventArgs e )
		{
			// Search upwards for the ITestCaseConfiguratorPage
			for ( Control child = Parent; child != null; child = child.Parent )
			{
				if ( child is ITestCaseConfiguratorPage page )
				{
					// The page's result is discarded; the page itself reports any errors.
					page.SaveAndValidate( out _, out _ );
					return;
				}
			}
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
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager( typeof( RepositoryControl ) );
			_comboBox = new ComboBox();
			_clearButton = new Button();
			_toolTip = new System.Windows.Forms.ToolTip( components );
			_tableLayoutPanel = new TableLayoutPanel();
			_errorProvider = new ErrorProvider( components );
			_tableLayoutPanel.SuspendLayout();
			( (ISupportInitialize)_errorProvider ).BeginInit();
			SuspendLayout();
			// 
			// _comboBox
			// 
			resources.ApplyResources( _comboBox, "_comboBox" );
			_comboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			_comboBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
			_comboBox.Name = "_comboBox";
			_comboBox.TextChanged += _comboBox_TextChanged;
			_comboBox.Validating += OnValidating;
			// 
			// _clearButton
			// 
			resources.ApplyResources( _clearButton, "_clearButton" );
			_clearButton.Name = "_clearButton";
			_clearButton.UseVisualStyleBackColor = true;
			_clearButton.Click += _clearRepoNameButton_Click;
			// 
			// _tableLayoutPanel
			// 
			resources.ApplyResources( _tableLayoutPanel, "_tableLayoutPanel" );
			_tableLayoutPanel.Controls.Add( _clearButton, 1, 0 );
			_tableLayoutPanel.Controls.Add( _comboBox, 0, 0 );
			_tableLayoutPanel.Name = "_tableLayoutPanel";
			// 
			// _errorProvider
			// 
			_errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			_errorProvider.ContainerControl = this;
			// 
			// RepositoryControl
			// 
			resources.ApplyResources( this, "$this" );
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add( _tableLayoutPanel );
			Name = "RepositoryControl";
			_tableLayoutPanel.ResumeLayout( false );
			_tableLayoutPanel.PerformLayout();
			( (ISupportInitialize)_errorProvider ).EndInit();
			ResumeLayout( false );
			PerformLayout();
		}
	}
}
