/*
 * Shows a modal list of items and returns the one the user picked. SelectItem fills a fresh
 * dialog, shows it, and returns the selected item as T. It returns null when the dialog closes
 * without OK or the selection is not a T.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverLibraries.ConfigPages
{
	public class SelectFromListDialog : Form
	{
		private IContainer components;
		private ListBox _libraryListBox;
		private Button _okButton;
		private Button _cancelButton;

		public SelectFromListDialog()
		{
			InitializeComponent();
		}

		public static T SelectItem<T>( IWin32Window parent, string stTitle, T[] choices ) where T : class
		{
			using ( SelectFromListDialog dialog = new SelectFromListDialog() )
			{
				dialog.Text = stTitle;
				dialog._libraryListBox.Items.AddRange( choices );
				if ( dialog.ShowDialog( parent ) == DialogResult.OK )
					return dialog._libraryListBox.SelectedItem as T;
			}
			return null;
		}

		private void _libraryListBox_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Prevent OK when no item is selected
			_okButton.Enabled = _libraryListBox.SelectedIndex >= 0;
		}

		private void _libraryListBox_DoubleClick( object sender, EventArgs e )
		{
			// Select an item and close the dialog with OK
			if ( _libraryListBox.SelectedIndex >= 0 )
				DialogResult = DialogResult.OK;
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
			ComponentResourceManager resources = new ComponentResourceManager( typeof( SelectFromListDialog ) );
			_libraryListBox = new ListBox();
			_okButton = new Button();
			_cancelButton = new Button();
			SuspendLayout();
			// 
			// _libraryListBox
			// 
			resources.ApplyResources( _libraryListBox, "_libraryListBox" );
			_libraryListBox.FormattingEnabled = true;
			_libraryListBox.Name = "_libraryListBox";
			_libraryListBox.SelectedIndexChanged += _libraryListBox_SelectedIndexChanged;
			_libraryListBox.DoubleClick += _libraryListBox_DoubleClick;
			// 
			// _okButton
			// 
			resources.ApplyResources( _okButton, "_okButton" );
			_okButton.DialogResult = DialogResult.OK;
			_okButton.Name = "_okButton";
			_okButton.UseVisualStyleBackColor = true;
			// 
			// _cancelButton
			// 
			resources.ApplyResources( _cancelButton, "_cancelButton" );
			_cancelButton.DialogResult = DialogResult.Cancel;
			_cancelButton.Name = "_cancelButton";
			_cancelButton.UseVisualStyleBackColor = true;
			// 
			// SelectFromListDialog
			// 
			AcceptButton = _okButton;
			resources.ApplyResources( this, "$this" );
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _cancelButton;
			Controls.Add( _cancelButton );
			Controls.Add( _okButton );
			Controls.Add( _libraryListBox );
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			Name = "SelectFromListDialog";
			ShowInTaskbar = false;
			ResumeLayout( false );
		}
	}
}
