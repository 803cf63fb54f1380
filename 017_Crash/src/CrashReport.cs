/*
 * Builds a crash report from an exception. The constructor writes the exception chain to a temp
 * text file, captures the primary screen to a temp JPEG and copies the host's extra files.
 * HandleExceptions then shows CrashDialog, whose buttons call SetOptions, and calls Process, which
 * asks for a .zip path and packs everything. Dispose deletes the two temp files. A static helper
 * saves only the exception text into a local application data folder, with no dialog.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Deployment.Compression.Zip;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace Crash {
	/// <summary>
	/// CrashReport class will be constructed when application has crashed due to
	/// the exception thrown. User can add some additional files and information and at
	/// the end will save the Crash Report as an archive.
	/// </summary>
	public class CrashReport : IDisposable {
		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
		public CrashReport(Exception exception) {
			if (exception == null) {
				throw new ArgumentNullException("exception");
			}

			// Both temp files are made here, before HandleExceptions shows the dialog, so the
			// screenshot shows the screen as it was at the crash.
			_exceptionFile = CreateExceptionFile(exception);
			_screenshotFile = CreateScreenshotFile();
			// CrashCustom.CrashExtraFiles must be set before construction, since it is
			// dereferenced here.
			foreach (CrashExtraFile file in CrashCustom.CrashExtraFiles.GetExtraFiles())
			{
				_extraFiles.Add(file);
			}
        }

		~CrashReport() {
			Dispose(false);
		}

		/// <summary>
		/// Called by CrashDialog's send and save handlers. The values are read only when the
		/// archive is built, so they must be set before Process.
		/// </summary>
		public void SetOptions(string userDescription, bool includeProject)
		{
			if (userDescription == null) {
				throw new ArgumentNullException("userDescription");
			}
			_userDescription = userDescription;
			_includeProject = includeProject;
		}

		#region ProcessCrashReport
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification="General exception catching is appropriate here")]
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
		public void Process() {
            // Any failure while saving, from the save dialog or from packing, goes to the host's
            // error callback instead of propagating; if no callback is set, nothing is shown.
            try 
			{
				Save();
            }
            catch (Exception ex) 
			{
                HandleExceptions.ShowErrorMessage(ex.Message);
			}
        }
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Clean up all resources being used.
		/// </summary>
		public void Dispose() 
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		/// <summary>
		/// Clean up all resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing) {
			// Only the exception and screenshot temp files are removed; extra files are left
			// untouched.
			if (disposing) {
				if (File.Exists(_exceptionFile.File)) {
					File.Delete(_exceptionFile.File);
				}
				if (File.Exists(_screenshotFile.File)) {
					File.Delete(_screenshotFile.File);
				}
			}
		}
		// Added for 194 (written for this build; 194 was built against a newer crash library): the exception file saved
		// without a dialog, into the product's exception folder.

		/// <summary>The folder name (below the user's local application data) where exception files are saved.</summary>
		public static string ExceptionPath { get; set; }

		/// <summary>
		/// Saves the exception file (as the report holds it) into the local application data folder named by
		/// <see cref="ExceptionPath"/> (the product name when unset) and returns its path.
		/// </summary>
		public static string AutoSaveExceptionFile(Exception exception) {
			if (exception == null) {
				throw new ArgumentNullException("exception");
			}
			// For example, with ExceptionPath unset and ProductName "Foo", the folder is
			// LocalAppData\Foo\Exceptions; if both are unset, "Crash" is used instead.
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
				string.IsNullOrEmpty(ExceptionPath) ? (CrashCustom.ProductName ?? "Crash") : ExceptionPath, "Exceptions");
			Directory.CreateDirectory(folder);
			// The name carries local time down to milliseconds, and Copy is allowed to overwrite,
			// so two saves in the same millisecond share one file.
			string target = Path.Combine(folder, "Exception_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff", CultureInfo.InvariantCulture) + ".txt");
			CrashExtraFile file = CreateExceptionFile(exception);
			File.Copy(file.File, target, true);
			File.Delete(file.File);
			return target;
		}

		#region CreateReport
		/// <summary>
		/// Writes a header, then each exception from the outer one down its InnerException chain,
		/// to a new temp file. The finally closes the writer even when writing throws. The archive
		/// entry is named ExceptionFile.txt.
		/// </summary>
		private static CrashExtraFile CreateExceptionFile(Exception ex) 
		{
			StreamWriter sw = null;

			try {
				// Create temporary file
				string fileName = Path.GetTempFileName();
				sw = File.CreateText(fileName);
				sw.WriteLine("--------------------------------------------------------------------------------");
				sw.WriteLine(" " + CrashCustom.ProductName + " Exception File ");
				sw.WriteLine(" Created at: {0} ", DateTime.Now.ToLongDateString());
				sw.WriteLine("--------------------------------------------------------------------------------");

				// Now writing exceptions and inner exceptions
				while (ex != null)
				{
					sw.Write(GetExceptionInfo(ex));
					sw.WriteLine();
					ex = ex.InnerException;
				}
				return new CrashExtraFile("ExceptionFile.txt", fileName);
            }
            finally
            {
				if (sw != null)
				{
					sw.Close();
				}
            }

		}

		/// <summary>
		/// A null StackTrace, as on an exception that was never thrown, leaves the stack trace
		/// section empty.
		/// </summary>
		private static string GetExceptionInfo(Exception ex)
		{
			string exceptionInfo = string.Empty;
			if (ex.StackTrace != null)
			{
                exceptionInfo = "   " + ex.StackTrace.Trim();
			}

			StringBuilder exceptionSb = new StringBuilder();
			exceptionSb.AppendFormat("Type:       " + "{0}" + Environment.NewLine, ex.GetType().AssemblyQualifiedName);
			exceptionSb.AppendFormat("Message:    " + "{0}" + Environment.NewLine, ex.Message);
			exceptionSb.AppendFormat("Source:     " + "{0}" + Environment.NewLine, ex.Source);
			exceptionSb.AppendFormat("Stack trace:" + Environment.NewLine + "{0}" + Environment.NewLine, exceptionInfo);
			return exceptionSb.ToString();
		}

		/// <summary>
		/// The comparison is ordinal, so only a lowercase ".project" extension matches.
		/// </summary>
		private static bool IsProjectArchive(string path)
		{
			return string.Equals(Path.GetExtension(path), ".project", StringComparison.Ordinal);
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Can be safely ignored")]
		private static CrashExtraFile CreateScreenshotFile() 
		{
			string fileName = Path.GetTempFileName();
			// Only the primary screen is captured, at its full bounds from the top-left corner;
			// other monitors are left out.
			using (Bitmap bitmap = new Bitmap(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height)) 
			{
				using (Graphics g = Graphics.FromImage(bitmap)) 
				{
					g.CopyFromScreen(Point.Empty, Point.Empty, Screen.PrimaryScreen.Bounds.Size);
				}
				bitmap.Save(fileName, ImageFormat.Jpeg);
			}
			return new CrashExtraFile("ScreenShot.jpg", fileName);
		}
		#endregion

		#region SaveCrashReport
		/// <summary>
		/// If the user cancels the dialog, nothing is written.
		/// </summary>
		private void Save() 
		{
			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				saveFileDialog.Title = Strings.SaveDialogTitle;
				saveFileDialog.DefaultExt = ".zip";
				saveFileDialog.Filter = string.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.SaveDialogFilter, "*.zip", "*.*");
				if(saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					CreateBugReportArchive(saveFileDialog.FileName);
				}
			}
		}


		/// <summary>
		/// Packs, in this order, the user description (an empty file when none was given), the
		/// exception file, the screenshot and the extra files. outputNames lines up index by index
		/// with files.
		/// </summary>
		private string CreateBugReportArchive(string fileName)
		{
			List<string> files = new List<string>();
			List<string> outputNames = new List<string>();

			string userDescriptionFilePath = Path.GetTempFileName();
			using (TextWriter tw = File.CreateText(userDescriptionFilePath))
			{
				if (!string.IsNullOrEmpty(_userDescription))
				{
					tw.WriteLine(_userDescription);
				}
			}

			files.Add(userDescriptionFilePath);
			outputNames.Add("UserDescription.txt");
			files.Add(_exceptionFile.File);
			outputNames.Add(_exceptionFile.FileName);
			files.Add(_screenshotFile.File);
			outputNames.Add(_screenshotFile.FileName);
			// When the project is not included, extra files whose on-disk path ends in .project
			// are skipped; all others are kept either way.
			if (_includeProject)
			{
				foreach (CrashExtraFile file in _extraFiles)
				{
					files.Add(file.File);
					outputNames.Add(file.FileName);
				}
			}
			else
			{
				foreach (CrashExtraFile file in _extraFiles)
				{
					if (!IsProjectArchive(file.File))
					{
						files.Add(file.File);
						outputNames.Add(file.FileName);
					}
				}
			}
			ZipInfo zipInfo = new ZipInfo(fileName);
			zipInfo.PackFiles(null, files, outputNames);
			return fileName;
		}
		#endregion
		#region Fields
		private CrashExtraFile _exceptionFile;
		private CrashExtraFile _screenshotFile;
		private List<CrashExtraFile> _extraFiles = new List<CrashExtraFile>();
		/// <summary>
		/// Starts empty, so an archive built without SetOptions still gets an empty description
		/// file.
		/// </summary>
		private string _userDescription = string.Empty;
		/// <summary>
		/// Defaults to false, so without SetOptions the .project extra files are left out.
		/// </summary>
		private bool _includeProject;
		#endregion
	}
}
