/*
 * Prints a project document by drawing ready-made EMF page files into the printable area, one file
 * per page, and frames each non-title page with a configured header and footer. The constructor
 * reads page, printer, header, footer and document settings from the options and computes the body
 * rectangle. It also captures file and project details that ResolvePlaceholders later puts into
 * header and footer text. OnBeginPrint creates the page list and the measurement graphics, then
 * calls the subclass's CreateEmfFiles. OnPrintPage draws the page at index _nCurrentPage and
 * advances it, and OnEndPrint hands the page files to a background thread for deletion and
 * releases the shared state. All layout values are in tenths of a millimetre.
 */
using System;
using System.Drawing.Printing;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PInvoke;
using System.Drawing.Imaging;
using PELTELOR.ElreVia.ProjectInfoObject;
using System.Threading;

namespace PELTELOR.ElreVia.PrintEngine
{
    #region Class OurPrintDocument.........................................................

    abstract class OurPrintDocument : System.Drawing.Printing.PrintDocument
    {
        protected PageSettings _pageSettings;
        /// <summary>
        /// Margins and bounds are kept in hundredths of an inch, as PageSettings reports them;
        /// every use multiplies them by 2.54 to get tenths of a millimetre.
        /// </summary>
        protected Margins _pageSettingsMargins;
        protected Rectangle _pageSettingsBounds;
        protected PrinterSettings _printerSettings;
        protected HeaderFooter _header;
        protected HeaderFooter _footer;
        protected HeaderFooter _titlePage;
        protected DocumentSettings _documentSettings;

        /// <summary>
        /// Body area in tenths of a millimetre, between header and footer; OnPrintPage also uses it
        /// as the clip region and the drawing origin of each page file.
        /// </summary>
        protected Rectangle _contentRect;

        /// <summary>
        /// Index is the zero-based page number; the count is the total used for {Pages} and for
        /// HasMorePages, so one entry is expected per printed page.
        /// </summary>
        protected LList<string> _metafilePaths;
        /// <summary>
        /// Maps a page file to the chapter shown by {Chapter}; a page without an entry gets an
        /// empty chapter.
        /// </summary>
        protected LDictionary<string, string> _metafilePathToFirstChapter;
        protected LDictionary<string, LList<string>> _metafilePathToChapters;

        /// <summary>
        /// Created from the printer settings in OnBeginPrint and disposed in CleanUp, so it only
        /// exists during a print run.
        /// </summary>
        protected Graphics _measurementGraphics;

        // --- The current page number (page number starts with 1) ---------------------
        protected int _nCurrentPage=0;

        /// <summary>
        /// bAllowFallbackToDefaultPrinter affects only the printer: when the stored printer is not
        /// valid, a new PrinterSettings for the default printer is used instead.
        /// </summary>
        public OurPrintDocument(bool bAllowFallbackToDefaultPrinter)
        {
            OptionsHelper.GetPageAndPrinterSettings(out _pageSettings, out _printerSettings);
            if (bAllowFallbackToDefaultPrinter && !_printerSettings.IsValid)
            {
                // Page settings are printer specific. So no fallback for PageSettings.
                _printerSettings = new PrinterSettings();
            }
            _pageSettingsMargins = _pageSettings.Margins;
            _pageSettingsBounds = _pageSettings.Bounds;
            _header = OptionsHelper.GetHeader();
            _footer = OptionsHelper.GetFooter();
            _titlePage = OptionsHelper.GetTitlePage();
            _documentSettings = OptionsHelper.DocumentSettings;

            this.DefaultPageSettings = _pageSettings;
            // The job name is the project's file name without its directory.
            this.DocumentName = Path.GetFileName(APEnvironment.Engine.Projects.PrimaryProject.Path);
            this.PrinterSettings = _printerSettings;
            this.PrintController = new StandardPrintController();

            // Calculate the area the content of each page is to be drawn into.
            _contentRect = new Rectangle(
                (int)(_pageSettingsMargins.Left * 2.54f),
                (int)(_pageSettingsMargins.Top * 2.54f),
                (int)((_pageSettingsBounds.Width - _pageSettingsMargins.Left - _pageSettingsMargins.Right) * 2.54f),
                (int)((_pageSettingsBounds.Height - _pageSettingsMargins.Top - _pageSettingsMargins.Bottom) * 2.54f));
            // Reduce height of content rectangle by height of header, height of footer and 10mm distance
            _contentRect.Y += _header.CalculateTotalHeight() + 100;
            // Y moves down by the header plus 10 mm, and Height shrinks by header, footer and 10
            // mm on each side, so the body ends 10 mm above the footer. Example: a top margin of
            // 100 gives Y = 254; a header of 150 and a footer of 100 move Y to 504 and cut Height
            // by 450.
            _contentRect.Height -= _header.CalculateTotalHeight() + _footer.CalculateTotalHeight() + 200;

            // Prepare properties to be resolvable by the {XXX} placeholders:
            try
            {
                // Any failure below, for example a missing project file, goes to the catch, which
                // resets every value to "?" even if some were already filled in.
                FileInfo fileInfo = new FileInfo(APEnvironment.Engine.Projects.PrimaryProject.Path);
                _stSize = GetFileSizeText((int)fileInfo.Length);
                StringBuilder shortPath = new StringBuilder(261);
                // Fills shortPath with the short 8.3 form of the full path, using a buffer of up
                // to 261 characters.
                Kernel32.GetShortPathName(fileInfo.FullName, shortPath, 261u);
                _stMsdosName = shortPath.ToString();
                // Date and time parts use the short formats of the current culture.
                _stCreated = fileInfo.CreationTime.ToShortDateString() + " " + fileInfo.CreationTime.ToShortTimeString();
                _stChanged = fileInfo.LastWriteTime.ToShortDateString() + " " + fileInfo.LastWriteTime.ToShortTimeString();
                _stLastAccess = fileInfo.LastAccessTime.ToShortDateString() + " " + fileInfo.LastAccessTime.ToShortTimeString();
                _stAttributes = GetFileAttributesString(fileInfo);
                _stProfile = GetProfileString();
                IMetaObject projectInfoMetaObject;
                // _projectInfo stays null when the project has no project info object, so
                // ResolvePlaceholders leaves those tokens untouched.
                if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, GUID_PROJECTINFOOBJECT))
                {
                    projectInfoMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(
                        APEnvironment.Engine.Projects.PrimaryProject.Handle, GUID_PROJECTINFOOBJECT);
                    Debug.Assert(projectInfoMetaObject != null);
                    _projectInfo = projectInfoMetaObject.Object as IProjectInfoObject;
                }
            }
            catch
            {
                // Just in case of exception -> default values....
                _stSize = "?";
                _stMsdosName = "?";
                _stCreated = "?";
                _stChanged = "?";
                _stLastAccess = "?";
                _stAttributes = "?";
                _stProfile = "?";
                _projectInfo = null;
            }
        }

        /// <summary>
        /// Picks the largest binary unit below the size and formats the matching resource pattern
        /// with the scaled value as argument 0 and the byte count as argument 1; the byte pattern
        /// gets only the count. Example: 1536 gives the KB pattern with 1.5 and 1536, and 3145728
        /// gives the MB pattern with 3 and 3145728.
        /// </summary>
        static string GetFileSizeText(int nFileSize)
        {
            if (nFileSize < 1024)
            {
                // Byte
                return string.Format(
                    APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "B_Pattern"),
                    nFileSize);
            }
            else if (nFileSize < 1024 * 1024)
            {
                // KB
                return string.Format(
                    APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "KB_Pattern"),
                    (float)nFileSize / 1024,
                    nFileSize);
            }
            else if (nFileSize < 1024 * 1024 * 1024)
            {
                // MB
                return string.Format(
                    APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MB_Pattern"),
                    (float)nFileSize / (1024 * 1024),
                    nFileSize);
            }
            else
            {
                // GB
                return string.Format(
                    APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GB_Pattern"),
                    (float)nFileSize / (1024 * 1024 * 1024),
                    nFileSize);
            }
        }

        /// <summary>
        /// Builds a letter code in the fixed order R, H, A, S: a read-only archived file gives
        /// "RA", and a file with none of these attributes gives an empty string.
        /// </summary>
        static string GetFileAttributesString(FileInfo fileInfo)
        {
            Debug.Assert(fileInfo != null);
            string st = string.Empty;
            if ((fileInfo.Attributes & FileAttributes.ReadOnly) != 0)
                st += "R";
            if ((fileInfo.Attributes & FileAttributes.Hidden) != 0)
                st += "H";
            if ((fileInfo.Attributes & FileAttributes.Archive) != 0)
                st += "A";
            if ((fileInfo.Attributes & FileAttributes.System) != 0)
                st += "S";
            return st;
        }

        /// <summary>
        /// Returns the profile name of the primary project, or "?" when there is no project, when
        /// GetProfile fails or when it gives a null name.
        /// </summary>
        static string GetProfileString()
        {
            string stProfile = string.Empty;
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            Profile profile;
            string stName;
            if (project != null &&
                project.GetProfile(out profile, out stName) &&
                stName != null)
            {
                stProfile = stName;
            }
            else
            {
                stProfile = "?";
            }
            return stProfile;
        }

        /// <summary>
        /// Deletes the page files on a new thread so the caller does not wait on the file system.
        /// The list is passed as the thread argument, so nulling the field afterwards does not
        /// affect the deletion. Each failed delete is ignored and that file stays on disk.
        /// </summary>
        protected void CleanUp()
        {
            new System.Threading.Thread(new ParameterizedThreadStart(
                delegate(object obj)
                {
                    foreach (string st in (obj as LList<string>))
                        try
                        {
                            File.Delete(st);
                        }
                        catch { }
                })).Start(_metafilePaths);
            // A later print run rebuilds these collections and the graphics in OnBeginPrint.
            _metafilePaths = null;
            _metafilePathToFirstChapter = null;
            _metafilePathToChapters = null;
            if (_measurementGraphics != null)
            {
                _measurementGraphics.Dispose();
                _measurementGraphics = null;
            }
        }

        /// <summary>
        /// Sets up the state for one print run. The page counter is reset because the same document
        /// object can print more than once, and OnPrintPage only ever counts up.
        /// </summary>
        protected override void  OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            _metafilePaths = new LList<string>();
            _metafilePathToFirstChapter = new LDictionary<string, string>();
            _metafilePathToChapters = new LDictionary<string, LList<string>>();
            _measurementGraphics = _printerSettings.CreateMeasurementGraphics();
            _nCurrentPage = 0; // !!!

            // A false result from CreateEmfFiles cancels the whole job before any page is
            // requested.
            e.Cancel = !CreateEmfFiles();
        }

        protected override void  OnEndPrint(PrintEventArgs e)
        {
            base.OnEndPrint(e);
            CleanUp();
        }

        /// <summary>
        /// Called once per page; _nCurrentPage picks the page file and is also the zero-based page
        /// number behind {Page}.
        /// </summary>
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);

            // From here on one drawing unit is 0.1 mm, matching _contentRect and the header and
            // footer heights.
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;
            e.Graphics.PageScale = 0.1f;
            
            // Title pages get only the body, with no header or footer.
            if (!IsTitlePage(_nCurrentPage))
            {
                // Paint Header ----------------------------------------------
                string stChapter;
                _metafilePathToFirstChapter.TryGetValue(_metafilePaths[_nCurrentPage], out stChapter);
                // ResolvePlaceholders asserts a non-null chapter, so a page without a mapping uses
                // an empty string.
                if (stChapter == null)
                    stChapter = string.Empty;
                Rectangle rectangleHeader = new Rectangle(
                    (int)(_pageSettingsMargins.Left * 2.54f),
                    (int)(_pageSettingsMargins.Top * 2.54f),
                    _contentRect.Width,
                    _header.CalculateTotalHeight());
                // The footer's bottom edge sits on the bottom margin. Example: a bounds height of
                // 1169, a bottom margin of 100 and a footer of 100 give (1169 - 100) * 2.54 =
                // 2715, so Y = 2615.
                Rectangle rectangleFooter = new Rectangle(
                    (int)(_pageSettingsMargins.Left * 2.54f),
                    (int)((_pageSettingsBounds.Height - _pageSettingsMargins.Bottom) * 2.54f) - _footer.CalculateTotalHeight(),
                    _contentRect.Width,
                    _footer.CalculateTotalHeight());
                // Both bands resolve placeholders with the same chapter and with the page counter
                // before it is advanced.
                DrawHeaderFooter(_header, e.Graphics, rectangleHeader, stChapter);
                DrawHeaderFooter(_footer, e.Graphics, rectangleFooter, stChapter);
            }
            // Paint body ------------------------------------------------
            e.Graphics.Clip = new Region(_contentRect);
            // The clip keeps a page file larger than the body from painting over the header and
            // footer. The metafile is drawn at its own size from the top-left corner of the body
            // and is disposed right after, which releases the file.
            using (Metafile metafile = new Metafile(_metafilePaths[_nCurrentPage]))
            {
                e.Graphics.DrawImage(
                    metafile,
                    _contentRect.X,
                    _contentRect.Y);
            }

            _nCurrentPage++;
            // Example: with three page files, the third call raises the counter to 3, which is not
            // below 3, so printing stops.
            e.HasMorePages = (_nCurrentPage < _metafilePaths.Count);
        }

        /// <summary>
        /// Builds "Type: Name" from the first factory registered for the object's type; with no
        /// factory the type part is empty, giving ": Name".
        /// </summary>
        protected static string GetChapterNameForObject(int nProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            Debug.Assert(metaObjectStub != null);
            string type = string.Empty;
            IObjectFactory[] factories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(metaObjectStub.ObjectType);
            Debug.Assert(factories != null);
            if (factories.Length > 0)
            {
                type = factories[0].Name;
            }
            return string.Format("{0}: {1}", type, metaObjectStub.Name);
        }

        /// <summary>
        /// Lays the header or footer grid into rectangle. Column widths come from the rectangle's
        /// width, and each cell's bounds from CalculateBounds are shifted by the rectangle's
        /// origin.
        /// </summary>
        public void DrawHeaderFooter(HeaderFooter headerFooter, Graphics g, Rectangle rectangle, string stChapter)
        {
            Debug.Assert(headerFooter != null);
            Debug.Assert(g != null);

            int[] anColumnWidths = headerFooter.CalculateColumnWidths(rectangle.Width);
            Debug.Assert(anColumnWidths != null);
            for (int row = 0; row < headerFooter.Rows; row++)
            {
                for (int col = 0; col < headerFooter.Columns; col++)
                {
                    Rectangle rect = headerFooter.CalculateBounds(row, col, anColumnWidths);
                    // A cell whose bounds are Rectangle.Empty gets no background, border or
                    // content.
                    if (rect != Rectangle.Empty)
                    {
                        rect.X += rectangle.X;
                        rect.Y += rectangle.Y;

                        // Fill with background color
                        ICellInterior interior = headerFooter.GetInterior(row, col);
                        using (Brush brush = CreateBrushForCellInterior(interior))
                        {
                            g.FillRectangle(brush, rect);
                        }

                        // Draw left border
                        ICellBorder border = headerFooter.GetLeftBorder(row, col);
                        // Every cell draws its left and top edges, while right and bottom edges
                        // are drawn only in the last column and last row. Each inner edge is
                        // therefore drawn once, by the cell to its right or below it.
                        using (Pen pen = CreatePenForCellBorder(border))
                        {
                            g.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom);
                        }

                        // Draw top border
                        border = headerFooter.GetTopBorder(row, col);
                        using (Pen pen = CreatePenForCellBorder(border))
                        {
                            g.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
                        }

                        if (row == headerFooter.Rows - 1)
                        {
                            // Draw bottom border
                            border = headerFooter.GetBottomBorder(row, col);
                            using (Pen pen = CreatePenForCellBorder(border))
                            {
                                g.DrawLine(pen, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
                            }
                        }
                        if (col == headerFooter.Columns - 1)
                        {
                            // Draw right border
                            border = headerFooter.GetRightBorder(row, col);
                            using (Pen pen = CreatePenForCellBorder(border))
                            {
                                g.DrawLine(pen, rect.Right, rect.Top, rect.Right, rect.Bottom);
                            }
                        }

                        // Draw content
                        ICellContent cellContent = headerFooter.GetContent(row, col);
                        Debug.Assert(cellContent != null);
                        // Text cells have their placeholders resolved before drawing, picture
                        // cells draw only when an image is set, and any other content type draws
                        // nothing.
                        if (cellContent is TextCellContent)
                        {
                            string stText = ((TextCellContent)cellContent).Text;
                            // Replace placeholders
                            stText = ResolvePlaceholders(stText, stChapter);
                            Common.DrawText(
                                g,
                                headerFooter.GetHorizontalAlignment(row, col),
                                headerFooter.GetVerticalAlignment(row, col),
                                headerFooter.GetWrapLines(row, col),
                                headerFooter.GetClipText(row, col),
                                headerFooter.GetOrientation(row, col),
                                headerFooter.GetFont(row, col),
                                headerFooter.GetForeColor(row, col),
                                stText,
                                rect);
                        }
                        else if (cellContent is PictureCellContent)
                        {
                            if (((PictureCellContent)cellContent).Image != null)
                                Common.DrawImage(
                                    g,
                                    headerFooter.GetHorizontalAlignment(row, col),
                                    headerFooter.GetVerticalAlignment(row, col),
                                    headerFooter.GetOrientation(row, col),
                                    ((PictureCellContent)cellContent).Image,
                                    rect);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Border thickness is in points and is converted to tenths of a millimetre: 1 pt = 254/72,
        /// about 3.53 units or 0.35 mm. A border with Draw off still gets a pen of that width, only
        /// transparent.
        /// </summary>
        static Pen CreatePenForCellBorder(ICellBorder border)
        {
            Debug.Assert(border != null);
            Color color = border.Color;
            if (!border.Draw)
                color = Color.Transparent;
            float fPenWidth = border.Thickness * 254f / 72;
            return new Pen(color, fPenWidth);
        }

        /// <summary>
        /// Returns a transparent brush when the interior is off, so callers can fill every cell
        /// without a check.
        /// </summary>
        static Brush CreateBrushForCellInterior(ICellInterior interior)
        {
            Debug.Assert(interior != null);
            Color color = interior.Color;
            if (!interior.Draw)
                color = Color.Transparent;
            return new SolidBrush(color);
        }

        /// <summary>
        /// Starts from the generic typographic format and clears NoClip and NoWrap. It then sets
        /// each flag again only when wrapping or clipping is turned off, so the result depends on
        /// the arguments alone. HotkeyPrefix None makes '&amp;' print as a plain character.
        /// </summary>
        static StringFormat CreateStringFormatForCell(StringAlignment horizontalAlignment, StringAlignment verticalAlignment,
            bool bWrapLines, bool bClipText)
        {
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.Alignment = horizontalAlignment;
            format.FormatFlags &= ~(StringFormatFlags.NoClip | StringFormatFlags.NoWrap);
            if (!bWrapLines)
                format.FormatFlags |= StringFormatFlags.NoWrap;
            if (!bClipText)
                format.FormatFlags |= StringFormatFlags.NoClip;
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            format.LineAlignment = verticalAlignment;
            format.Trimming = StringTrimming.Character;
            return format;
        }

        #region Resolve Placeholders...

        /// <summary>
        /// Type id used in the constructor to find the primary project's project info object.
        /// </summary>
        private static readonly Guid GUID_PROJECTINFOOBJECT = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");

        /// <summary>
        /// Placeholder values captured once in the constructor, so {Size}, {Created} and the others
        /// describe the project file as it was when the document was created; each is "?" when
        /// reading failed.
        /// </summary>
        string _stSize;
        string _stMsdosName;
        string _stCreated;
        string _stChanged;
        string _stLastAccess;
        string _stAttributes;
        string _stProfile;
        IProjectInfoObject _projectInfo;

        /// <summary>
        /// Replaces each known {Name} token in a header or footer text, and leaves unknown tokens
        /// as written. {Page} is the one-based number of the page being drawn (index 0 gives "1"),
        /// and {Pages} is the number of page files. {Date} and {Time} use the moment of drawing.
        /// </summary>
        private string ResolvePlaceholders(string stText, string stChapter)
        {
            Debug.Assert(stText != null);
            Debug.Assert(stChapter != null);

            string stPageText = _nCurrentPage + 1 + "";
            string stPagesText = _metafilePaths.Count.ToString();

            stText = stText.Replace("{Page}", stPageText);
            stText = stText.Replace("{Pages}", stPagesText);

            stText = stText.Replace("{Date}", DateTime.Now.ToShortDateString());
            stText = stText.Replace("{Time}", DateTime.Now.ToShortTimeString());
            stText = stText.Replace("{Path}", Path.GetDirectoryName(APEnvironment.Engine.Projects.PrimaryProject.Path));
            stText = stText.Replace("{File}", Path.GetFileName(APEnvironment.Engine.Projects.PrimaryProject.Path));
            stText = stText.Replace("{Chapter}", stChapter);

            stText = stText.Replace("{Size}", _stSize);
            stText = stText.Replace("{MSDOSName}", _stMsdosName);
            stText = stText.Replace("{Created}", _stCreated);
            stText = stText.Replace("{Changed}", _stChanged);
            stText = stText.Replace("{LastAccess}", _stLastAccess);
            stText = stText.Replace("{Attributes}", _stAttributes);
            stText = stText.Replace("{Profile}", _stProfile);

            IVersion version;
            // Without a project info object these tokens stay in the text literally. A null value
            // from GetValue removes its token, because string.Replace treats a null replacement as
            // empty.
            if (_projectInfo != null)
            {
                version = (IVersion)_projectInfo.GetValue("Version");
                stText = stText.Replace("{Company}",
                    (string)_projectInfo.GetValue("Company"));
                stText = stText.Replace("{Title}",
                    (string)_projectInfo.GetValue("Title"));
                stText = stText.Replace("{Version}",
                    version != null ? version.ToString() : string.Empty);
                stText = stText.Replace("{DefaultNamespace}",
                    (string)_projectInfo.GetValue("DefaultNamespace"));
                stText = stText.Replace("{Author}",
                    (string)_projectInfo.GetValue("Author"));
                stText = stText.Replace("{Description}",
                    (string)_projectInfo.GetValue("Description"));
            }

            return stText;
        }
        #endregion

        #region Abstract methods............................................................

        /// <summary>Creates the EMF files for all pages.</summary>
        /// <remarks>Returns true on success, false otherwise.</remarks>
        protected abstract bool CreateEmfFiles();

        /// <summary>Returns true if the given page is the title page</summary>
        protected abstract bool IsTitlePage(int nCurrentPage);

        #endregion
    }
    #endregion
}
