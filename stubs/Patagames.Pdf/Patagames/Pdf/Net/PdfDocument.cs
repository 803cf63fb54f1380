// Stand-in of the commercial PDF SDK (Patagames.Pdf) for part 130: plain, only what 130 calls; not the real library.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Patagames.Pdf.Net
{
    /// <summary>
    /// A PDF file read into memory: the text of its pages and its outline (bookmarks).
    /// </summary>
    public class PdfDocument : IDisposable
    {
        private PdfDocument(IList<PdfPage> pages, IList<PdfBookmark> bookmarks)
        {
            Pages = new ReadOnlyCollection<PdfPage>(pages);
            Bookmarks = new ReadOnlyCollection<PdfBookmark>(bookmarks);
        }

        /// <summary>
        /// Reads the file. Interactive forms and passwords are not supported by the stand-in:
        /// both must be null, and an encrypted file is refused.
        /// </summary>
        public static PdfDocument Load(string path, object forms = null, string password = null)
        {
            if (forms != null)
                throw new NotSupportedException("Interactive forms are not supported by the PDF stand-in.");
            var reader = new PdfFileReader(File.ReadAllBytes(path));
            var pages = new List<PdfPage>();
            foreach (string text in reader.ReadPageTexts())
                pages.Add(new PdfPage(text));
            return new PdfDocument(pages, reader.ReadOutline());
        }

        public ReadOnlyCollection<PdfPage> Pages { get; }
        public ReadOnlyCollection<PdfBookmark> Bookmarks { get; }

        public void Dispose()
        {
        }
    }
}
