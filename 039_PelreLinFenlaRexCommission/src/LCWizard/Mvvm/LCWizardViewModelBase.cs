/*
 * Gives the wizard view models a shared device accessor and two routines that turn file import or
 * export exceptions into a localized error dialog. Each handler checks the exception's type
 * against a list, picks a resource message, and shows a modal OK box under the shared calibration
 * prompt title. Exceptions it does not recognize get no dialog and a false result, so the caller
 * must deal with them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Commission.LCWizard;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace PelreLin.FenlaRex.Commission.LCWizard.Mvvm
{
    
    /// <summary>
    /// Base class for ViewModels.
    /// </summary>
    internal class LCWizardViewModelBase : ViewModelBase
    {
       
        /************************************************************************************************************************/
        // Protected Fields:
        /************************************************************************************************************************/

        protected IConnectorContext cg;
        /************************************************************************************************************************/
        // Public Properties:
        /************************************************************************************************************************/
        /// <summary>
        /// The device.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        public IDeviceObject5 Device
        {
            // Asks the connector context for the device with the argument false and casts with as,
            // so the property yields null rather than throwing when the device is not an
            // IDeviceObject5.
            get { return cg.GetDevice(false) as IDeviceObject5; }
        }

        /************************************************************************************************************************/
        // Implementation:
        /************************************************************************************************************************/
        /// <summary>
        /// Handles the import exception.
        /// </summary>
        /// <param name="e">The e.</param>
        protected bool HandleImportException(Exception e)
        {
            bool r = true;   //true表示Exception已被处理
            string text = Resources.CALIBRATION_PROMPT_TITLE;
            string detail;
            // FileNotFoundException, DirectoryNotFoundException and PathTooLongException all
            // derive from IOException. This is why the general IOException branch must come after
            // this one: if the order were reversed, a missing file would get the generic I/O
            // message.
            if ((e is FileNotFoundException) || (e is DirectoryNotFoundException) || (e is PathTooLongException))
            {
                detail = Resources.CALIBRATION_EXCEPTION_FILE_NOT_EXIST;
            }
            else if (e is IOException)  //这项判断一定要放在FileNotFoundException之后
            {
                detail = Resources.CALIBRATION_EXCEPTION_IMPORT_IO;
            }
            else if (e is SecurityException || e is UnauthorizedAccessException)
            {
                detail = Resources.CALIBRATION_EXCEPTION_UNAUTHORIZED;
            }
            else if (e is FormatException || e is DeviceTypeNotMatchException || e is IncompatibleVersionException)
            {
                // Only this group passes e.Message into the resource format string, using the
                // current culture, so the dialog shows the specific parse, device-type or version
                // reason.
                detail = String.Format(CultureInfo.CurrentCulture, Resources.CALIBRATION_EXCEPTOIN_FAILED_IMPORT_FILE, e.Message);
            }
            else
            {
                r = false;  //这样HandleImportException的调用层知道Exception没有被处理
                return r;
            }
            // The message box is modal and blocks the calling thread until the user presses OK, so
            // the method returns only after the dialog is dismissed.
            System.Windows.Forms.MessageBox.Show(detail, text, System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Error);
            return r;
        }

        /// <summary>
        /// Handles the export exception.
        /// </summary>
        /// <param name="e">The e.</param>
        protected bool HandleExportException(Exception e)
        {
            string text = Resources.CALIBRATION_PROMPT_TITLE;
            string detail;
            // Uses the same mapping as import but has no format, device-type or version branch, so
            // those exceptions return false here without a dialog.
            if ((e is FileNotFoundException) || (e is DirectoryNotFoundException) || (e is PathTooLongException))
            {
                detail = Resources.CALIBRATION_EXCEPTION_FILE_NOT_EXIST;
            }
            else if (e is IOException)  //这项判断一定要放在FileNotFoundException之后
            {
                // Uses the export-specific I/O text, while the not-found and unauthorized messages
                // are shared with import.
                detail = Resources.CALIBRATION_EXCEPTION_EXPORT_IO;
            }
            else if (e is SecurityException || e is UnauthorizedAccessException)
            {
                detail = Resources.CALIBRATION_EXCEPTION_UNAUTHORIZED;
            }
            else
            {
                return false;   //这样HandleExportException的调用层知道Exception没有被处理
            }
            System.Windows.Forms.MessageBox.Show(detail, text, System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Error);
            return true;
        }
    }
}
