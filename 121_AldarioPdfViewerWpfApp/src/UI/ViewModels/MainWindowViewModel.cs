/*
 * Data context of the main window. It creates its main view model once in the constructor, and the
 * application restores widths and opens documents through that view model.
 */
using Aldario.Common.NotifyPropertyChanged;

using Aldario.PdfViewer.UI.Desktop.ViewModels;
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;
using Aldario.PdfViewer.WpfApp.UI.ViewModels.Interfaces;

namespace Aldario.PdfViewer.WpfApp.UI.ViewModels
{
	public class MainWindowViewModel : NPCBase, IMainWindowViewModel
	{
		#region Properties

		public IMainViewModel MainViewModel { get; }

		#endregion Properties

		public MainWindowViewModel()
		{
			MainViewModel = new MainViewModel();
		}
	}
}
