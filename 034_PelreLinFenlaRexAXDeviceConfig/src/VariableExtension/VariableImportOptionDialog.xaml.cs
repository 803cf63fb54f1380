/*
 * Code-behind for the modal offline import dialog: it binds to the view model passed in and
 * refuses to close while an import is running. On closing, it stores the chosen property flags so
 * that the next dialog opens with them.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using PelreLin.FenlaRex.ControlLib;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
	[AssociatedOnlineHelpTopic("BribeLor-AX.chm::/variable_export_and_import.htm")]
	[AssociatedOnlineHelpTopic("BribeLor-AX.chm::/variable_export_and_import.htm")]
	public partial class VariableImportOptionDialog : AssociatedHelpWindow
	{
		protected override object OnlineHelpService => APEnvironment.OnlineHelpService;

		private VariableImportOptionDialogVM ViewModel
		{
			get
			{
				return base.DataContext as VariableImportOptionDialogVM;
			}
		}

		public VariableImportOptionDialog(VariableImportOptionDialogVM viewModel)
		{
			base.DataContext = viewModel;
			InitializeComponent();
		}

		/// <summary>
		/// Close Button Click Event Handler Method
		/// </summary>
		/// <param name="sender">the object which has emit the event</param>
		/// <param name="e">EventArgs</param>
		private void BtnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

        protected override void OnClosing(CancelEventArgs e)
		{
			// Cancelling here also covers the close button, since Close() raises this same event.
			if (ViewModel.IsImporting)
			{
				e.Cancel = true;
				return;
			}

			VariableImportOptionDialogVM.SetInitialImportFlags(ViewModel.ImportFlags.Value);
		}
	}
}
