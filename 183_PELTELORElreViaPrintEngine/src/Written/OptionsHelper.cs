// Written for this build: the print engine's option helpers (the part is a fragment of the print engine plug-in): the print settings kept with the project.
using System.Drawing;
using System.Drawing.Printing;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>
    /// The print settings of the project: header, footer, title page, page and printer, documentation layout. They are
    /// project options (the project keeps them in its workspace object, see ProjectSpecificPrinterSettings).
    /// </summary>
    internal static class OptionsHelper
    {
        static readonly string SUB_KEY = "{6A26B555-F67E-4e21-B117-FABA5BCE1B79}";
        const string HEADER = "Header";
        const string FOOTER = "Footer";
        const string TITLE_PAGE = "TitlePage";
        const string DOCUMENT_SETTINGS = "DocumentSettings";
        const string PRINTER_NAME = "PrinterName";
        const string LANDSCAPE = "Landscape";
        const string MARGINS = "Margins";
        const string PAPER = "Paper";

        static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY); }
        }

        /// <summary>The stored header; by default one row: file, chapter, date.</summary>
        public static HeaderFooter GetHeader()
        {
            return Get(HEADER) ?? CreateDefault("{File}", "{Chapter}", "{Date}");
        }

        public static void SetHeader(HeaderFooter headerFooter)
        {
            OptionKey[HEADER] = headerFooter;
        }

        /// <summary>The stored footer; by default one row: "Page {Page} of {Pages}".</summary>
        public static HeaderFooter GetFooter()
        {
            return Get(FOOTER) ?? CreateDefault("Page {Page} of {Pages}");
        }

        public static void SetFooter(HeaderFooter headerFooter)
        {
            OptionKey[FOOTER] = headerFooter;
        }

        /// <summary>The stored title page; by default the project's title, file and date, one a row.</summary>
        public static HeaderFooter GetTitlePage()
        {
            HeaderFooter titlePage = Get(TITLE_PAGE);
            if (titlePage != null)
                return titlePage;
            titlePage = CreateDefault("{Title}");
            titlePage.Rows = 3;
            titlePage.SetContent(1, 0, new TextCellContent("{File}"));
            titlePage.SetContent(2, 0, new TextCellContent("{Date}"));
            return titlePage;
        }

        public static void SetTitlePage(HeaderFooter headerFooter)
        {
            OptionKey[TITLE_PAGE] = headerFooter;
        }

        public static DocumentSettings DocumentSettings
        {
            get { return OptionKey[DOCUMENT_SETTINGS] as DocumentSettings ?? new DocumentSettings(); }
            set { OptionKey[DOCUMENT_SETTINGS] = value; }
        }

        /// <summary>
        /// The stored printer (the default printer when none is stored) and the page: paper (A4 by default), orientation
        /// and margins (in hundredths of an inch, 1 inch by default).
        /// </summary>
        public static void GetPageAndPrinterSettings(out PageSettings pageSettings, out PrinterSettings printerSettings)
        {
            string stPrinterName;
            bool bLandscape;
            int[] margins;
            GetPage(out stPrinterName, out bLandscape, out margins);
            printerSettings = new PrinterSettings();
            if (stPrinterName != null)
                printerSettings.PrinterName = stPrinterName;
            pageSettings = new PageSettings(printerSettings);
            int[] paper = OptionKey[PAPER] as int[];
            pageSettings.PaperSize = paper != null && paper.Length == 2 ? new PaperSize("Custom", paper[0], paper[1]) : new PaperSize("A4", 827, 1169);
            pageSettings.Landscape = bLandscape;
            pageSettings.Margins = new Margins(margins[0], margins[2], margins[1], margins[3]);
        }

        /// <summary>The stored printer name (null: the default printer), orientation and margins (left, top, right, bottom).</summary>
        internal static void GetPage(out string stPrinterName, out bool bLandscape, out int[] margins)
        {
            IOptionKey key = OptionKey;
            stPrinterName = key[PRINTER_NAME] as string;
            bLandscape = key.HasValue(LANDSCAPE, typeof(bool)) && (bool)key[LANDSCAPE];
            margins = key[MARGINS] as int[];
            if (margins == null || margins.Length != 4)
                margins = new[] { 100, 100, 100, 100 };
        }

        /// <summary>Stores the printer name (null or empty: the default printer), orientation and margins (left, top, right, bottom).</summary>
        internal static void SetPage(string stPrinterName, bool bLandscape, int[] margins)
        {
            IOptionKey key = OptionKey;
            if (!string.IsNullOrEmpty(stPrinterName))
                key[PRINTER_NAME] = stPrinterName;
            key[LANDSCAPE] = bLandscape;
            key[MARGINS] = (int[])margins.Clone();
        }

        public static void SetPageAndPrinterSettings(PageSettings pageSettings, PrinterSettings printerSettings)
        {
            IOptionKey key = OptionKey;
            if (printerSettings != null)
                key[PRINTER_NAME] = printerSettings.PrinterName;
            if (pageSettings != null)
            {
                key[PAPER] = new[] { pageSettings.PaperSize.Width, pageSettings.PaperSize.Height };
                key[LANDSCAPE] = pageSettings.Landscape;
                Margins margins = pageSettings.Margins;
                key[MARGINS] = new[] { margins.Left, margins.Top, margins.Right, margins.Bottom };
            }
        }

        static HeaderFooter Get(string stName)
        {
            return OptionKey[stName] as HeaderFooter;
        }

        /// <summary>One row with a cell a text, the columns sharing the width equally.</summary>
        static HeaderFooter CreateDefault(params string[] texts)
        {
            var headerFooter = new HeaderFooter();
            headerFooter.Columns = texts.Length;
            headerFooter.Rows = 1;
            for (int i = 0; i < texts.Length; i++)
            {
                headerFooter.SetContent(0, i, new TextCellContent(texts[i]));
                headerFooter.SetColumnWidth(i, new GreedyColumnWidth());
                headerFooter.SetHorizontalAlignment(0, i, i == 0 ? StringAlignment.Near : i == texts.Length - 1 ? StringAlignment.Far : StringAlignment.Center);
            }
            return headerFooter;
        }
    }

    /// <summary>The print settings of the user for the project: what "Document" documented last (user options of the project).</summary>
    internal static class UserProjectOptionsHelper
    {
        const string SELECTED_OBJECTS = "DocumentProjectSelectedObjects";
        const string TITLE_PAGE = "DocumentProjectTitlePage";
        const string TABLE_OF_CONTENTS = "DocumentProjectTableOfContents";

        static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUserCurrentProject).CreateSubKey("{6A26B555-F67E-4e21-B117-FABA5BCE1B79}"); }
        }

        public static System.Guid[] DocumentProjectSelectedObjects
        {
            get { return OptionKey[SELECTED_OBJECTS] as System.Guid[] ?? new System.Guid[0]; }
            set { OptionKey[SELECTED_OBJECTS] = value ?? new System.Guid[0]; }
        }

        public static bool DocumentProjectTitlePage
        {
            get { return !OptionKey.HasValue(TITLE_PAGE, typeof(bool)) || (bool)OptionKey[TITLE_PAGE]; }
            set { OptionKey[TITLE_PAGE] = value; }
        }

        public static bool DocumentProjectTableOfContents
        {
            get { return !OptionKey.HasValue(TABLE_OF_CONTENTS, typeof(bool)) || (bool)OptionKey[TABLE_OF_CONTENTS]; }
            set { OptionKey[TABLE_OF_CONTENTS] = value; }
        }
    }
}
