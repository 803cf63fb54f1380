using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Data.SQLite;
using System.Text;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
	/// <summary>
	/// Deals with all test reports in a file system repository
	/// </summary>
	public class FileSystemTestReportRepository : AbstractTestRepositoryPart, ITestReportRepository2, IEnumerable<ITestReport>
	{

		#region construction

		public FileSystemTestReportRepository(FileSystemTestRepository repository, string stSubFolder)
			: base(repository, stSubFolder)
		{
		}

		#endregion

		#region export

		/// <summary>
		/// Exports the specified test report to another repository.
		/// </summary>
		/// <param name="stName">Full name of the test script to export.</param>
		/// <param name="date">Date of the test report to export.</param>
		/// <param name="stTestReportFile">The file path of the test report, where it will be exported to.</param>
		public void Export(string stName, DateTime date, string stTestReportFile)
		{
			if (string.IsNullOrEmpty(stName))
				throw new ArgumentException(Strings.Error_StScriptMustNotBeNullOrEmpty);
			if (string.IsNullOrEmpty(stTestReportFile))
				throw new ArgumentException(Strings.Error_StTestReportFileMustNotBeNullOrEmpty);
			// The lock is taken in read mode because exporting only reads the repository.
			using (Repository.CreateLock(true))
			{
				ITestReport tr = this[stName, date];
				if (tr == null)
					throw new CannotExportTestReportException(string.Format(Resources.CannotExportTestReport, stName, date, string.Format(Resources.TestReportNotPresent, stName, date)), null, stTestReportFile);

				ITestReport2 trNew = tr as ITestReport2;

				if (trNew == null)
					throw new CannotExportTestReportException(string.Format(Resources.CannotExportTestReport, stName, date, Strings.Error_TestReportDoesNotImplementTheNecessaryInterface), null, stTestReportFile);

				// The report is handed OpenFileStream so that it can read its attached files from
				// this repository.
				trNew.Export(stTestReportFile, new OpenFileStream(OpenFileStream),true);

			}
		}

		/// <summary>
		/// Exports the specified test report as HTML.
		/// </summary>
		/// <param name="stName">Full name of the test script to export.</param>
		/// <param name="date">Date of the test report to export.</param>
		/// <param name="stFilePath">The file path of the HTML file.</param>
		/// <param name="bOverwrite">Overwrites an existing file.</param>
		public void ExportAsHtml(string stName, DateTime date, string stFilePath, bool bOverwrite)
		{
			if (string.IsNullOrEmpty(stName))
				throw new ArgumentException(Strings.Error_StScriptMustNotBeNullOrEmpty);
			if (string.IsNullOrEmpty(stFilePath))
				throw new ArgumentException(Strings.Error_StTestReportFileMustNotBeNullOrEmpty);
			using (Repository.CreateLock(true))
			{
				ITestReport tr = this[stName, date];
				if (tr == null)
					throw new CannotExportTestReportException(string.Format(Resources.CannotExportTestReport, stName, date, string.Format(Resources.TestReportNotPresent, stName, date)), null, stFilePath);

				ITestReport2 trNew = tr as ITestReport2;

				if (trNew == null)
					throw new CannotExportTestReportException(string.Format(Resources.CannotExportTestReport, stName, date, Strings.Error_TestReportDoesNotImplementTheNecessaryInterface), null, stFilePath);

				trNew.ExportAsHtml(stFilePath, new OpenFileStream(OpenFileStream), bOverwrite);
			}
		}

		#endregion

		#region delete


		/// <summary>
		/// Deletes the test report with the specified test script name and test date.
		/// </summary>
		/// <param name="stFullName">Full name of the test script which test report to delete.</param>
		/// <param name="date">Test date of the test report to delete.</param>
		public void Delete(string stFullName, DateTime date)
		{
			Delete(stFullName, date, false);
		}

		/// <summary>
		/// Deletes the test report with the specified test script name and test date.
		/// </summary>
		/// <param name="stFullName">Full name of the test script which test report to delete.</param>
		/// <param name="date">Test date of the test report to delete.</param>
		/// <param name="bKeepSvnDirs">Keeps SVN directories when cleaning up empty directories</param>
		public void Delete(string stFullName, DateTime date, bool bKeepSvnDirs)
		{
			if (string.IsNullOrEmpty(stFullName))
				throw new ArgumentException(Strings.Error_StFullNameMustNotBeNullOrEmpty);
			if (Repository.IsReadOnly)
				throw new CannotDeleteTestReportException(Strings.RepositoryIsReadonly, null);

			// Delete takes a write lock, unlike the read-only methods, which pass true.
			using (Repository.CreateLock(false))
			{
				ITestReport tr = this[stFullName, date];
				if (tr == null)
					throw new CannotDeleteTestReportException(string.Format(Resources.CannotDeleteTestReport, stFullName, date, string.Format(Resources.TestReportNotPresent, stFullName, date)), null);

				try
				{
					// delete
					ITestReportSummary summ = tr.Summary;
					// The folder is removed before the index row, so a failure between the two
					// steps leaves an index entry with no folder. A rebuild reads only the
					// folders.
					AbstractTestRepositoryPart.DeleteAndCleanUp(CalculateEntryPath(summ.Name, summ.Category, GetInvariantTimeString(date)), bKeepSvnDirs);

					// remove from index
					IndexDbHelper.RemoveTestReport(tr, Repository.IndexDb);

					// notify all clients
					if (Deleted != null)
						Deleted(this, new TestReportEventArgs(tr.Summary));
				}
				catch (Exception e)
				{
					// Any failure is wrapped, including one raised by a Deleted handler, even
					// though the folder and index changes have already been made by then.
					throw new CannotDeleteTestReportException(string.Format(Resources.CannotDeleteTestReport, stFullName, date, e), e, tr.Summary);
				}
			}
		}

		#endregion

		#region get

		/// <summary>
		/// Gets the number of test reports stored in the repository.
		/// </summary>
		/// <value>The number of test reports stored in the repository.</value>
		public int Count
		{
			get { return IndexDbHelper.GetTestReportCount(Repository.IndexDb); }
		}

		/// <summary>
		/// Returns all test reports with the specified full name.
		/// </summary>
		/// <param name="stFullName">Full name.</param>
		/// <returns>All test reports with the specified full name.</returns>
		public ITestReport[] this[string stFullName]
		{
			get
			{
				string stQuery = IndexDbHelper.GetQueryForTestReportsByName(stFullName);
				return GetTestReportsFromQuery(stQuery);
			}
		}

		///<summary>Returns all test reports found in the index database by the specified query.</summary>
		internal ITestReport[] GetTestReportsFromQuery(string stQuery)
		{
			List<ITestReport> reports = new List<ITestReport>();
			using (Repository.CreateLock(true))
			{
				SqliteHelper.ExecuteQueryAllRows(Repository.IndexDb, stQuery, r => {
					long nID = r.GetInt64((int)IndexDbHelper.TestReportFields.nCategoryID);
					TestCategory category;
					// A category ID of -1 in the index marks a report that has no category.
					if (nID == -1L)
						category = null;
					else
						category = Repository.GetCategory(nID);

					ITestReportStatistics stat = APEnvironment.TestManagerFactory.CreateTestReportStatistics(
						r.GetInt32((int)IndexDbHelper.TestReportFields.nPassed),
						r.GetInt32((int)IndexDbHelper.TestReportFields.nFailed),
						r.GetInt32((int)IndexDbHelper.TestReportFields.nInconclusive),
						r.GetInt32((int)IndexDbHelper.TestReportFields.nInfo),
						new TimeSpan(0, 0, r.GetInt32((int)IndexDbHelper.TestReportFields.nSeconds)));
					ITestReportSummary summ = APEnvironment.TestManagerFactory.CreateTestReportSummary(
						r.GetString((int)IndexDbHelper.TestReportFields.stName),
						category,
						r.GetString((int)IndexDbHelper.TestReportFields.stUser),
						r.GetString((int)IndexDbHelper.TestReportFields.stMachine),
						new Version(r.GetString((int)IndexDbHelper.TestReportFields.stProduct)),
						DateTime.Parse(r.GetString((int)IndexDbHelper.TestReportFields.stDate), DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal),
						r.GetString((int)IndexDbHelper.TestReportFields.stAdditionalInfo),
						stat);
					// The base directory is derived from the summary rather than read from the
					// index, so it always follows the current folder layout that
					// CalculateEntryPath produces.
					string stBaseDirectory = Path.GetFullPath(Path.GetDirectoryName(CalculateEntryPath(summ.Name, summ.Category, GetInvariantTimeString(summ.Date))));
					reports.Add(APEnvironment.TestManagerFactory.CreateTestReport(summ, stBaseDirectory, new OpenReportStream(OpenReportStream)));
				});
			}
			return reports.ToArray();
		}

		/// <summary>
		/// Returns all test reports with the specified test script name.
		/// </summary>
		/// <param name="stFullName">Full name of the test script which test reports to return.</param>
		/// <param name="date">Date of the test reports to return.</param>
		/// <returns>All test reports of the specified test script and from the specified date.</returns>
		public ITestReport this[string stFullName, DateTime date]
		{
			get
			{
				string stQuery = IndexDbHelper.GetQueryForTestReportsByName(stFullName, date);				
				ITestReport[] report = GetTestReportsFromQuery(stQuery);
				// Only the first match is returned, and null is returned if there is none.
				return (report.Length > 0)?report[0]:null;
			}
		}

		/// <summary>
		/// Gets all test reports of a test report category.
		/// </summary>
		/// <param name="category">Test report category.</param>
		/// <returns>All test reports of the test report category.</returns>
		public ITestReport[] GetTestReports(ITestCategory category)
		{
			string stQuery = IndexDbHelper.GetQueryForTestReports(category);
			return GetTestReportsFromQuery(stQuery);
		}

		/// <summary>
		/// Not implemented.
		/// </summary>
		public void CopyTo(System.Array arr, int nArrayIndex)
		{
			throw new Exception(Strings.Error_TheMethodOrOperationIsNotImplemented);
		}

		#endregion

		#region events

		/// <summary>
		/// Occurs when a test report was created.
		/// </summary>
		public event EventHandler<TestReportEventArgs> Created;

		/// <summary>
		/// Occurs when a test report is deleted.
		/// </summary>
		public event EventHandler<TestReportEventArgs> Deleted;

		#endregion

		#region private helper

		private void ImportFiles(ITestReport2 report, string stTargetDir)
		{
			// For test reports and their file references new repository parts are created in the evironment's repository
			// We have to physically copy the file form report.BaseDirectory to the new repository part
			foreach (IFileReference fileRef in ((report as ITestReport).Summary as ITestReportSummary2).FileReferences)
			{
				string stSrc = Path.Combine(report.BaseDirectory, fileRef.FilePath);
				string stTarget = Path.Combine(stTargetDir, fileRef.FilePath);
				// If combining the paths does not give a full path, for example because the
				// reference path is rooted or climbs out with "..", the reference is given a new
				// unique path so that the copy lands inside the target directory.
				if (!Path.GetFullPath(stTarget).Equals(stTarget))
				{
					IFileReference2 newref = fileRef as IFileReference2;
					if (!(fileRef is IFileReference2))
						throw new TestRepositoryException(Strings.Error_FilePathOfTheFileReferenceCanNotBeChangedBecauseThe);
					// This changes the reference held by the report itself, so the entry saved
					// afterwards records the new path.
					newref.FilePath = FileSystemTestRepository.GetUniqueFilePath(report.BaseDirectory, fileRef.FilePath);
					stTarget = Path.Combine(stTargetDir, fileRef.FilePath);
				}
				PELTELOR.ElreVia.Utilities.FileSystemHelper.CreateDirectoryIfNotExisting(Path.GetDirectoryName(stTarget));
				File.Copy(stSrc, stTarget, true);
			}
		}

		#endregion

		#region interface IEnumerable<ITestReport>


		public IEnumerator<ITestReport> GetEnumerator()
		{
			throw new Exception(Strings.Error_TheMethodOrOperationIsNotImplemented);
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			throw new Exception(Strings.Error_TheMethodOrOperationIsNotImplemented);
		}

		#endregion

		#region public methods

		/// <summary>
		/// Saves a test report in the repository.
		/// </summary>
		/// <param name="report">The test report.</param>
		public void Save(ITestReport2 report)
		{
			using (Repository.CreateLock(false))
			{
				try
				{
					// delete on exists
					if (this[report.Summary.FullName, report.Summary.Date] != null)
						Delete(report.Summary.FullName, report.Summary.Date,true);

					// create target directory
					string stEntryPath = CalculateEntryPath(report.Summary.Name, report.Summary.Category, GetInvariantTimeString(report.Summary.Date));
					string stDirectory = Path.GetDirectoryName(stEntryPath);
					PELTELOR.ElreVia.Utilities.FileSystemHelper.CreateDirectoryIfNotExisting(stDirectory);

					// add the files referenced in the summary to report
					ImportFiles(report, stDirectory);

					// save report
					report.Save().Save(stEntryPath);

					// set BaseDirectory of testreport
					report.BaseDirectory = stDirectory;

					// create some entries in index related to this addition
					TestCategory category = CreateCategoryIfNotExist(report.Summary.Category);
					IndexDbHelper.AddTestReport(report, category, Repository.IndexDb);

					if (Created != null)
						Created(this, new TestReportEventArgs(report.Summary));
				}
				catch (Exception)
				{
					try
					{
						// This Delete takes a second lock while the write lock is still held, so
						// it relies on CreateLock being re-entrant for the same caller. The same
						// holds for the Delete call above.
						Delete(report.Summary.FullName, report.Summary.Date);
					}
					catch { }
					throw;
				}
			}
		}

		/// <summary>
		/// Opens the entry file of a test report.
		/// </summary>
		/// <param name="reportSummary">Summary of the test report.</param>
		/// <returns>Stream of the entry file.</returns>
		public System.IO.Stream OpenReportStream(ITestReportSummary reportSummary)
		{
			// Opening fails with a file system exception if the entry file is missing.
			return new FileStream(CalculateEntryPath(reportSummary.Name, reportSummary.Category, GetInvariantTimeString(reportSummary.Date)), FileMode.Open, FileAccess.Read);
		}
		#endregion

		#region rebuild repository cache

		/// <summary>
		/// Those directories in a repository in the filesystem will be searched for test reports. The contents of the index database will be updated afterwards.
		/// </summary>
		/// <param name="cb">An instance of an IProgressCallback. Usefull for displaying progress information for the user.</param>
		/// <param name="sbErrors">Log of errors occurred during rebuilding repository cache</param>
		public void RebuildRepositoryCache(IProgressCallback cb, StringBuilder sbErrors)
		{
			AddFilesToRepositoryCache(LocalRootFolder, "", cb, sbErrors);
		}

		/// <summary>
		/// Gets all files of a storage repository by recursively going through the directories. The contents of the index database will be updated afterwards.
		/// </summary>
		/// <remarks>This method is for internal purposes.</remarks>
		private void AddFilesToRepositoryCache(string stPath, string stFullName, IProgressCallback cb, StringBuilder sbErrors)
		{
			try
			{
				foreach (string stDir in Directory.GetDirectories(stPath))
				{
					string stStorageFileName = UnescapeFileName(Path.GetFileName(stDir));
					// A folder without an "entry" file is treated as one more level of the dotted
					// full name. A folder with one holds a single report, and its folder name is
					// the timestamp.
					if (!File.Exists(Path.Combine(stDir, "entry")))
					{
						// At the root the name segment is used as it stands, so the full name
						// never starts with a dot.
						string stFullNameAdd = stFullName.Equals("") ? stStorageFileName : stFullName + "." + stStorageFileName;
						AddFilesToRepositoryCache(stDir, stFullNameAdd, cb, sbErrors);
					}
					else
					{
						try
						{
							// Each report is reported as one task with two steps, loading and then
							// indexing.
							cb.NextTask(string.Format(Strings.Progress_ProcessingReport01, stFullName, stDir), 2, "");
							cb.TaskProgress(Strings.Progress_Load);
							ITestReport report;
							using (System.IO.FileStream fs = new FileStream(Path.Combine(stDir, "entry"), FileMode.Open))
							{
								report = APEnvironment.TestManagerFactory.CreateTestReport(fs, Repository, stDir);
							}
							if (!report.Summary.FullName.Equals(stFullName))
							{
								// Only a report saved without a category path is repaired. Its
								// category is taken from the folder path and the entry is
								// rewritten. Any other name mismatch is logged as an error.
								if (!report.Summary.FullName.Contains(".")  // full name is plain script name without ...
								         &&
								    stFullName.Contains(".")  // and new ful name contains category path ...
									) // then fix it
								{
									ITestCategory category;
									string stName;
									APEnvironment.TestRepositoryHelper.ParseFullName(Repository, stFullName, out stName, out category);
									report.Summary.Category = category;
									XmlDocument documentSave = null;
									if (report is ITestReport2)
										documentSave = (report as ITestReport2).Save();
									else
										throw new Exception(Strings.Error_TestScriptDoesNotSupportTheInterfaceITestScript2);
									documentSave.Save(Path.Combine(stDir, "entry"));
									sbErrors.AppendLine(Strings.Error_INFOUpdatedFullNameOfReport + stFullName);
								}
								else
								{
									throw new Exception(string.Format(Strings.Error_InconsistentDirectoryStructureReport01FoundInDirectory, report.Summary.FullName, report.Summary.Date, stDir));
								}
							}
							string target = GetInvariantTimeString(report.Summary.Date);
							// A report whose folder name does not match its UTC timestamp is moved
							// to the correct name. The move fails if a folder with that name
							// already exists, and that failure ends up in the error log.
							if (!target.Equals(stStorageFileName))
							{
								Directory.Move(stDir, Path.Combine(stPath, EscapeFileName(target)));
							}
							cb.TaskProgress(Strings.Progress_Index);
							// This adds to the existing index and does not clear it first. The
							// cast fails for a category that is not a TestCategory, and that case
							// is logged like any other error.
							IndexDbHelper.AddTestReport(report, (TestCategory)report.Summary.Category, Repository.IndexDb);
						}
						catch (FormatException)
						{
							sbErrors.AppendLine(Strings.Error_WARNINGUnexpectedDirectoryName + stDir);
						}
						catch (Exception ex)
						{
							sbErrors.AppendLine(Strings.Error_ERRORFailedToUpdateTheTestreportIn + stDir);
							sbErrors.AppendLine(ex.ToString());
						}
					}
				}
			}
			catch (DirectoryNotFoundException)
			{
				sbErrors.AppendLine(Strings.Error_WARNINGDirectoryNotFund + stPath);
			}
		}

		#endregion

		#region helper

		private string GetInvariantTimeString(DateTime date)
		{
			// Entry folders are named by this UTC timestamp with one-second precision, so two
			// reports of the same script whose dates differ only in milliseconds map to the same
			// folder. For example, a local time of 14:30:05 at UTC+2 gives "2015-06-01T12:30:05".
			return date.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss");
		}

		#endregion

		/// <summary>
		/// Opens a file of an existent file reference.
		/// </summary>
		/// <param name="testReport">Test report containing file reference.</param>
		/// <param name="fileReference">The file reference.</param>
		/// <returns>Stream of file reference.</returns>
		public System.IO.Stream OpenFileStream(ITestReport testReport, IFileReference fileReference)
		{
			if (testReport is null)
			{
				throw new ArgumentNullException(nameof(testReport));
			}

			if (fileReference is null)
			{
				throw new ArgumentNullException(nameof(fileReference));
			}

			// Only reports that are present in this repository's index are accepted.
			if (this[testReport.Summary.FullName, testReport.Summary.Date] is null)
				throw new ArgumentException(Strings.Error_SpecifiedTestReportIsNotFromThisTestRepository, "testReport");

			ITestReportSummary2 summary = testReport.Summary as ITestReportSummary2;
			if (summary is null)
				throw new TestRepositoryException(Strings.Error_SummaryOfTestReportDoesNotImplementTheInterfaceITestReportSummary2);

			// The reference must belong to this report, which keeps file reads inside the report's
			// own references.
			if (summary.FileReferences.Contains(fileReference.Id) is false)
				throw new ArgumentException(Strings.Error_SpecifiedFileReferenceIsNotFromTheTestReport, "fileReference");

			// The file is resolved against the base directory of the file references, not against
			// the report's own folder.
			return new FileStream(Path.Combine(summary.FileReferences.BaseDirectory, fileReference.FilePath), FileMode.Open, FileAccess.Read);	
		}
	}
}
