using System.Collections.ObjectModel;
using System.Windows.Input;
using Aldario.Common.NotifyPropertyChanged;

namespace Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces
{
    public interface ISearchViewModel : INPCBase
    {
        IMainViewModel MainViewModel { get; }
        bool WholeWord { get; set; }
        bool CaseSensitive { get; set; }
        /// <summary>
        /// May hold several terms joined with " OR " when set through the viewer API.
        /// </summary>
        string SearchTerm { get; set; }
        ObservableCollection<ISearchResultItemViewModel> SearchResults { get; }
        ICommand StartSearchCommand { get; }
        ICommand ClearSearchResultsCommand { get; }
        void StartSearch();
        /// <summary>
        /// Ends the searches still running on the document, e.g. before it is closed.
        /// </summary>
        void EndSearches(Models.PdfDocumentModel documentModel);
    }
}
