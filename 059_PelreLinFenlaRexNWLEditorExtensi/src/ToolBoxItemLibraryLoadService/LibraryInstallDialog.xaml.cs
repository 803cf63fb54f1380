/*
 * Prompts the user to install a missing library named by LibraryTitle. Install builds a file
 * filter with a parallel list of library GUIDs, lets the user pick a file, and hands the file, the
 * chosen filter's GUID and the title to the install helper. Success closes with a true result;
 * otherwise the window is usable again.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using PelreLin.FenlaRex.NWLEditorExtension.Resources;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.NWLEditorExtension.ToolBoxItemLibraryLoadService
{
	/// <summary>
	/// Interaction logic for LibraryInstallDialog.xaml
	/// </summary>
	public partial class LibraryInstallDialog : System.Windows.Window
	{
		/// <summary>
		/// Key under which the picker's state is restored before showing and stored after OK.
		/// </summary>
		static readonly Guid DialogStateGuid = new Guid("{09F83147-FB92-48C7-BE78-5DD33258CD3D}");
		private string libraryTitle;

		public LibraryInstallDialog()
		{
			this.InitializeComponent();
			this.DataContext = this;
			this.ResizeMode = System.Windows.ResizeMode.NoResize;
		}

		public string LibraryTitle
		{
			get
			{
				return this.libraryTitle;
			}
			set
			{
				this.libraryTitle = value;
				this.text_block.Text = String.Format(CultureInfo.CurrentUICulture, Resource.INSTALL_LIBRARY_TEXT_FORMAT, LibraryTitle);
			}
		}

		private void InstallButton_Click(object sender, RoutedEventArgs e)
		{
			String filter;
			LList<Guid> guids;
			// Blocks repeated clicks while picking and installing; every path except success
			// re-enables the window.
			IsEnabled = false;
			
			InstallLibraryHelper.MakeFilter(out filter, out guids);

			System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog
			{
				Filter = filter,
				FilterIndex = 1,
				Multiselect = true,
				Title = Resource.SELECT_LIBRARY
			};
			PELTELOR.ElreVia.Controls.Common.FileDialogHelper.RestoreState(dlg, DialogStateGuid);

			Guid selectedGuid;
			String selectedFileName;
			if (dlg.ShowDialog(SystemInstances.FrameForm) == System.Windows.Forms.DialogResult.OK)
			{
				FileDialogHelper.StoreState(dlg, DialogStateGuid);
				// FilterIndex is 1-based and guids 0-based, so picking the second filter gives
				// FilterIndex 2 and guids[1].
				selectedGuid = guids[dlg.FilterIndex - 1];
				selectedFileName = dlg.FileName;
			}
			else
			{
				IsEnabled = true;
				return;
			}

			//On commence l'installation
			Cursor = Cursors.Wait;
			if (InstallLibraryHelper.InstalMissingLibrary(selectedFileName, selectedGuid, LibraryTitle))
			{
				Cursor = Cursors.None;
				// Setting DialogResult on a modally shown window closes it.
				DialogResult = true;
			}
			else
			{
				IsEnabled = true;
				Cursor = Cursors.Arrow;
			}
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}
	}
}
