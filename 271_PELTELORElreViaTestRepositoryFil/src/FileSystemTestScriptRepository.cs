using System;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using System.Text;

namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
  /// <summary>
  /// Implementation of the <see cref="ITestScriptRepository"/> interface for the <see cref="FileSystemTestRepository"/>.
  /// </summary>
  class FileSystemTestScriptRepository : AbstractTestRepositoryPart, ITestScriptRepository3
  {
    #region internal instance constructor/destructor
    /// <summary>
    /// Initializes a new instance of the <see cref="FileSystemTestScriptRepository"/> class.
    /// </summary>
    /// <param name="repository">The repository.</param>
    /// <param name="stSubFolder">Path of the repository sub folder.</param>
    internal FileSystemTestScriptRepository(FileSystemTestRepository repository, String stSubFolder)
      : base(repository, stSubFolder)
    {
    }
    #endregion

    #region implementation of ITestScriptRepository
    /// <summary>
    /// Install a test script in this repository.
    /// </summary>
    /// <param name="stTestScriptFile">File containing the test script to install and its attachments.</param>
    /// <returns>The newly installed test script.</returns>
    /// <exception cref="ArgumentException">Parameter <paramref name="stTestScriptFile"/> is <c>null</c> or empty.</exception>
    /// <exception cref="CannotInstallTestScriptException">An error occurred while installing the test script.</exception>
    public ITestScript Install(String stTestScriptFile)
    {
      if (String.IsNullOrEmpty(stTestScriptFile))
        throw new ArgumentException(Strings.Error_StTestScriptFileMustNotBeNullOrEmpty);
      ITestScript testScript;
      try
      {
        testScript = LoadTestScriptFromFile(stTestScriptFile, Repository);
      }
      catch (Exception ex)
      {
        // Load failures are wrapped with no script information, because none could be read from
        // the file.
        throw new CannotInstallTestScriptException(String.Format(Resources.CannotInstallTestScriptFile, stTestScriptFile, ex.Message), ex, (ITestScriptInformation)null);
      }
      return Install(testScript);
    }

    /// <summary>
    /// Install a test script int this repository.
    /// </summary>
    /// <param name="testScript">The <see cref="ITestScript2"/> from the test manager plugin containing the test script to install.</param>
    /// <returns>The newly installed test script.</returns>
    /// <exception cref="ArgumentException"><paramref name="testScript"/> is of the wrong type.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="testScript"/> is <c>null</c>.</exception>
    /// <exception cref="CannotInstallTestScriptException">An error occurred while installing the test script.</exception>
    public ITestScript Install(ITestScript testScript)
    {
      if (testScript == null)
        throw new ArgumentNullException("testScript");
      ITestScript2 opScript = testScript as ITestScript2;
      if (opScript == null )
        throw new ArgumentException(Strings.Error_InvalidTypeOfTestScript,"testScript");
      return InstallInternal(opScript);      
    }

    /// <summary>
    /// Creates a test script with default values that can be modified and installed.
    /// </summary>
    /// <returns>A new TestScript</returns>
    public ITestScript CreateTestScript()
    {
      // A null category means the new script starts at the top level.
      return APEnvironment.TestManagerFactory.CreateTestScript((ITestCategory)null);
    }

    /// <summary>
    /// Get a test script from this repository if it is modifiable.
    /// </summary>
    /// <param name="testscript">The test script to modify.</param>
    /// <returns>The test script or <c>null</c> if the test script is not installed in this test repository</returns>
    /// <exception cref="ArgumentNullException">Parameter <paramref name="testscript"/> was <c>null</c>.</exception>
    public ITestScript GetTestScriptToModify(ITestScript testscript)
    {
      // A null testscript throws NullReferenceException here rather than ArgumentNullException.
      var info = testscript.Information;
      return GetTestScript(info.FullName, info.Version, true);
    }

    /// <summary>
    /// Uninstalls a test script from this repository.
    /// </summary>
    /// <param name="stFullName">Full name of the test script.</param>
    /// <param name="version">Version of the test script</param>
    /// <exception cref="ArgumentException">Parameter <paramref name="stFullName"/> is <c>null</c> or empty.</exception>
    /// <exception cref="ArgumentNullException">Parameter <paramref name="version"/> is <c>null</c>.</exception>
    /// <exception cref="CannotUninstallTestScriptException">Uninstallation failed.</exception>
    public void Uninstall(String stFullName, Version version)
    {
      Uninstall(stFullName, version, false, UninstallReason.Delete, null);
    }

    /// <summary>
    /// Uninstalls a test script from this repository.
    /// </summary>
    /// <param name="stFullName">Full name of the test script.</param>
    /// <param name="version">Version of the test script</param>
    /// <param name="bKeepSvnDirs">If <c>true</c>, stable folders containing .svn-data are not deleted.</param>
    /// <param name="reason">The reason of the uninstallation.</param>
    /// <param name="newInformation">Information about the test script</param>
    /// <exception cref="ArgumentException">Parameter <paramref name="stFullName"/> is <c>null</c> or empty.</exception>
    /// <exception cref="ArgumentNullException">Parameter <paramref name="version"/> is <c>null</c>.</exception>
    /// <exception cref="CannotUninstallTestScriptException">Uninstallation failed.</exception>
    public void Uninstall(String stFullName, Version version, bool bKeepSvnDirs, UninstallReason reason, ITestScriptInformation newInformation = null)
    {
      if (String.IsNullOrEmpty(stFullName))
        throw new ArgumentException(Strings.Error_StFullNameMustNotBeNullOrEmpty);

      if (Repository.IsReadOnly)
        throw new CannotUninstallTestScriptException(Strings.RepositoryIsReadonly, (ITestScriptInformation)null);

      if (version == null)
        throw new ArgumentNullException("version");

      // Checked before taking the lock so a bad call fails without touching the repository.
      if (reason == UninstallReason.Rename || reason == UninstallReason.Move)
      {
        if (newInformation == null)
          throw new ArgumentNullException("Parameter 'information' can't be null for the reasons Rename and Move");
      }

      // The script lookup, the report check and the deletion all run under one write lock, so a
      // report cannot start referencing the script between the check and the delete.
      using (Repository.CreateLock(false))
      {
        var testScript = this[stFullName, version];
        if (testScript == null)
          throw new CannotUninstallTestScriptException(string.Format(Resources.CannotUninstallTestScript, stFullName, version, string.Format(Resources.TestScriptNotInstalled, stFullName)), (ITestScriptInformation)null);
        // Scripts referenced by any test report are protected from removal, whatever the reason
        // given.
        if (FindAllReportReferences(stFullName, version).Length != 0)
          throw new CannotUninstallTestScriptException(String.Format(Resources.CannotUninstallTestScript, stFullName, version, Resources.TestScriptAlreadyUsed), testScript.Information);
        try
        {
          var information = testScript.Information;
          // Files are deleted before the index row is removed. If deletion throws, the index entry
          // stays and the script still appears installed.
          DeleteAndCleanUp(CalculateEntryPath(information.Name, information.Category, information.Version.ToString()), bKeepSvnDirs);
          IndexDbHelper.RemoveTestScript(testScript, Repository.IndexDb);

          // Uninstalled event
          if(Uninstalled != null)
          {
            TestScriptEventArgs e;
            // Rename and Move raise the richer event args carrying the new information, which is
            // why newInformation is required for those two reasons.
            if(reason != UninstallReason.Rename && reason != UninstallReason.Move)
              e = new TestScriptUninstallEventArgs(testScript.Information, reason);
            else
              e = new TestScriptRenameMoveEventArgs(testScript.Information, newInformation, reason);
            Uninstalled(this, e);
          }
        }
        catch (Exception ex)
        {
          throw new CannotUninstallTestScriptException(String.Format(Resources.CannotUninstallTestScript, stFullName, version, ex.Message), ex, testScript.Information);
        }
      }
    }

    /// <summary>
    /// Exports the test script into a file (zip-archive).
    /// </summary>
    /// <param name="stFullName">Full name of the test script.</param>
    /// <param name="version">Version of the test script</param>
    /// <param name="stTestScriptFile">File name where the test script will be exported to.</param>
    /// <exception cref="ArgumentException"><paramref name="stFullName"/> oder <paramref name="stTestScriptFile"/> is <c>null</c> oder empty.</exception>
    /// <exception cref="ArgumentNullException"><paramref name="version"/> was <c>null</c>.</exception>
    /// <exception cref="CannotExportTestScriptException">The test script could not be exported.</exception>
    public void Export(String stFullName, Version version, String stTestScriptFile)
    {
      if (String.IsNullOrEmpty(stFullName))
        throw new ArgumentException(Strings.Error_StFullNameMustNotBeNullOrEmpty);

      if (version == null)
        throw new ArgumentNullException("version");

      // Only null is rejected here; an empty path fails inside File.Copy and comes back as
      // CannotExportTestScriptException.
      if (stTestScriptFile == null)
        throw new ArgumentException(Strings.Error_StTestScriptFileMustNotBeNullOrEmpty);

      // A read lock is enough, because exporting only copies the entry file.
      using (Repository.CreateLock(true))
      {
        var testScript = this[stFullName, version];
        if (testScript == null)
          throw new CannotExportTestScriptException(String.Format(Resources.CannotExportTestScript, stFullName, version, String.Format(Resources.TestScriptNotInstalled, stFullName)), (ITestScriptInformation)null, stTestScriptFile);
        try
        {
          var information = testScript.Information;
          // File.Copy without overwrite fails if the target file already exists.
          File.Copy(CalculateEntryPath(information.Name, information.Category, information.Version.ToString()), stTestScriptFile);
        }
        catch (Exception ex)
        {
          throw new CannotExportTestScriptException(String.Format(Resources.CannotExportTestScript, stFullName, version, ex.Message), ex, testScript.Information, stTestScriptFile);
        }
      }
    }
    #endregion

    #region implementation of ITestScriptRepository2
    /// <summary>
    /// Gets the number of test scripts in the repository. Implementation of the interface <see cref="ITestScriptRepository2.Count"/>.
    /// </summary>
    /// <value>The number of test scripts in the repository.</value> 
    public int Count
    {
      get
      {
        return IndexDbHelper.GetTestScriptCount(Repository.IndexDb);
      }
    }

    /// <summary>
    /// Gets all installed versions of a test script. Implementation of the interface <see cref="ITestScriptRepository2.Item(string)"/>.
    /// </summary>
    /// <param name="stFullName">The full name of the test script.</param>
    /// <returns>The list of the available versions of this test script. Never <c>null</c>.</returns>
    public ITestScript[] this[String stFullName]
    {
      get
      {
        var sqlCommand = IndexDbHelper.GetQueryForTestScriptsByName(stFullName);
        return GetTestScriptsFromQuery(sqlCommand);
      }
    }

    /// <summary>
    /// Gets a test script with a given full name and a given version. Implementation of the interface <see cref="ITestScriptRepository2.Item(string,Version)"/>.
    /// </summary>
    /// <param name="stFullName">The full name of the test script.</param>
    /// <param name="version">The version of the test script.</param>
    /// <returns>The test script or <c>null</c> if it does not exist.</returns>
    public ITestScript this[String stFullName, Version version]
    {
      get
      {
        return GetTestScript(stFullName, version, false);
      }
    }

    /// <summary>
    /// Gets all test scripts of a category. Implementation of the interface <see cref="ITestScriptRepository2.GetTestScripts(ITestCategory)"/>.
    /// </summary>
    /// <param name="category">Name of the category or empty String (or null) for the top level.</param>
    /// <returns>All test scripts of this category. Never <c>null</c>.</returns>
    public ITestScript[] GetTestScripts(ITestCategory category)
    {
      TestCategory fsCategory = null;
      if (category != null)
      {
        // A category not known to this repository has no scripts here, so an empty array is
        // returned instead of a top-level query.
        fsCategory = Repository.GetAsTestCategory(category);
        if (fsCategory == null)
          return new ITestScript[0];
      }
      String stQuery = IndexDbHelper.GetQueryForTestScripts(fsCategory);
      return GetTestScriptsFromQuery(stQuery);
    }

    /// <summary>
    /// Determines if a test script is referenced by any Test Report in this repository.
    /// </summary>
    /// <remarks>Implementation of the interface <see cref="ITestScriptRepository2.IsReferenced(string,Version,bool)"/>.</remarks>
    /// <param name="stFullName">The full name of the test script</param>
    /// <param name="version">The version number of the test script</param>
    /// <param name="bIgnoreUnversioned">Indicate if test reports with unspecific test
    /// script reference have to be considered.</param>
    /// <returns><c>true</c> if the test script is referenced by a test report in this repository.</returns>
    public bool IsReferenced(String stFullName, Version version, bool bIgnoreUnversioned)
    {
      // Counts only references recorded in the index.
      using (Repository.CreateLock(true))
      {
        long cnt = IndexDbHelper.GetCountOfReferencedTestReports(stFullName, version, Repository.IndexDb);
        return cnt > 0;
      }
    }

    /// <summary>
    /// Gets all script references to a test script. Implementation of the interface <see cref="ITestScriptRepository2.FindAllScriptReferences"/>.
    /// </summary>
    /// <remarks>This repository does ignore <paramref name="bIgnoreUnversioned"/>. Each unversioned test script reference is treated as a error.</remarks>
    /// <param name="stName">Name of the test script whose entry point should be searched for.</param>
    /// <param name="version">Version number of the test script whose entry point should be searched for.</param>
    /// <param name="bIgnoreUnversioned">Indicate if unversioned script references have to be considered.</param>
    /// <returns>All the found references which are all of type <see cref="IFaultyScriptReference"/> or an empty array, never <c>null</c></returns>
    public ITestScript[] FindAllScriptReferences(String stName, Version version, bool bIgnoreUnversioned)
    {
      // This repository records no script-to-script references, so it always returns an empty
      // array.
      return new ITestScript[0];            
    }

    /// <summary>
    /// Collects all versioned script references to a test script. Implementation of the interface <see cref="ITestScriptRepository2.CollectAllScriptReferences"/>.
    /// </summary>
    /// <param name="stFullName">Name of the test script whose entry point should be searched for.</param>
    /// <param name="version">Version number of the test script whose entry point should be searched for.</param>
    /// <returns>All the found references or an empty array, never <c>null</c></returns>
    public IList<ITestScriptReference> CollectAllScriptReferences(String stFullName, Version version)
    {
      var versionArray = new SortedSet<Version>();
      //count number of versions
      foreach(var testScript in GetTestScriptsFromQuery(IndexDbHelper.GetQueryForTestScriptsByName(stFullName)))
      {
        versionArray.Add(testScript.Information.Version);
      }

      // The reference collector needs to know whether this is the newest installed version. With
      // no installed versions, Max is null and this is false.
      bool bIsMostRecent = versionArray.Max == version;
      var progress = ((IEngine)APEnvironment.Engine).StartLengthyOperation();
      progress.Abortable = true;
      IScriptReferenceCollector collector = APEnvironment.CreateScriptReferenceCollector();
      collector.Initialize(stFullName, version, bIsMostRecent);
      try
      {
        // The total shown is the count of all scripts, because every script in the repository is
        // scanned for references.
        progress.NextTask(Strings.ProgressDesc_SearchReferences + stFullName, IndexDbHelper.GetTestScriptCount(Repository.IndexDb), Strings.ProgressUnit_SearchReferences);
        CollectAllScriptReferences(null, collector, progress);
        // An aborted search returns null instead of a partial list.
        if (progress.Aborting)
          return null;
      }
      finally
      {
        progress.Finish();
      }
      return collector.AllScriptReferences;
    }

    private void CollectAllScriptReferences(ITestCategory category, IScriptReferenceCollector collector, IProgressCallback progress)
    {
      // Abort is checked at every level so that cancelling stops the recursion quickly.
      if (progress.Aborting)
        return;
      foreach (var script in GetTestScriptsFromQuery(IndexDbHelper.GetQueryForTestScripts(category)))
      {
        progress.TaskProgress(String.Format("{0} ({1})", script.Information.FullName, script.Information.Version));
        collector.CollectReferences(script);
        if (progress.Aborting)
          return;
      }
      // Depth first: scripts of this category first, then each child category; a null category
      // means the top level, whose children are the root categories.
      foreach (var childCategory in (category != null ? category.ChildCategories : Repository.RootCategories))
      {
        CollectAllScriptReferences(childCategory, collector, progress);
        if (progress.Aborting)
          return;
      }
    }


    /// <summary>
    /// Gets all report references to a test script. Implementation of the interface <see cref="ITestScriptRepository2.FindAllReportReferences"/>.
    /// </summary>
    /// <param name="stFullName">Name of the test script whose entry point should be searched for.</param>
    /// <param name="version">Version number of the test script whose entry point should be searched for.</param>
    /// <returns>All the found references or an empty array, never <c>null</c></returns>
    public ITestReport[] FindAllReportReferences(String stFullName, Version version)
    {
      var query = IndexDbHelper.GetQueryForReferencingTestReports(stFullName, version);
      return Repository.TestReportsInternal.GetTestReportsFromQuery(query);
    }

    /// <summary>
    /// Occurs when test scripts are installed in this repository.
    /// </summary>
    public event EventHandler<TestScriptEventArgs> Installed;

    /// <summary>
    /// Occurs when test scripts are uninstalled from this repository.
    /// </summary>
    public event EventHandler<TestScriptEventArgs> Uninstalled;
    #endregion

    #region implementation of IEnumerable
    /// <summary>
    /// Enumerating the test scripts is not supported by this repository.
    /// </summary>
    /// <exception cref="NotSupportedException">Always thrown.</exception>
    public IEnumerator<ITestScript> GetEnumerator()
    {
      // Enumeration is not supported; use GetTestScripts per category or the indexers.
      throw new NotSupportedException();
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>
    /// An enumerator that can be used to iterate through the collection.
    /// </returns>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
    #endregion

    #region internal methods
    /// <summary>
    /// Install a test script int this repository.
    /// </summary>
    /// <param name="testScript">The <see cref="ITestScript2"/> from the test manager plugin containing the test script to install.</param>
    /// <returns>The newly installed test script.</returns>
    /// <exception cref="ArgumentException"><paramref name="testScript"/> is not modifyable.</exception>
    /// <exception cref="CannotInstallTestScriptException">An error occurred while installing the test script.</exception>
    internal ITestScript InstallInternal(ITestScript2 testScript)
    {
      // Only a modifiable copy may be installed; read-only instances from the index must be
      // fetched again through GetTestScriptToModify.
      if (testScript.IsModifyable == false)
        throw new ArgumentException(Strings.Erroer_GetAModifyableCopyOfTheTestscriptToInstallItIntoThe);

      if (Repository.IsReadOnly)
        throw new CannotInstallTestScriptException(Strings.RepositoryIsReadonly, (ITestScriptInformation)null);

      // A write lock is held across the check, the removal of the old copy and the new install, so
      // no other writer can slip in between them.
      using (Repository.CreateLock(false))
      {
        var testScriptAlreadyInstalled = this[testScript.Information.FullName, testScript.Information.Version];
        if (testScriptAlreadyInstalled != null)
        {
          // A version that test reports still use cannot be overwritten, because the reports would
          // then silently point at different content.
          if (FindAllReportReferences(testScript.Information.FullName, testScript.Information.Version).Length != 0)
            throw new CannotInstallTestScriptException(String.Format(Resources.CannotInstallTestScriptFile, testScript.Information.FullName, Resources.TestScriptAlreadyUsed), testScript.Information);
          try
          {
            // Reinstalling the same name and version overwrites it: the old copy is removed first
            // while its .svn folders are kept, so a working-copy folder survives the replacement.
            Uninstall(testScript.Information.FullName, testScript.Information.Version, true, default(UninstallReason), null);
          }
          catch (Exception ex)
          {
            throw new CannotInstallTestScriptException(String.Format(Resources.CannotInstallTestScriptFile, testScript.Information.FullName, ex.Message), ex, testScript.Information);
          }
        }
        try
        {
          var stEntry = CalculateEntryPath(testScript.Information.Name, testScript.Information.Category, testScript.Information.Version.ToString());
          FileSystemHelper.CreateDirectoryIfNotExisting(Path.GetDirectoryName(stEntry));

          testScript.Save().Save(stEntry);

          // Create new category in the repository if it does not exist.
          var category = CreateCategoryIfNotExist(testScript.Information.Category);

          // add new entry tp IndexDb
          IndexDbHelper.AddTestScript(testScript, category, Repository.IndexDb);

          // Installed event
          if (Installed != null)
            Installed(this, new TestScriptEventArgs(testScript.Information));

          // return the newly installed testscript.
          return this[testScript.Information.FullName, testScript.Information.Version];
        }
        catch (Exception ex)
        {
          // Uninstall if it was installed.
          try
          {
            Uninstall(testScript.Information.FullName, testScript.Information.Version);
          }
          catch
          {
          }
          throw new CannotInstallTestScriptException(String.Format(Resources.CannotInstallTestScriptFile, testScript.Information.FullName, ex.Message), ex, testScript.Information);
        }
      }

    }

    /// <summary>
    /// Go through all files of the repository and add valid test scripts to the cache.
    /// </summary>
    /// <param name="cb">progress Callback.</param>
    /// <remarks>
    /// All invalid files are ignored.
    /// </remarks>
    public void RebuildRepositoryCache(IProgressCallback cb, StringBuilder sbErrors)
    {
      // Starts at the root with an empty category full name, meaning the top level.
      AddFilesToRepositoryCache(LocalRootFolder, "", cb, sbErrors );
    }

    /// <summary>
    /// Add files to the repository cache.
    /// </summary>
    /// <param name="stPath">Folder with test scripts.</param>
    /// <param name="stFullName">Category of this repository</param>
    /// <param name="cb">progress Callback.</param>
    /// <remarks>
    /// All invalid files are ignored.
    /// </remarks>
    void AddFilesToRepositoryCache(String stPath, String stFullName, IProgressCallback cb, StringBuilder sbErrors)
    {
      foreach (var stSubDir in Directory.GetDirectories(stPath))
      {
        var name = UnescapeFileName(Path.GetFileName(stSubDir));

        // Ignore .svn-folders
        if (name.Equals(".svn"))
          continue;
        // It's a Category
        if (name.Contains(".") == false)
        {
          // Category path is accumulated as a dotted full name, for example folders "A" then "B"
          // give "A.B".
          var stFullNameSub = stFullName.Equals("") ? name : stFullName + '.' + name;
          AddFilesToRepositoryCache(stSubDir, stFullNameSub, cb, sbErrors);
        }
        // It's a test script
        else
        {
          try
          {
            // A dotted name that is not a valid version throws FormatException, which is reported
            // below as an unexpected folder and skipped.
            var version = new Version(name);
            // Two progress steps per script: loading, then indexing.
            cb.NextTask(string.Format(Strings.Progress_ProcessingScript01, stFullName, stSubDir),2, "");
            cb.TaskProgress(Strings.Progress_Load);
            ITestScript testScript;
            using (var entry = new FileStream(Path.Combine(stSubDir, "entry"), FileMode.Open))
            {
              testScript = APEnvironment.TestManagerFactory.CreateTestScript(entry, Repository, false);
            }
            if (!testScript.Information.FullName.Equals(stFullName, StringComparison.OrdinalIgnoreCase))
            {
              // A script saved without a category but found inside a category folder is adopted
              // into that folder's category, and its entry file is rewritten.
              if (!testScript.Information.FullName.Contains(".") && stFullName.Contains("."))
              {
                ITestCategory category;
                string stName;
                APEnvironment.TestRepositoryHelper.ParseFullName(Repository,stFullName, out stName, out category);
                testScript.Information.Category = category;
                ITestScript2 testScript2 = testScript as ITestScript2;
                if (testScript is ITestScript2 == false)
                  throw new Exception(Strings.Error_TestScriptDoesNotSupportTheInterfaceITestScript2);
                testScript2.Save().Save(Path.Combine(stSubDir, "entry"));
                sbErrors.AppendLine(Strings.Error_INFOUpdatedFullNameOfScript + stFullName);
              }
              else
                throw new Exception(String.Format(Strings.Error_InconsistentDirectoryStructureScript01FoundInDirectory, testScript.Information.FullName, testScript.Information.Version, stSubDir));
            }
            // The version folder name must match the version stored in the entry file.
            if (!testScript.Information.Version.Equals(version))
              throw new Exception(String.Format(Strings.Error_InconsistentDirectoryStructureScript01FoundInDirectory, testScript.Information.FullName, testScript.Information.Version, stSubDir));
            cb.TaskProgress(Strings.Progress_Index);
            IndexDbHelper.AddTestScript(testScript, (TestCategory)testScript.Information.Category, Repository.IndexDb);
          }
          catch (FormatException)
          {
            sbErrors.AppendLine(Strings.Error_WARNINGUnexpectedDirectoryName + stSubDir);
          }
          catch (Exception ex)
          {
            sbErrors.AppendLine(Strings.Error_ERRORFailedToUpdateTheTestscriptIn + stSubDir);
            sbErrors.AppendLine(ex.ToString());
          }
        }
      }
    }

    /// <summary>
    /// Gets the test script with a given full name and a given version.
    /// </summary>
    /// <param name="stFullName">The full name.</param>
    /// <param name="version">The version.</param>
    /// <param name="bToModify">For internal use only! if <c>true</c> the test script is returned as an
    /// instance to be edited otherwise as an instance that can't be modified.</param>
    /// <returns>The test script or <c>null</c></returns>
    ITestScript GetTestScript(String stFullName, Version version, bool bToModify)
    {
      var stQuery = IndexDbHelper.GetQueryForTestScript(stFullName, version);
      var testScripts = GetTestScriptsFromQuery(stQuery);
      // The name and version lookup returns at most the first matching row.
      if (testScripts.Length == 0)
        return null;
      else
      {
        var testScript = testScripts[0];
        ((ITestScript2)testScript).IsModifyable = bToModify;
        return testScript;
      }
    }


    /// <summary>
    /// Gets an array of test scripts for a sql-query.
    /// </summary>
    /// <param name="stQuery">The st query.</param>
    /// <returns>An Array of test scripts from the sql-query or an empty array</returns>
    ITestScript[] GetTestScriptsFromQuery(String stQuery)
    {
      var testscripts = new List<ITestScript>();

      // A read lock guards the query against concurrent index writes.
      using (Repository.CreateLock(true))
      {
        SqliteHelper.ExecuteQueryAllRows(Repository.IndexDb, stQuery, reader =>
        {
          // Column 6 holds the category id, where -1 marks a top-level script with no category.
          var intCategory = reader.GetInt64(6);
          TestCategory tc;
          if (intCategory == -1)
            tc = null;
          else
            tc = Repository.GetCategory(intCategory);
          var info = APEnvironment.TestManagerFactory.CreateTestScriptInformation(tc);
          info.Name = reader.GetString(1);
          info.Version = new Version(reader.GetString(2));
          info.Description = reader.GetString(3);
          info.Title = reader.GetString(4);
          info.Author = reader.GetString(5);
        // The script body is not read here; the factory receives OpenScriptDefinitionStream so
        // that the entry file is opened only when it is needed.
        testscripts.Add(APEnvironment.TestManagerFactory.CreateTestScript(info, OpenScriptDefinitionStream));
      });
      }
      return testscripts.ToArray();
    }

    private Stream OpenScriptDefinitionStream(ITestScriptInformation scriptInfo)
    {
      String stDir = "";
      ITestCategory category = scriptInfo.Category;
      //collect parent categories
      while (category != null)
      {
        // Category names are not escaped here, while the script name and version below are.
        stDir = Path.Combine(category.Name, stDir);
        category = category.ParentCategory;
      }
      stDir = Path.Combine(stDir, AbstractTestRepositoryPart.EscapeFileName(scriptInfo.Name));
      String version = AbstractTestRepositoryPart.EscapeFileName(scriptInfo.Version.ToString());
      // combine path of local root folder + category path + entry
      String stEntry = Path.Combine(LocalRootFolder, Path.Combine(stDir, Path.Combine(version, AbstractTestRepositoryPart.ENTRY)));
      // The caller owns the returned stream and must dispose it.
      return new FileStream(stEntry, System.IO.FileMode.Open, System.IO.FileAccess.Read);
    }

    ITestScript LoadTestScriptFromFile(string stTestScriptFile, FileSystemTestRepository repository)
    {
      using (FileStream file = new FileStream(stTestScriptFile, System.IO.FileMode.Open))
      {
        return APEnvironment.TestManagerFactory.CreateTestScript(file, repository, false);
      }
    }

    public ITestScript Move(ITestScript script, ITestCategory category)
    {
      if (script == null)
        throw new ArgumentNullException("script");

      // Reference comparison of categories; a different instance for the same category is not
      // caught here.
      if (category == script.Information.Category)
        throw new ArgumentException("Current and new location of the test script can not be the same!");

      // Moving a referenced script would break the reports that point at its current full name and
      // version.
      if (IsReferenced(script.Information.FullName, script.Information.Version, false))
        throw new CannotInstallTestScriptException(String.Format(Resources.CannotInstallTestScriptFile, script.Information.FullName, Resources.TestScriptAlreadyUsed), script.Information);

      // Full name at the destination, for example category "A.B" and name "S" give "A.B.S"; with a
      // null category the bare name is the top-level full name.
      string stOrgName = (category != null) ? category.FullName + '.' + script.Information.Name : script.Information.Name;

      // Refuse to overwrite an existing script at the destination; Install would otherwise replace
      // it.
      if (GetTestScript(stOrgName, script.Information.Version, false) != null)
        throw new TestRepositoryException(String.Format(Strings.Error_ATestScriptAlreadyExistsAt01, stOrgName, script.Information.Version));

      var testScript = GetTestScriptToModify(script);
      Trace.Assert(testScript.TestScriptSequence != null);
      testScript.Information.Category = category;
      // The pin is removed from the copy before installing it at its new location.
      Utilities.RemovePin(testScript);
      // Install the copy at its new category first and only then remove the old one, so a failed
      // install leaves the original in place.
      var newScript = Install(testScript);
      Uninstall(script.Information.FullName, script.Information.Version, false, UninstallReason.Move, testScript.Information);
      return newScript;
    }
    public ITestScript Rename(ITestScript script, String stNewName, Version newVersion)
    {
      if (script == null)
        throw new ArgumentNullException("script");

      if (newVersion == null)
        throw new ArgumentNullException("version");

      if (String.IsNullOrEmpty(stNewName))
        throw new ArgumentException(Strings.Error_StNameMustNotBeNullOrEmpty);

      if (stNewName.Equals(script.Information.Name) && (newVersion == script.Information.Version))
        throw new ArgumentException("Name and version number are the same!");

      if (IsReferenced(script.Information.FullName, script.Information.Version, false))
        throw new CannotInstallTestScriptException(String.Format(Resources.CannotInstallTestScriptFile, script.Information.FullName, Resources.TestScriptAlreadyUsed), script.Information);

      // The script keeps its category; only the name and version change, so the new full name is
      // built from the current category.
      string stOrgName = (script.Information.Category != null) ? script.Information.Category.FullName + '.' + stNewName : stNewName;

      if (GetTestScript(stOrgName, newVersion, false) != null)
        throw new TestRepositoryException(String.Format(Strings.Error_ATestScriptAlreadyExistsAt01, stOrgName, newVersion));

      var testScript = GetTestScriptToModify(script);
      Trace.Assert(testScript.TestScriptSequence != null);
      testScript.Information.Name = stNewName;
      testScript.Information.Version = newVersion;
      Utilities.RemovePin(testScript);
      // As with Move, the new name is installed before the old one is removed, so a failure leaves
      // the original intact.
      var newScript = Install(testScript);
      Uninstall(script.Information.FullName, script.Information.Version, false, UninstallReason.Rename, testScript.Information);
      return newScript;
    }

    public ITestScript Rename(String stOldName, Version oldVersion, ITestScript script)
    {
      if (script == null)
        throw new ArgumentNullException("modifiedScript");

      if (oldVersion == null)
        throw new ArgumentNullException("version");

      if (String.IsNullOrEmpty(stOldName))
        throw new ArgumentException(Strings.Error_StNameMustNotBeNullOrEmpty);

      if (stOldName.Equals(script.Information.Name) && (oldVersion == script.Information.Version))
        throw new ArgumentException("Name and version number are the same!");

      // The old full name is rebuilt from the modified script's category, so this overload assumes
      // the category did not change.
      string stOrgName = (script.Information.Category != null) ? script.Information.Category.FullName + '.' + stOldName : stOldName;

      if (IsReferenced(stOrgName, oldVersion, false))
        throw new CannotInstallTestScriptException(String.Format(Resources.CannotInstallTestScriptFile, script.Information.FullName, Resources.TestScriptAlreadyUsed), script.Information);

      // The old entry must still exist, since it is uninstalled after the new one is installed.
      if (GetTestScript(stOrgName, oldVersion, false) == null)
        throw new TestRepositoryException(Strings.Error_NoTestScriptExistsAtTheOriginalLocation);

      // An already modifiable script is installed as passed, keeping the caller's edits; otherwise
      // a modifiable copy is fetched first.
      var testScript = ((ITestScript2)script).IsModifyable ? script : GetTestScriptToModify(script);
      Trace.Assert(testScript.TestScriptSequence != null);
      Utilities.RemovePin(testScript);
      var newScript = Install(testScript);
      Uninstall(stOrgName, oldVersion, false, UninstallReason.Rename, testScript.Information);
      return newScript;

    }

    #region Nested Types
    /// <summary>
    /// Represents a method that can be used to determine if a given script reference has a specific version.
    /// </summary>
    /// <param name="scriptRef">The script reference to check. Is never <c>null</c>.</param>
    /// <returns>If the given script reference has a specific version.</returns>
    delegate Boolean VersionMatcher(ITestScriptReference scriptRef);
    #endregion
    #endregion

  }
}
