using System;
using System.IO;
using System.Linq;
using System.Text;
using Aldario.PdfViewer.Logic.Services;
using Aldario.PdfViewer.Logic.Services.Layouts;
using Aldario.PdfViewer.UI.Desktop.Models;
using Aldario.PdfViewer.UI.Desktop.Models.Layouts;
using Aldario.PdfViewer.UI.Desktop.ViewModels;
using Patagames.Pdf.Enums;
using Patagames.Pdf.Net;
using Xunit;

namespace Aldario.PdfViewer.Tests
{
    /// <summary>
    /// The viewer's code that runs without WPF: opening a document into a tab model, the text of
    /// search hits, the bookmarks tree and the layout service's argument check.
    /// </summary>
    public class PdfViewerTests : IDisposable
    {
        private readonly string _path = Path.Combine(Path.GetTempPath(), "PdfViewerTests-" + Guid.NewGuid().ToString("N"), "manual.pdf");

        public PdfViewerTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            // Two pages; an outline "Setup" (page 1) with the child "Wiring" (a web link) and
            // "Service" (page 2).
            File.WriteAllText(_path, string.Join("\n",
                "%PDF-1.4",
                "1 0 obj << /Type /Catalog /Pages 2 0 R /Outlines 7 0 R >> endobj",
                "2 0 obj << /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >> endobj",
                "3 0 obj << /Type /Page /Parent 2 0 R /Contents 5 0 R >> endobj",
                "4 0 obj << /Type /Page /Parent 2 0 R /Contents 6 0 R >> endobj",
                Stream(5, "BT /F1 12 Tf 72 720 Td (Connect the motor cable) Tj 0 -14 Td (before the first start.) Tj ET"),
                Stream(6, "BT /F1 12 Tf 72 720 Td (Motor service) Tj ET"),
                "7 0 obj << /Type /Outlines /First 8 0 R /Last 10 0 R >> endobj",
                "8 0 obj << /Title (Setup) /Parent 7 0 R /Dest [3 0 R /Fit] /First 9 0 R /Last 9 0 R /Next 10 0 R >> endobj",
                "9 0 obj << /Title (Wiring) /Parent 8 0 R /A << /S /URI /URI (https://localhost/wiring) >> >> endobj",
                "10 0 obj << /Title (Service) /Parent 7 0 R /Dest [4 0 R /Fit] >> endobj",
                "trailer << /Root 1 0 R >>",
                "%%EOF"), Encoding.ASCII);
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(_path), true);
        }

        private static string Stream(int number, string content)
        {
            return number + " 0 obj << /Length " + content.Length + " >>\nstream\n" + content + "\nendstream\nendobj";
        }

        /// <summary>
        /// Opens the file as MainViewModel.OpenDocument does.
        /// </summary>
        private PdfDocumentViewModel Open()
        {
            return new PdfDocumentViewModel(new PdfDocumentModel(_path, new PdfDocumentService().CreatePdfDocument(_path)));
        }

        private static SearchResultItemViewModel[] Search(PdfDocumentModel document, string term)
        {
            var hits = new System.Collections.Generic.List<SearchResultItemViewModel>();
            var pdfSearch = new PdfSearch(document.PdfDocument);
            pdfSearch.FoundTextAdded += (sender, e) => hits.Add(new SearchResultItemViewModel(new SearchResultItemModel(e.FoundText, document)));
            pdfSearch.Start(term, FindFlags.None);
            return hits.ToArray();
        }

        [Fact]
        public void OpenedDocumentIsATabNamedAfterTheFile()
        {
            var tab = Open();

            Assert.Equal("manual.pdf", tab.FileName);
            Assert.Equal(_path, tab.PdfDocumentModel.Path);
            Assert.Equal(2, tab.PdfDocumentModel.PdfDocument.Pages.Count);
        }

        [Fact]
        public void SearchHitIsShownWithItsContextOnOneLine()
        {
            var hit = Search(Open().PdfDocumentModel, "before").Single();

            // The 21 characters before the hit, with the line break between them turned into a space.
            Assert.Equal("ect the motor cable ", hit.PrefixText);
            Assert.Equal("before", hit.FoundText);
            Assert.Equal(" the first start.", hit.SuffixText);
            Assert.Equal(0, hit.SearchResultItemModel.PageIndex);
        }

        [Fact]
        public void HitAtTheStartOfAPageHasNoPrefixAndOneAtTheEndNoSuffix()
        {
            var document = Open().PdfDocumentModel;

            var first = Search(document, "Motor service").Single();

            Assert.Equal(1, first.SearchResultItemModel.PageIndex);
            Assert.Equal(string.Empty, first.PrefixText);
            Assert.Equal(string.Empty, first.SuffixText);
        }

        [Fact]
        public void BookmarksTreeFollowsTheOutline()
        {
            var bookmarks = Open().PdfDocumentModel.PdfDocument.Bookmarks.Select(bookmark => new BookmarkViewModel(new PdfBookmarkModel(bookmark))).ToList();

            Assert.Equal(new[] { "Setup", "Service" }, bookmarks.Select(b => b.PdfBookmarkModel.PdfBookmark.Title));
            Assert.Equal(1, bookmarks[1].PdfBookmarkModel.PdfBookmark.Destination.PageIndex);
            var wiring = bookmarks[0].BookmarkViewModels.Single().PdfBookmarkModel.PdfBookmark;
            Assert.Equal(ActionTypes.Uri, wiring.Action.ActionType);
            Assert.Empty(bookmarks[1].BookmarkViewModels);
        }

        [Fact]
        public void LayoutServiceRefusesAMissingViewModel()
        {
            Assert.Throws<ArgumentNullException>(() => new MainViewLayoutService().ApplyLayout(new MainViewLayoutModel(), null));
        }
    }
}
