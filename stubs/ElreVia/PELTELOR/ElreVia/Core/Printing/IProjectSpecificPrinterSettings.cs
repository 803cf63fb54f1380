// Stand-in of the host (IDE core) type IProjectSpecificPrinterSettings: a plain replacement so the parts compile and run; not the real host.
using System.Drawing.Printing;

namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>
    /// The print settings stored with the project (header, footer, title page, page and printer, documentation). A
    /// write happens between BeginModification and EndModification, with the handle BeginModification gave.
    /// </summary>
    public interface IProjectSpecificPrinterSettings
    {
        object BeginModification();

        void EndModification(object modificationHandle);

        IHeaderFooter CreateHeaderFooter();

        IDocumentSettings CreateDocumentSettings();

        IHeaderFooter ReadHeaderSettings();

        void WriteHeaderSettings(IHeaderFooter hf, object modificationHandle);

        IHeaderFooter ReadFooterSettings();

        void WriteFooterSettings(IHeaderFooter hf, object modificationHandle);

        IHeaderFooter ReadTitlePageSettings();

        void WriteTitlePageSettings(IHeaderFooter hf, object modificationHandle);

        void GetPageAndPrinterSettings(out PageSettings pageSettings, out PrinterSettings printerSettings);

        void SetPageAndPrinterSettings(PageSettings pageSettings, PrinterSettings printerSettings, object modificationHandle);

        IDocumentSettings ReadDocumentSettings();

        void WriteDocumentSettings(IDocumentSettings ds, object modificationHandle);
    }
}
