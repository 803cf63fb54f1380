using System;
using System.Threading;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace Crash {
	public static class HandleExceptions
    {
		public static void ShowErrorMessage(string errorMessage)
		{
			_showErrorMessageCallback(errorMessage);
		}

        // Added for 194 (written for this build; 194 was built against a newer crash library): the error-message and
        // project-path callbacks set apart from binding, binding without a callback, and the dialog for a caught exception.
        public static void SetCallbacks(Action<string> showErrorMessageCallback, Func<string> projectPathCallback) {
            if (showErrorMessageCallback != null) {
                _showErrorMessageCallback = showErrorMessageCallback;
            }
            _projectPathCallback = projectPathCallback;
        }

        /// <summary>The path of the open project (for the report's extra files); null when none is open or known.</summary>
        public static string CurrentProjectPath {
            get { return _projectPathCallback?.Invoke(); }
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
        public static void BindUnhandleExceptionsEvents() {
            BindUnhandleExceptionsEvents(null);
        }

        /// <summary>Shows the crash dialog for an exception that was caught; the program then ends (code 1).</summary>
        public static void ShowCrashReportDialog(Exception exception) {
            HandleException(exception);
        }

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
        public static void BindUnhandleExceptionsEvents(Action<String> showErrorMessageCallback) {
            // Each call adds the handlers again, so call this once. A null callback keeps the
            // current one, which by default does nothing.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
            Application.ThreadException += new ThreadExceptionEventHandler(OnApplicationThreadException);
			if (showErrorMessageCallback != null) {
				_showErrorMessageCallback = showErrorMessageCallback;
			}
        }

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification="Only general exceptions are needed here")]
		private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e) {
            // Covers exceptions outside the Windows Forms message loop;
            // Application.ThreadException covers those on the UI thread.
            HandleException(e.ExceptionObject as Exception);
        }

        private static void OnApplicationThreadException(object sender, ThreadExceptionEventArgs e) {
            // System.Drawing errors get only a message, and the application keeps running.
            if (e.Exception.Source.Equals("System.Drawing")) {
                ShowErrorMessage(string.Format(CultureInfo.CurrentUICulture, Strings.ProgramExceptionMessage, CrashCustom.ProductName));
                return;
            }
			// Listed types end handling here, with no report and no exit.
			if (ShowExceptionAsMessage(e.Exception)) {
				return;
			}
            HandleException(e.Exception);
        }

		private static void HandleException(Exception exception)
		{
			CrashDialog dlg = new CrashDialog();
			// Built before ShowDialog, because its constructor takes the screenshot.
			CrashReport cr = new CrashReport(exception);
			dlg.SetCrashReport(cr);
			if (dlg.ShowDialog() == DialogResult.OK) {
				try {
					cr.Process();
				}
				catch (System.Runtime.InteropServices.ExternalException ex)
				{
					ShowErrorMessage(ex.Message);
				}
			}
			// Restart is honoured whether the user saved or cancelled. The new instance starts
			// before this one exits.
			if (dlg.Restart) {
				try {
					if (CrashCustom.ProductAssembly != null) {
						System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(CrashCustom.ProductAssembly.Location) { WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal} );
					}
                } catch (System.Runtime.InteropServices.ExternalException ex) {
                    ShowErrorMessage(ex.Message);
				}
			}
			// Deletes the temporary files; the process then always exits with code 1.
			cr.Dispose();
			Environment.Exit(1);
		}

		/// <summary>
		/// Checks if exception should be shown as error message - for example - HtmlHelp exception.
		/// </summary>
		/// <param name="exception">Exception</param>
		/// <returns>If exception is found in Types list - return true. Otherwise - false.</returns>
		private static bool ShowExceptionAsMessage(Exception exception) {
			if (CrashCustom.TypeExceptions.Contains(exception.GetType())) {
				return true;
			}
			return false;
		}

		private static Action<string> _showErrorMessageCallback = m => { };
		private static Func<string> _projectPathCallback;
    }
}
