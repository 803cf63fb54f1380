// Written for this build: the print document of the active editor (Print and Print preview commands); the part is a fragment of the print engine plug-in.
using System;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>Prints what the editor view paints (all of it, or its selection), page by page, with header and footer.</summary>
    internal class SingleEditorPrintDocument : OurPrintDocument
    {
        readonly IView _editorView;
        readonly bool _bSelectionOnly;
        readonly PrintType _printType;

        public SingleEditorPrintDocument(IView editorView, bool bSelectionOnly, PrintType printType, bool bAllowFallbackToDefaultPrinter)
            : base(bAllowFallbackToDefaultPrinter)
        {
            if (editorView == null)
                throw new ArgumentNullException("editorView");
            if (!(editorView is IPrintable) && !(editorView is IPrintableEx))
                throw new ArgumentException("The editor view cannot be printed.", "editorView");
            _editorView = editorView;
            _bSelectionOnly = bSelectionOnly;
            _printType = printType;
        }

        /// <summary>The painter of the view: of its selection, or of all (position -1).</summary>
        internal IPrintPainterEx CreatePrintPainter()
        {
            long nPosition = -1;
            int nLength = 0;
            if (_bSelectionOnly)
                _editorView.GetSelection(out nPosition, out nLength);
            if (_editorView is IPrintableEx printableEx)
                return printableEx.CreatePrintPainter(nPosition, nLength);
            IPrintPainter painter = ((IPrintable)_editorView).CreatePrintPainter(nPosition, nLength);
            return painter == null ? null : new PrintPainterWrapper(painter);
        }

        protected override bool CreateEmfFiles()
        {
            IPrintPainterEx painter = CreatePrintPainter();
            if (painter == null)
                return false;
            string stChapter = _editorView.Caption ?? string.Empty;
            var context = new PrintContext { TypeOfPrint = _printType };
            bool bMore = true;
            while (bMore)
            {
                context.CurrentPage += 1;
                var page = new RecordedPage(_measurementGraphics, _contentRect);
                bMore = page.Print(painter, context, _contentRect);
                page.Save();
                _metafilePaths.Add(page.MetafilePath);
                _metafilePathToFirstChapter[page.MetafilePath] = stChapter;
            }
            return true;
        }

        /// <summary>A printout of an editor has no title page.</summary>
        protected override bool IsTitlePage(int nCurrentPage)
        {
            return false;
        }
    }
}
