/*
 * Prints a printable object after the user picks a printer in the standard print dialog, and
 * exposes the project and user print settings objects created at construction. The dialog starts
 * from the printer settings stored in the options. It allows printing to file, and a selection
 * when the object supports one, but no page ranges. On OK, the chosen printer is written back to
 * the options together with the stored page settings, and a print document is created and printed.
 */
using System;
using System.Linq;
using System.Windows.Forms; // PrintPreviewDialog
using System.Drawing.Printing; // PrintDocument
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.WorkspaceObject;

namespace PELTELOR.ElreVia.PrintEngine
{
    [TypeGuid("{6A26B555-F67E-4e21-B117-FABA5BCE1B79}")]
    class PrintEngine : IPrintEngine2, IPrintEngine
    {
        public PrintEngine()
        {
            ProjectSpecificPrinterSettings = new ProjectSpecificPrinterSettings();
            UserSpecificPrinterSettings = new UserSpecificPrinterSettings();
        }

        #region IPrintEngine Members

        /// <summary>Prints the given printable object.</summary>
        public void Print(IPrintableObject printableObject)
        {
            // A null object is rejected before any dialog opens.
            if (printableObject == null)
                throw new ArgumentNullException("printableObject");

            PageSettings pageSettings;
            PrinterSettings printerSettings;
            OptionsHelper.GetPageAndPrinterSettings(out pageSettings, out printerSettings);

            PrintDialog dialog = new PrintDialog();
            dialog.AllowPrintToFile = true;
            dialog.AllowSelection = printableObject.AllowSelection();
            dialog.AllowSomePages = false;
            dialog.PrinterSettings = printerSettings;
            // Cancelling the dialog leaves the options unchanged and prints nothing.
            DialogResult res = dialog.ShowDialog(APEnvironment.FrameForm);
            if (res == DialogResult.OK)
            {
                // PageSettings and PrinterSettings given from PrintDialog are messed up. As a work around here we ignore them. 
                // User has to modify page- and printer settings in the Printer Options tab. 
                OptionsHelper.SetPageAndPrinterSettings(pageSettings, dialog.PrinterSettings);

                // The selection flag comes from the print range the user chose in the dialog.
                PrintEnginePrintDocument doc = new PrintEnginePrintDocument(
                    printableObject, dialog.PrinterSettings.PrintRange == PrintRange.Selection, false);
                // Printing errors are reported to the user as an error message.
                try
                {
                    doc.Print();
                    doc.Dispose();
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "PrintError", ex);
                }
            }

        }

        public IProjectSpecificPrinterSettings ProjectSpecificPrinterSettings { get; private set; }
        public IUserSpecificPrinterSettings UserSpecificPrinterSettings { get; private set; }

        #endregion
    }
}
