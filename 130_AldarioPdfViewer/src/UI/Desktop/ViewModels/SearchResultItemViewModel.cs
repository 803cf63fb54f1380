/*
 * One search hit prepared for display. The constructor wraps the model and asks PdfSearchService
 * once for the prefix, found and suffix text. The class does not raise change notifications, so
 * setting these strings later does not update bound views.
 */
using Aldario.Common.NotifyPropertyChanged;
using Aldario.PdfViewer.UI.Desktop.Models;
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;

namespace Aldario.PdfViewer.UI.Desktop.ViewModels
{
    public class SearchResultItemViewModel : ISearchResultItemViewModel
    {
        public SearchResultItemViewModel(SearchResultItemModel searchResultItemModel)
        {
            SearchResultItemModel = searchResultItemModel;
            var pdfSearchService = new Logic.Services.PdfSearchService();
            PrefixText = pdfSearchService.GetPrefixText(searchResultItemModel);
            FoundText = pdfSearchService.GetFoundText(searchResultItemModel);
            SuffixText = pdfSearchService.GetSuffixText(searchResultItemModel);
        }

        public SearchResultItemModel SearchResultItemModel { get; }
        public string PrefixText { get; set; }
        public string FoundText { get; set; }
        public string SuffixText { get; set; }
    }
}
