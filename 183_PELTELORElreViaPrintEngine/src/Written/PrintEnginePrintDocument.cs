// Written for this build: the print document of an object handed to the print engine service (IPrintEngine.Print); the part is a fragment of the print engine plug-in.
using System;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>Prints what a printable object paints (all of it, or its selection), page by page, with header and footer.</summary>
    internal class PrintEnginePrintDocument : OurPrintDocument
    {
        readonly IPrintableObject _printableObject;
        readonly bool _bSelectionOnly;

        public PrintEnginePrintDocument(IPrintableObject printableObject, bool bSelectionOnly, bool bAllowFallbackToDefaultPrinter)
            : base(bAllowFallbackToDefaultPrinter)
        {
            if (printableObject == null)
                throw new ArgumentNullException("printableObject");
            _printableObject = printableObject;
            _bSelectionOnly = bSelectionOnly;
            DocumentName = printableObject.Caption ?? DocumentName;
        }

        protected override bool CreateEmfFiles()
        {
            IPrintPainter painter = _printableObject.CreatePrintPainter(_bSelectionOnly && _printableObject.AllowSelection());
            if (painter == null)
                return false;
            var wrapper = new PrintPainterWrapper(painter);
            string stChapter = _printableObject.Caption ?? string.Empty;
            var context = new PrintContext { TypeOfPrint = PrintType.Print };
            bool bMore = true;
            while (bMore)
            {
                context.CurrentPage += 1;
                var page = new RecordedPage(_measurementGraphics, _contentRect);
                bMore = page.Print(wrapper, context, _contentRect);
                page.Save();
                _metafilePaths.Add(page.MetafilePath);
                _metafilePathToFirstChapter[page.MetafilePath] = stChapter;
            }
            return true;
        }

        protected override bool IsTitlePage(int nCurrentPage)
        {
            return false;
        }
    }
}
