/*
 * Attached property that drives the library's WPF PdfViewer from a search result. The change
 * callback does all the work. It clears any earlier highlight, and if the new value carries a
 * found-text record, it highlights that text in aqua and scrolls the view to it. Setting null only
 * clears the highlight, and the callback does nothing on any element that is not a PdfViewer.
 */
using Aldario.PdfViewer.UI.Desktop.ViewModels.Interfaces;
using Patagames.Pdf;
using Patagames.Pdf.Net;
using Patagames.Pdf.Net.Controls.Wpf;
using System.Windows;

namespace Aldario.PdfViewer.UI.Desktop.Attachments.PdfViewer
{
    public class AttachedCurrentSearchResult : DependencyObject
    {
        /// <summary>
        /// The default is null, and OnCurrentSearchResultChanged runs on every value change, so
        /// highlighting follows whatever the binding supplies.
        /// </summary>
        public static readonly DependencyProperty CurrentSearchResultProperty =
            DependencyProperty.RegisterAttached("CurrentSearchResult", 
                                                typeof(ISearchResultItemViewModel), 
                                                typeof(AttachedCurrentSearchResult),
                                                new PropertyMetadata(null,OnCurrentSearchResultChanged));

        public static ISearchResultItemViewModel GetCurrentSearchResult(DependencyObject obj)
        {
            return (ISearchResultItemViewModel)obj.GetValue(CurrentSearchResultProperty);
        }

        public static void SetCurrentSearchResult(DependencyObject obj, ISearchResultItemViewModel value)
        {
            obj.SetValue(CurrentSearchResultProperty, value);
        }

        private static void OnCurrentSearchResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(d is Patagames.Pdf.Net.Controls.Wpf.PdfViewer pdfViewer)
            {
                pdfViewer.RemoveHighlightFromText();
                // A result whose model or found text is null leaves the viewer with no highlight
                // after the clear above.
                if(e.NewValue is ISearchResultItemViewModel searchResultItemViewModel && searchResultItemViewModel.SearchResultItemModel?.PdfSearchFoundText != null)
                {
                    var pdfSearchFoundText = searchResultItemViewModel.SearchResultItemModel.PdfSearchFoundText;
                    pdfViewer.HighlightText(pdfSearchFoundText.PageIndex, pdfSearchFoundText.CharIndex, pdfSearchFoundText.CharsCount, System.Windows.Media.Colors.Aqua);
                    pdfViewer.ScrollToPage(pdfSearchFoundText.PageIndex);
                    pdfViewer.ScrollToChar(pdfSearchFoundText.CharIndex);
                    // After scrolling to the character, the view moves one line up and one line
                    // left from that position.
                    pdfViewer.LineUp();
                    pdfViewer.LineLeft();
                }
            }
        }
    }
}
