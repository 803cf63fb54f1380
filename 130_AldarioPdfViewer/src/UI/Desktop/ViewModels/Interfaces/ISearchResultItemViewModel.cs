/*
 * Describes one search hit for display, split into the text before it, the hit itself and the text
 * after it.
 */
using Aldario.PdfViewer.UI.Desktop.Models;

namespace Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces
{
    public interface ISearchResultItemViewModel
    {
        SearchResultItemModel SearchResultItemModel { get; }
        string PrefixText { get; }
        string FoundText { get; }
        string SuffixText { get; }
    }
}
