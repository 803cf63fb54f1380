/*
 * Renders a chosen set of project objects into temporary EMF files, one file per printed page,
 * which the base print document then sends to the printer. CreateEmfFiles first reserves page
 * numbers for an optional title page and table of contents. It then walks the objects in array
 * order and numbers each as a chapter by how many of its ancestors are also selected. Headings and
 * object content are laid onto Page instances, and the layout moves to a new page when space runs
 * out. Content comes from a print painter built from the object's editor view factories. Once the
 * body pages exist, TableOfContents reads each page's chapter list to build numbered entries, its
 * pages are inserted before the body, and the title page goes in front of everything.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.Core.Workspace;
// using PELTELOR.ElreVia.Core.Design; -- left out for this build: no type of it is used, and the host stand-in declares none.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PrintEngine
{
    internal class DocumentProjectPrintDocument : OurPrintDocument
    {
        /// <summary>
        /// Resource text used as the heading of every table-of-contents page and as the chapter
        /// recorded for those pages.
        /// </summary>
        static readonly String TABLE_OF_CONTENTS = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TableOfContents");

        /// <summary>
        /// Win32 call; with flag 0 it returns the number of GDI objects the given process holds,
        /// which CreateEmfFiles watches so generation stops before the process runs short of them.
        /// </summary>
        [DllImport("user32", EntryPoint = "GetGuiResources")]
        public extern static int GetGuiResources(IntPtr hProcess, int uiFlags);
		

        /// <summary>
        /// Object ids to print, in the order given; chapter numbering and nesting depth depend on
        /// this order and on which ancestors also appear in the array.
        /// </summary>
        private Guid[] _objects;
        private Boolean _bTitlePage;
        private Boolean _bToc;
        private PrintType _printType;

        /// <summary>
        /// One running counter per heading depth, rebuilt on each CreateEmfFiles call; entry k is
        /// the current chapter number at depth k.
        /// </summary>
        private LList<Int32> _chapterNumbers;
        /// <summary>
        /// May be null; every use below is guarded.
        /// </summary>
        private IProgressCallback _progress;

        public DocumentProjectPrintDocument(Guid[] objects, Boolean bTitlePage, Boolean bToc, PrintType printType, IProgressCallback progress, Boolean bAllowFallbackToDefaultPrinter)
            : base(bAllowFallbackToDefaultPrinter)
        {
            if (objects == null)
            {
                throw new ArgumentNullException("objects");
            }

            _objects = objects;
            _bTitlePage = bTitlePage;
            _bToc = bToc;
            _printType = printType;
            _progress = progress;
            // Lets the user cancel; Aborting is polled once per object in CreateEmfFiles and once
            // per page in OnPrintPage.
            if (_progress != null)
            {
                _progress.Abortable = true;
            }
        }

        #region Implementation of abstract methods

        /// <summary>
        /// Builds every page metafile, appends its path to _metafilePaths in final print order and
        /// fills the per-page chapter maps; returns false after CleanUp when the GDI limits are
        /// exceeded or the user aborts, true otherwise.
        /// </summary>
        protected override Boolean CreateEmfFiles()
        {
            if (_progress != null)
            {
                _progress.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GeneratingPrintPages"), _objects.Length, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Objects"));
            }
            Int32 projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IProjectStructure ps = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);

            // Baseline GDI count that the growth checks below compare against.
            int iGdiHandles = GetGuiResources(Process.GetCurrentProcess().Handle, 0);
            int iTotalPrintPages = 0;

            // Only estimates how many TOC pages there will be, so that body pages can be numbered
            // after them; the real TOC is built later from the finished pages.
            if (_bToc)
            {
                int iTocChapterCount = 0;
                foreach (Guid objectId in _objects)
                {
                    // Depth is 1 plus the number of ancestors that are also selected, the same
                    // rule used for heading numbers below; only objects within TocLevels count as
                    // TOC lines.
                    int iTocLevel = 1;

                    IPSNode node = ps.FindNode(objectId, true);
                    Debug.Assert(node != null);
                    while (node.ParentNode != null)
                    {
                        if (Array.IndexOf(_objects, node.ParentNode.ObjectGuid) >= 0)
                        {
                            iTocLevel++;
                        }
                        node = node.ParentNode;
                        Debug.Assert(node != null);
                    }
                    if (iTocLevel <= _documentSettings.TocLevels)
                    {
                        iTocChapterCount++;
                    }
                }
                iTotalPrintPages += TableOfContents.GetTocPageCount(this, iTocChapterCount, _contentRect);
            }
            // Title and estimated TOC pages come first: a title page plus 2 TOC pages gives 3, and
            // since CurrentPage is incremented before each new page, the first body page is number
            // 4.
            if (_bTitlePage)
            {
                iTotalPrintPages += 1;
            }

            _chapterNumbers = new LList<Int32>();

            // One context is shared by every Page; each Page rewrites its Graphics and rectangles
            // before calling a painter.
            PrintContext printContext = new PrintContext();
            printContext.TypeOfPrint = _printType;
            printContext.CurrentPage = iTotalPrintPages;

            // Carried across objects, so the next object continues on the page the previous one
            // ended on, unless OnePagePerObject forces a fresh page.
            Page currentPage = null;
            foreach (Guid objectGuid in _objects)
            {
                int iNewGdiHandles = GetGuiResources(Process.GetCurrentProcess().Handle, 0);
                // Gives up when more than 2000 GDI objects were added since the start or more than
                // 9000 are held in total; the same test repeats before every page below.
                if (iNewGdiHandles - iGdiHandles > 2000 || iNewGdiHandles > 9000)
                {
                    CleanUp();
                    return false;
                }

                IPSNode node = ps.FindNode(objectGuid, true);
                Debug.Assert(node != null);

                // One progress tick per object; an abort throws away the pages generated so far
                // through CleanUp.
                if (_progress != null)
                {
                    _progress.TaskProgress(node.GetName(true));
                    if (_progress.Aborting)
                    {
                        CleanUp();
                        return false;
                    }
                }

                IDisposable guard;
                // Null when access is denied or no printable view exists, and the object then gets
                // only its heading; guard, when set, is the editor view control and is disposed
                // once this object is done.
                IPrintPainterEx printPainter = CreatePrintPainter(projectHandle, objectGuid, out guard);
                int index = 0;

                // Die Heading-Adresse 'bestimmen'
                IPSNode iHeaderNode = node;
                while (iHeaderNode.ParentNode != null)
                {
                    if (Array.IndexOf(_objects, iHeaderNode.ParentNode.ObjectGuid) >= 0)
                    {
                        index++;
                    }
                    iHeaderNode = iHeaderNode.ParentNode;
                    Debug.Assert(iHeaderNode != null);
                }

                // den Zaehler fuer diesen Index erhoehen und alle Zaehler auf rechter Niveaustufe zuruecksetzen
                if (index < _chapterNumbers.Count)
                {
                    // Level already known: advance it and reset every deeper level so the next
                    // child starts again at 1.
                    _chapterNumbers[index] = _chapterNumbers[index] + 1;
                    for (int i = index + 1; i < _chapterNumbers.Count; i++)
                    {
                        _chapterNumbers[i] = 0;
                    }
                }
                else
                {
                    // Deeper than any level seen so far: pad with zeros up to index so the
                    // increment yields 1. For objects A, then B under A, then C under B, then a
                    // top-level D, this gives [1] "1", [1,1] "1.1", [1,1,1] "1.1.1", then [2,0,0]
                    // "2".
                    for (int i = _chapterNumbers.Count; i <= index; i++)
                    {
                        _chapterNumbers.Add(0);
                    }
                    _chapterNumbers[index] = _chapterNumbers[index] + 1;
                }

                // Den Heading-Text fuer dieses Objekt produzieren
                Debug.Assert(_chapterNumbers.Count > 0);
                // Only levels 0..index are joined, so leftover deeper counters are never shown;
                // the spaces separate number and name, and TableOfContents splits at the first
                // space to recover the level.
                String sHeading = _chapterNumbers[0].ToString();
                for (int i = 1; i <= index; i++)
                {
                    sHeading = sHeading + "." + _chapterNumbers[i].ToString();
                }
                sHeading = sHeading + "   " + GetChapterNameForObject(projectHandle, objectGuid);

                Boolean bHeadingPrinted = false;
                Boolean bContentPrinted = false;
                // Each pass works on the current page; content may start only after the heading is
                // placed, and while either is unfinished the page is saved and the next pass opens
                // a new one, so a long object spans as many pages as its painter needs.
                while (!bHeadingPrinted || !bContentPrinted)
                {
                    int iNewGdiHandles2 = GetGuiResources(Process.GetCurrentProcess().Handle, 0);
                    if (iNewGdiHandles2 - iGdiHandles > 2000 || iNewGdiHandles2 > 9000)
                    {
                        CleanUp();
                        return false;
                    }
                    if (currentPage == null)
                    {
                        // The page number is advanced before the page is created, so CurrentPage
                        // is the number of the page being drawn; its path is appended in body
                        // order and keyed to this object's heading.
                        printContext.CurrentPage += 1;
                        currentPage = new Page(_measurementGraphics, _contentRect, sHeading, printContext);

                        _metafilePaths.Add(currentPage.MetafilePath);
                        _metafilePathToFirstChapter[currentPage.MetafilePath] = sHeading;
                        _metafilePathToChapters[currentPage.MetafilePath] = new LList<String>();
                    }

                    if (!bHeadingPrinted)
                    {
                        // PrintHeading refuses when less than a quarter of the page is left, which
                        // moves the heading, and with it the start of the content, to the next
                        // page.
                        Font headingFont = _documentSettings.GetHeadingFont(index);
                        bHeadingPrinted = currentPage.PrintHeading(sHeading, headingFont);
                        // The heading is recorded only on the page where it was actually printed.
                        if (bHeadingPrinted)
                        {
                            _metafilePathToChapters[currentPage.MetafilePath].Add(sHeading);
                        }
                    }

                    if (!bContentPrinted)
                    {
                        // Without a painter, the object contributes just its heading.
                        if (printPainter == null)
                        {
                            bContentPrinted = true;
                        }
                        else if (bHeadingPrinted)
                        {
                            // Content starts on the same page as its heading; false means the
                            // painter still has more to draw.
                            bContentPrinted = currentPage.PrintObjectContent(printPainter);
                        }
                    }
                    if ((!bHeadingPrinted) || (!bContentPrinted))
                    {
                        // Heading deferred or content unfinished: write this page out so the next
                        // pass creates the following page.
                        currentPage.Save();
                        currentPage = null;
                    }
                }
                // currentPage is not null here, because the loop only clears it when it goes round
                // again.
                if (_documentSettings.OnePagePerObject)
                {
                    currentPage.Save();
                    currentPage = null;
                }
                // Releases the editor view control created for this object.
                if (guard != null)
                {
                    guard.Dispose();
                }
            }
            // Flush the last, partly filled body page.
            if (currentPage != null)
            {
                currentPage.Save();
                currentPage = null;
            }

            // Built only now because entries need the final page positions; its pages are inserted
            // at the front of _metafilePaths, ahead of the body.
            if (_bToc)
            {
                TableOfContents tocPage = new TableOfContents(this, _contentRect);

                Boolean bHeadingPrinted = false;
                Boolean bContentPrinted = false;
                int tocIndex = 0;
                Page currentTocPage;
                while (!bContentPrinted)
                {
                    // TOC pages, like the title page, carry -1 rather than a sequence number.
                    printContext.CurrentPage = -1;
                    currentTocPage = new Page(_measurementGraphics, _contentRect, TABLE_OF_CONTENTS, printContext);
                    // tocIndex keeps the TOC pages in their own order at positions 0, 1, ... in
                    // front of the body pages.
                    _metafilePaths.Insert(tocIndex++, currentTocPage.MetafilePath);
                    _metafilePathToFirstChapter[currentTocPage.MetafilePath] = TABLE_OF_CONTENTS;
                    _metafilePathToChapters[currentTocPage.MetafilePath] = new LList<String>();
                    _metafilePathToChapters[currentTocPage.MetafilePath].Add(TABLE_OF_CONTENTS);
                    
                    if (!bHeadingPrinted)
                    {
                        // Heading only on the first TOC page; later pages continue the list where
                        // TableOfContents stopped.
                        currentTocPage.PrintHeading(TABLE_OF_CONTENTS, _documentSettings.GetHeadingFont(0));
                        bHeadingPrinted = true;
                    }

                    // TableOfContents keeps its position between calls, so each pass fills one
                    // more page; true means the list is complete.
                    bContentPrinted = currentTocPage.PrintObjectContent(tocPage);
                    currentTocPage.Save();
                }
            }

            if (_bTitlePage)
            {
                TitlePage titlePageDocumentPage = new TitlePage(this, _titlePage);

                printContext.CurrentPage = -1;

                Page titlePage = new Page(_measurementGraphics, _contentRect, String.Empty, printContext);
                // Inserted at index 0 after the TOC pages, so it ends up first, which is the
                // position IsTitlePage checks; it gets no chapter entry, so it adds nothing to the
                // TOC.
                _metafilePaths.Insert(0, titlePage.MetafilePath);
                titlePage.PrintObjectContent(titlePageDocumentPage);
                titlePage.Save();
            }

            return true;
        }

        /// <summary>
        /// Forces a collection and waits for finalizers so GDI objects held only by unreachable
        /// wrappers are freed before counting.
        /// </summary>
        public static int GetGdiHandles()
        {
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            return GetGuiResources(Process.GetCurrentProcess().Handle, 0);
        }

        /// <summary>
        /// Page 0 is the title page only when one was generated, matching its insertion at index 0.
        /// </summary>
        protected override Boolean IsTitlePage(Int32 nCurrentPage)
        {
            return _bTitlePage && (nCurrentPage == 0);
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            if (_progress != null)
            {
                // Switches progress to a per-page task sized by the number of generated page
                // files.
                _progress.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SendingPagesToPrinter"), _metafilePaths.Count, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Pages"));
            }
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            if (_progress != null)
            {
                // Ticks progress before the base class draws the page; if the user aborted
                // meanwhile, setting e.Cancel stops the print job.
                _progress.TaskProgress(String.Empty);
            }
            base.OnPrintPage(e);
            if (_progress != null)
            {
                if (_progress.Aborting)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Finds a painter for one object: first the preferred printable factory, tried as
        /// IPrintable and then as IPrintableEx, then every editor view factory for the object's
        /// type in order. The first factory that yields a printable view decides the result; if its
        /// painter is null, null is returned without trying later factories. For modeless views the
        /// editor control comes back in disposable for the caller to release.
        /// </summary>
        private static IPrintPainterEx CreatePrintPainter(Int32 nProjectHandle, Guid objectGuid, out IDisposable disposable)
        {
            disposable = null;
            // Without open access the error is reported and null returned, leaving the object with
            // a heading only.
            Exception ex = APEnvironment.Engine.CheckObjectAccess(nProjectHandle, objectGuid, ObjectPermissionKind.OpenAccess);
            if (ex != null)
            {
                APEnvironment.MessageService.Error(ex.Message, "CreatePrintPainterError", ex);
                return null;
            }

            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            Debug.Assert(metaObjectStub != null);
            Guid printableEditorViewFactory = Common.GetPrintableEditorViewFactory(metaObjectStub);
            IPrintable printable = CreatePrintableFromFactory(printableEditorViewFactory);
            if (printable != null)
            {
                // The view must be bound to this object and reloaded before it can paint it.
                if (printable is IEditorView)
                {
                    ((IEditorView)printable).Editor.SetObject(nProjectHandle, objectGuid);
                    ((IEditorView)printable).Editor.Reload();
                    disposable = ((IEditorView)printable).Control as IDisposable;
                }
                else if (printable is IModalEditorView)
                {
                    ((IModalEditorView)printable).Editor.SetObject(nProjectHandle, objectGuid);
                    ((IModalEditorView)printable).Editor.Reload();
                }
                // Old-style painter; the wrapper adapts it to IPrintPainterEx.
                IPrintPainter printPainter = printable.CreatePrintPainter(-1, 0);
                if (printPainter == null)
                {
                    return null;
                }
                return new PrintPainterWrapper(printPainter); 
            }

            // The preferred factory gave no IPrintable view; try the same factory as IPrintableEx.
            IPrintableEx printableEx = CreatePrintableExFromFactory(printableEditorViewFactory);
            if (printableEx != null)
            {
                if (printableEx is IEditorView)
                {
                    ((IEditorView)printableEx).Editor.SetObject(nProjectHandle, objectGuid);
                    ((IEditorView)printableEx).Editor.Reload();
                    disposable = ((IEditorView)printableEx).Control as IDisposable;
                }
                else if (printableEx is IModalEditorView)
                {
                    ((IModalEditorView)printableEx).Editor.SetObject(nProjectHandle, objectGuid);
                    ((IModalEditorView)printableEx).Editor.Reload();
                }
                IPrintPainterEx printPainter = printableEx.CreatePrintPainter(-1, 0);
                if (printPainter == null)
                {
                    return null;
                }
                return new PrintPainterWrapper(printPainter); 
            }
            
            // Fallback scan over all editor view factories for the object type and its embedded
            // types.
            Guid[] editorViewFactories = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactories(metaObjectStub.ObjectType, metaObjectStub.EmbeddedObjectTypes);
            Debug.Assert(editorViewFactories != null);
            foreach (Guid factoryGuid in editorViewFactories)
            {
                printable = CreatePrintableFromFactory(factoryGuid);
                if (printable != null)
                {
                    if (printable is IEditorView)
                    {
                        ((IEditorView)printable).Editor.SetObject(nProjectHandle, objectGuid);
                        ((IEditorView)printable).Editor.Reload();
                        disposable = ((IEditorView)printable).Control as IDisposable;
                    }
                    else if (printable is IModalEditorView)
                    {
                        ((IModalEditorView)printable).Editor.SetObject(nProjectHandle, objectGuid);
                        ((IModalEditorView)printable).Editor.Reload();
                    }
                    IPrintPainter printPainter = printable.CreatePrintPainter(-1, 0);
                    return printPainter != null ? new PrintPainterWrapper(printPainter) : null;
                }

                printableEx = CreatePrintableExFromFactory(factoryGuid);
                if (printableEx != null)
                {
                    if (printableEx is IEditorView)
                    {
                        ((IEditorView)printableEx).Editor.SetObject(nProjectHandle, objectGuid);
                        ((IEditorView)printableEx).Editor.Reload();
                        disposable = ((IEditorView)printableEx).Control as IDisposable;
                    }
                    else if (printableEx is IModalEditorView)
                    {
                        ((IModalEditorView)printableEx).Editor.SetObject(nProjectHandle, objectGuid);
                        ((IModalEditorView)printableEx).Editor.Reload();
                    }
                    IPrintPainterEx printPainter = printableEx.CreatePrintPainter(-1, 0);
                    return printPainter != null ? new PrintPainterWrapper(printPainter) : null;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates a view and keeps it only if it implements IPrintable; otherwise its control or
        /// form is disposed. An unknown factory, an unsupported factory kind or any exception
        /// during creation yields null.
        /// </summary>
        private static IPrintable CreatePrintableFromFactory(Guid factoryGuid)
        {
            IEditorViewFactory viewFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(factoryGuid);
            try
            {
                if (viewFactory == null)
                {
                    return null;
                }
                else if (viewFactory is IModelessEditorViewFactory)
                {
                    IEditorView editorView = ((IModelessEditorViewFactory)viewFactory).Create();
                    if (editorView is IPrintable)
                    {
                        return editorView as IPrintable;
                    }
                    else
                    {
                        editorView.Control.Dispose();
                        return null;
                    }
                }
                else if (viewFactory is IModalEditorViewFactory)
                {
                    IModalEditorView editorView = ((IModalEditorViewFactory)viewFactory).Create();
                    if (editorView is IPrintable)
                    {
                        return editorView as IPrintable;
                    }
                    else
                    {
                        editorView.Form.Dispose();
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same as CreatePrintableFromFactory, but for IPrintableEx; each call creates a new view
        /// instance.
        /// </summary>
        private static IPrintableEx CreatePrintableExFromFactory(Guid factoryGuid)
        {
            IEditorViewFactory viewFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(factoryGuid);
            try
            {
                if (viewFactory == null)
                {
                    return null;
                }
                else if (viewFactory is IModelessEditorViewFactory)
                {
                    IEditorView editorView = ((IModelessEditorViewFactory)viewFactory).Create();
                    if (editorView is IPrintableEx)
                    {
                        return editorView as IPrintableEx;
                    }
                    else
                    {
                        editorView.Control.Dispose();
                        return null;
                    }
                }
                else if (viewFactory is IModalEditorViewFactory)
                {
                    IModalEditorView editorView = ((IModalEditorViewFactory)viewFactory).Create();
                    if (editorView is IPrintableEx)
                    {
                        return editorView as IPrintableEx;
                    }
                    else
                    {
                        editorView.Form.Dispose();
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }
        #endregion
        /// <summary>
        /// One output page recorded into its own temporary EMF file; _remainingRect is the unused
        /// part of the content area in 0.1 mm units, shrinking from the top as headings and content
        /// are placed.
        /// </summary>
        private class Page
        {
            private Rectangle _contentRect;
            private Rectangle _remainingRect;
            private String _stChapter;
            private String _metafilePath;
            private Metafile _metafile;
            private Graphics _metafileGraphics;
            private PrintContext _printContext;
            public Page(Graphics g, Rectangle contentRect, String stChapter, PrintContext printContext)
            {
                if (g == null)
                {
                    throw new ArgumentNullException("g");
                }
                if (stChapter == null)
                {
                    throw new ArgumentNullException("stChapter");
                }
                if (printContext == null)
                {
                    throw new ArgumentNullException("printContext");
                }

                _contentRect = contentRect;
                _remainingRect = contentRect;
                _stChapter = stChapter;

                // The printer measurement graphics serve as the reference device; its HDC is
                // released right after the metafile is created.
                IntPtr ptr = g.GetHdc();
				// The metafile frame uses 0.01 mm units (GdiCompatible) while drawing uses 0.1 mm,
				// so the content rectangle is scaled by 10: a width of 1900 (190 mm) becomes
				// 19000.
				Rectangle myContentRect = new Rectangle(_contentRect.X * 10, _contentRect.Y * 10, _contentRect.Width * 10, _contentRect.Height * 10);
                _metafilePath = Common.GetTempEmfFileName();
				_metafile = new Metafile(_metafilePath, ptr, myContentRect, MetafileFrameUnit.GdiCompatible, EmfType.EmfOnly);
                g.ReleaseHdc(ptr);
                // Millimetre units with scale 0.1 make one drawing unit 0.1 mm, the same units as
                // _contentRect.
                _metafileGraphics = Graphics.FromImage(_metafile);
                _metafileGraphics.PageUnit = GraphicsUnit.Millimeter;
                _metafileGraphics.PageScale = 0.1f;

                _printContext = printContext;
            }

            public String MetafilePath
            {
                get
                {
                    return _metafilePath;
                }
            }

            /// <summary>
            /// Returns false without drawing when less than a quarter of the content height
            /// remains, for example under 650 of 2600. Otherwise, with measured height h, the top
            /// moves down h, the text is drawn there, and the top moves a further 3h/2 in integer
            /// arithmetic: h = 45 uses 45 + 67 = 112.
            /// </summary>
            public Boolean PrintHeading(String stHeading, Font font)
            {
                if (stHeading == null)
                {
                    throw new ArgumentNullException("stHeading");
                }
                if (font == null)
                {
                    throw new ArgumentNullException("font");
                }
                if (_remainingRect.Height < _contentRect.Height / 4)
                {
                    return false;
                }
                int iRequiredHeight = _metafileGraphics.MeasureString(stHeading, font).ToSize().Height;
                _remainingRect.Y = _remainingRect.Y + iRequiredHeight;
                _remainingRect.Height = _remainingRect.Height - iRequiredHeight;
                _metafileGraphics.DrawString(stHeading, font, Brushes.Black, _remainingRect.Location);
                _remainingRect.Y = _remainingRect.Y + (3 * iRequiredHeight) / 2;
                _remainingRect.Height = _remainingRect.Height - (3 * iRequiredHeight) / 2;
                return true;
            }

            /// <summary>
            /// Gives the painter the full content rectangle and the remaining part, then shrinks
            /// the remaining part by the height the painter reports. Painters return true while
            /// more remains, so the result is inverted: true means the object is finished.
            /// </summary>
            public Boolean PrintObjectContent(IPrintPainterEx printPainter)
            {
                if (printPainter == null)
                {
                    throw new ArgumentNullException("printPainter");
                }

                _printContext.FullPageRect = _contentRect;
                _printContext.Graphics = _metafileGraphics;
                _printContext.ThisPageRect = _remainingRect;

                Int32 nConsumedHeight;
                Boolean bContentPrinted = !printPainter.PrintPage(_printContext, out nConsumedHeight);

                _remainingRect.Y = _remainingRect.Y + nConsumedHeight;
                _remainingRect.Height = _remainingRect.Height - nConsumedHeight;

                return bContentPrinted;
            }

            /// <summary>
            /// Disposing the Graphics first closes its recording before the Metafile is released,
            /// which completes the EMF file on disk; the Page cannot draw afterwards.
            /// </summary>
            public void Save()
            {
                _metafileGraphics.Dispose();
                _metafileGraphics = null;
                _metafile.Dispose();
                _metafile = null;
            }
        }

        /// <summary>
        /// Painter listing chapter headings with page numbers; _nCurrentIndex persists between
        /// PrintPage calls, so each TOC page continues where the previous one stopped.
        /// </summary>
        private class TableOfContents : IPrintPainterEx
        {
            private String[] _tocChapters;
            private Int32[] _tocPages;
            private Font _font;
            private Int32 _nCurrentIndex;

            /// <summary>
            /// Chapter text is cut at a word with an ellipsis; page numbers are right-aligned in
            /// their column.
            /// </summary>
            static TableOfContents()
            {
                SF_CHAPTER = new StringFormat(StringFormat.GenericTypographic);
                SF_CHAPTER.Trimming = StringTrimming.EllipsisWord;

                SF_PAGENUMBER = new StringFormat(StringFormat.GenericTypographic);
                SF_PAGENUMBER.Alignment = StringAlignment.Far;
            }
            /// <summary>
            /// Estimate made before any body page exists: pages = (lines × line height + 500) /
            /// content height + 1 in integers; 30 lines of height 40 with content height 2500 give
            /// (1200 + 500) / 2500 + 1 = 1.
            /// </summary>
            public static Int32 GetTocPageCount(DocumentProjectPrintDocument document, int nTocChapterCount, Rectangle contentRect)
            {
                if (document == null)
                {
                    throw new ArgumentNullException("document");
                }

                Int32 nLineHeight;
                Int32 nRequiredPages;

                using (Graphics g = document._printerSettings.CreateMeasurementGraphics())
                {
                    g.PageUnit = GraphicsUnit.Millimeter;
                    g.PageScale = 0.1f;

                    nLineHeight = g.MeasureString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_", document._documentSettings.TocFont).ToSize().Height;
                    nRequiredPages = (nTocChapterCount * nLineHeight + 500) / contentRect.Height + 1;
                }

                return nRequiredPages;
            }

            public TableOfContents(DocumentProjectPrintDocument document, Rectangle contentRect)
            {
                if (document == null)
                {
                    throw new ArgumentNullException("document");
                }

                // Reads body pages only, since the TOC pages are not inserted yet; n is a page's
                // index among the body pages.
                LList<String> tocChapters = new LList<String>();
                LList<Int32> tocPages = new LList<Int32>();
                String lastChapter = null;

                for (Int32 n = 0; n < document._metafilePaths.Count; n++)
                {
                    LList<String> pageChapters;
                    document._metafilePathToChapters.TryGetValue(document._metafilePaths[n], out pageChapters);
                    if (pageChapters != null)
                    {
                        for (int i = 0; i < pageChapters.Count; i++)
                        {
                            String chapter = pageChapters[i];
                            // An entry equal to the one recorded from the end of an earlier page
                            // is skipped.
                            if (chapter == lastChapter)
                            {
                                continue;
                            }

                            // Level is the count of dot-separated parts before the first space, so
                            // "2.1.3   Name" gives 3; text without a space counts as level 1.
                            int iLevel = 1;
                            int iIndex = chapter.IndexOf(' ');
                            if (iIndex >= 0)
                            {
                                String numbers = chapter.Substring(0, iIndex);
                                String[] numberparts = numbers.Split(new Char[] { '.' });
                                iLevel = numberparts.Length;
                            }
                            if (iLevel <= document._documentSettings.TocLevels)
                            {
                                tocChapters.Add(chapter);
                                // Holds body index + 1 for now; shifted below by the pages placed
                                // in front.
                                tocPages.Add(n + 1);
                                if (i == pageChapters.Count - 1)
                                {
                                    lastChapter = chapter;
                                }
                            }
                        }
                    }
                    
                }

                Int32 nLineHeight;
                Int32 nRequiredPages;

                using (Graphics g = document._printerSettings.CreateMeasurementGraphics())
                {
                    g.PageUnit = GraphicsUnit.Millimeter;
                    g.PageScale = 0.1f;

                    nLineHeight = g.MeasureString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_", document._documentSettings.TocFont).ToSize().Height;
                    // Recomputed from the real entry count, plus one for a title page, then added
                    // to every stored number: with a title page and one TOC page, body index 0
                    // gets 1 + 2 = 3.
                    nRequiredPages = (tocChapters.Count * nLineHeight + 500) / contentRect.Height + 1;
                    if (document._bTitlePage)
                    {
                        nRequiredPages++;
                    }
                    for (Int32 i = 0; i < tocPages.Count; i++)
                    {
                        tocPages[i] = tocPages[i] + nRequiredPages;
                    }
                }

                _tocChapters = tocChapters.ToArray();
                _tocPages = tocPages.ToArray();

                _font = document._documentSettings.TocFont;
                _nCurrentIndex = 0;
            }

            static readonly StringFormat SF_CHAPTER;
            static readonly StringFormat SF_PAGENUMBER;

            #region IPrintPainter Members

            /// <summary>
            /// Only Graphics and ThisPageRect are taken from the context.
            /// </summary>
            public Boolean PrintPage(IPrintContext ctx, out Int32 nConsumedHeight)
            {
                return PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);
            }

            /// <summary>
            /// Draws one entry per line from _nCurrentIndex down while a whole line fits. Returns
            /// true as soon as the next line would pass the bottom, or false once all entries are
            /// drawn. The whole rectangle is always reported as consumed, so the page counts as
            /// full.
            /// </summary>
            private Boolean PrintPage(Graphics g, Rectangle pageRect, out Int32 nConsumedHeight)
            {
                if (g == null)
                {
                    throw new ArgumentNullException("g");
                }

                nConsumedHeight = pageRect.Height;

                SizeF sz = g.MeasureString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_", _font);
                Size s = sz.ToSize(); 
                Int32 nHeight = s.Height;

                // The page-number column is four digits wide in the TOC font; the chapter text
                // gets the rest of the width.
                Int32 nPageNumberWidth = g.MeasureString("9999", _font).ToSize().Width;
                Int32 nTop = pageRect.Top;

                while (_nCurrentIndex < _tocChapters.Length)
                {
                    if (nTop + nHeight > pageRect.Bottom)
                    {
                        return true;
                    }

                    Rectangle chapterRect = new Rectangle(pageRect.X, nTop, pageRect.Width - nPageNumberWidth, nHeight);
                    Rectangle pageNumberRect = new Rectangle(pageRect.Right - nPageNumberWidth, nTop, nPageNumberWidth, nHeight);

                    g.DrawString(_tocChapters[_nCurrentIndex], _font, Brushes.Black, chapterRect, SF_CHAPTER);
                    g.DrawString(_tocPages[_nCurrentIndex].ToString(), _font, Brushes.Black, pageNumberRect, SF_PAGENUMBER);
                    _nCurrentIndex++;
                    nTop = nTop + nHeight;
                }
                return false;
            }

            #endregion
        }

        /// <summary>
        /// Painter that centres the configured title block vertically on the page in a single call.
        /// </summary>
        private class TitlePage : IPrintPainterEx
        {
            private OurPrintDocument _document;
            private HeaderFooter _titlePage;
            public TitlePage(OurPrintDocument document, HeaderFooter titlePage)
            {
                if (document == null)
                {
                    throw new ArgumentNullException("document");
                }
                if (titlePage == null)
                {
                    throw new ArgumentNullException("titlePage");
                }
                _document = document;
                _titlePage = titlePage;
            }

            #region IPrintPainter Members

            public Boolean PrintPage(IPrintContext ctx, out Int32 nConsumedHeight)
            {
                return PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);
            }

            private Boolean PrintPage(Graphics g, Rectangle pageRect, out Int32 nConsumedHeight)
            {
                Int32 nTotalHeight = _titlePage.CalculateTotalHeight();
                // Top is Y + (height − block height) / 2: Y 100, height 2500 and block 500 give a
                // top of 1100.
                Rectangle headerFooterRect = new Rectangle(pageRect.Left, pageRect.Y + (pageRect.Height - nTotalHeight) / 2, pageRect.Width, nTotalHeight);
                _document.DrawHeaderFooter(_titlePage, g, headerFooterRect, String.Empty);

                // Always finishes on one page and claims the whole rectangle.
                nConsumedHeight = pageRect.Height;
                return false;
            }

            #endregion
        }
    }
}
