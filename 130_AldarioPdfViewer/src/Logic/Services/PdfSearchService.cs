/*
 * Builds the three parts of a search hit's display line from its page text: up to 21 characters
 * before the hit, the hit itself, and up to 21 characters after it. Each part has its line breaks
 * turned into spaces. Each method finds the page by the hit's page index and reads characters
 * through that page's text object.
 */
using System;
using Aldario.PdfViewer.UI.Desktop.Models;

namespace Aldario.PdfViewer.Logic.Services
{
    public class PdfSearchService
    {
        private const int _OFFSET = 20;
        public string GetPrefixText(SearchResultItemModel searchResultItemModel)
        {
            var page = searchResultItemModel.PdfDocumentModel.PdfDocument.Pages[searchResultItemModel.PdfSearchFoundText.PageIndex];
            // The prefix starts up to _OFFSET + 1 characters before the hit, clamped at 0.
            // CharIndex 50 gives start 29 and 21 characters, and CharIndex 5 gives start 0 and 5
            // characters.
            var startIndex = Math.Max(0, searchResultItemModel.PdfSearchFoundText.CharIndex - _OFFSET - 1);
            var charCount = Math.Max(0, searchResultItemModel.PdfSearchFoundText.CharIndex - startIndex);
            return removeLineBreaks(page.Text.GetText(startIndex, charCount));
        }
        
        public string GetSuffixText(SearchResultItemModel searchResultItemModel)
        {
            var page = searchResultItemModel.PdfDocumentModel.PdfDocument.Pages[searchResultItemModel.PdfSearchFoundText.PageIndex];
            var index = searchResultItemModel.PdfSearchFoundText.CharIndex;
            var charsCount = searchResultItemModel.PdfSearchFoundText.CharsCount;
            // Both bounds are clamped to the page's character count. A 4-character hit at index 50
            // on a 60-character page gives start 54 and length min(21, 6) = 6.
            var startIndex = Math.Min(index + charsCount, page.Text.CountChars);
            var length = Math.Min((_OFFSET+1), page.Text.CountChars - startIndex);
            return removeLineBreaks(page.Text.GetText(startIndex, length));
        }

        public string GetFoundText(SearchResultItemModel searchResultItemModel)
        {
            var page = searchResultItemModel.PdfDocumentModel.PdfDocument.Pages[searchResultItemModel.PdfSearchFoundText.PageIndex];
            var index = searchResultItemModel.PdfSearchFoundText.CharIndex;
            var charsCount = searchResultItemModel.PdfSearchFoundText.CharsCount;
            return removeLineBreaks(page.Text.GetText(index, charsCount));
        }

        private static string removeLineBreaks(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            // The two-character pairs are replaced before the single characters, so each pair
            // becomes one space rather than two.
            text = text.Replace("\r\n", " ");
            text = text.Replace("\n\r", " ");
            text = text.Replace("\r", " ");
            return text.Replace("\n", " ");
        }
    }
}
