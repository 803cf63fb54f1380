/*
 * Contract for the main window's data context, which exposes one inner main view model.
 */
using Aldario.Common.NotifyPropertyChanged;

using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;

namespace Aldario.PdfViewer.WpfApp.UI.ViewModels.Interfaces
{
	public interface IMainWindowViewModel : INPCBase
	{
		IMainViewModel MainViewModel { get; }
	}
}
