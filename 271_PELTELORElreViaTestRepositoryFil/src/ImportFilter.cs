/*
 * Converts an old on-disk repository into a FileSystemTestRepository. Run first imports test
 * cases, then test scripts. Both follow the same path: walk the per-name and per-version folders,
 * put each version's "entry" file through an XSLT conversion written to a temporary file, and
 * install that file into the new repository's TestScripts. Test cases also get their name prefixed
 * before they are saved. Failures on one version folder are reported through the optional callback
 * as errors, and the import moves on to the next folder.
 */
using System;
using System.IO;
using System.Xml.Xsl;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
	public class ImportFilter
	{
        /// <summary>
        /// Target repository. Converted test cases are installed into its TestScripts collection,
        /// the same as converted test scripts.
        /// </summary>
        private FileSystemTestRepository _repoNew;
		private string _stOldRepository;
        /// <summary>
        /// May be null. In that case Log drops every message.
        /// </summary>
        private RepositoryConversionCallback _conversionCallback;

        #region Creation and main methods

        /// <summary>
        /// Creates an instance of the filter.
        /// </summary>
        /// <param name="repoNew"></param>
        /// <param name="stOldRepository">Path of the old repository</param>
        /// <param name="conversionCallback"></param>
        public ImportFilter(FileSystemTestRepository repoNew, string stOldRepository, RepositoryConversionCallback conversionCallback)
        {
            _repoNew = repoNew;
			_stOldRepository = stOldRepository;
            _conversionCallback = conversionCallback;
		}


        /// <summary>
        /// Runs the import filter.
        /// </summary>
        public void Run()
        {
            // Test cases run first. Their converted documents are installed through the same
            // TestScripts.Install call as the scripts that follow.
            ImportTestCases();
            ImportTestScripts();
		}

		#endregion

        #region TestScripts

        private void ImportTestScripts()
        {
            string stTestScriptsRoot = Path.Combine(_stOldRepository, "TestScripts");
            // Expects TestScripts/<name>/<version>/entry. Only folders exactly two levels below
            // the root are treated as versions.
            foreach (string stName in Directory.GetDirectories(stTestScriptsRoot))
            {
                foreach (string stVersionDirectory in Directory.GetDirectories(stName))
                {
                    ImportTestScript(stVersionDirectory);
                }
            }
        }


        private void ImportTestScript(string stVersionDir)
        {
            string stEntryFile = Path.Combine(stVersionDir, "entry");
            // For a version folder ".../TestScripts/Foo/1.0", this gives "1.0(Foo)". It is used
            // only in log messages.
            string stObjectFriendlyName = Path.GetFileName(stVersionDir) + "(" + Path.GetFileName(Path.GetDirectoryName(stVersionDir)) + ")";

            // A version folder without an entry file only produces a warning. Nothing is installed
            // for it.
            if (!File.Exists(stEntryFile))
            {
                Log(ConversionMessageSeverity.Warning, Strings.Log_FoundDirectoryNotContainingAnyTestscriptInOldRepository + stVersionDir);
                return;
            }
            try
            {
                // Convert file to v.2.0
                string stTempOutputTestScript = Path.GetTempFileName();
                try
                {
                    // The using block closes and flushes the writer before Install reads the
                    // temporary file.
                    using (StreamWriter swTrafo = new StreamWriter(stTempOutputTestScript))
                    {
                        Transform(Resources.TS_V10_v20, stEntryFile, swTrafo);
                    }

                    // Install new version
                    _repoNew.TestScripts.Install(stTempOutputTestScript);
                }
                finally
				{
					// Runs whether or not Install throws, so the temporary file is removed either
					// way. Any exception still reaches the outer catch.
					if (File.Exists(stTempOutputTestScript))
						File.Delete(stTempOutputTestScript);
				}

                Log(ConversionMessageSeverity.Message, Strings.Log_ImportedTestScript + stObjectFriendlyName);
            }
			catch (Exception ex)
			{
				// Any exception from conversion or installation is turned into an error message.
				// It does not stop the remaining imports.
				string st = string.Format(Strings.Log_ErrorWhileImporting01, stObjectFriendlyName, ex.Message);
				Log(ConversionMessageSeverity.Error, st);
			}
        }

		#endregion

        #region TestCases

        private void ImportTestCases()
        {
            string stTestCasesRoot = Path.Combine(_stOldRepository, "TestCases");

            foreach (string stName in Directory.GetDirectories(stTestCasesRoot))
            {
                foreach (string stVersionDirectory in Directory.GetDirectories(stName))
                {
                    ImportTestCase(stVersionDirectory);
                }
            }
        }


        /// <summary>
        /// Adds a test case
        /// </summary>
        /// <param name="stVersionDir"></param>
        private void ImportTestCase(string stVersionDir)
        {
            string stEntryFile = Path.Combine(stVersionDir, "entry");
            string stObjectFriendlyName = Path.GetFileName(stVersionDir) + "(" + Path.GetFileName(Path.GetDirectoryName(stVersionDir)) + ")";

            if (!File.Exists(stEntryFile))
            {
                Log(ConversionMessageSeverity.Warning, Strings.Log_FoundDirectoryNotContainingAnyTestcasesInOldRepository + stVersionDir);
                return;
            }
            try
            {
				// Convert document into a new document
				StringWriter swEntry = new StringWriter();
				// The output is kept in memory because the document must be edited before it is
				// saved.
				Transform(Resources.TC_V10_to_V20, stEntryFile, swEntry);

				// Rename (prepend namespace)
				XmlDocument docTestScript = new XmlDocument();
				docTestScript.LoadXml(swEntry.ToString());
				// If the converted document has no Information/Name element, this yields null. The
				// next line then throws, and the failure is logged as an error for this folder.
				XmlElement elemName = docTestScript.DocumentElement["Information"]["Name"];
				
				// For example, a name "Login" becomes "ImportedTestCases.Login".
				elemName.InnerText = "ImportedTestCases." + elemName.InnerText;

				// Save to temp file
                string stTempOutputTestScript = Path.GetTempFileName();
                try
                {
                    docTestScript.Save(stTempOutputTestScript);

                    // Install new version
                    _repoNew.TestScripts.Install(stTempOutputTestScript);
                }
				finally
				{
					if (File.Exists(stTempOutputTestScript))
						File.Delete(stTempOutputTestScript);
				}
                Log(ConversionMessageSeverity.Message, Strings.Log_ImportedTestCase + stObjectFriendlyName);
            }
            catch (Exception ex)
            {
                string st = string.Format(Strings.Log_ErrorWhileImporting01, stObjectFriendlyName, ex.Message);
                Log(ConversionMessageSeverity.Error, st);
            }
        }

		#endregion
		
		#region TestReports
		
		/// <summary>
		/// Exposed to the stylesheets as an extension object, so XSLT code can call Warning to
		/// report conversion problems.
		/// </summary>
		private class XsltReporter
		{
		    ImportFilter _filter;
			
		    internal XsltReporter(ImportFilter filter)
		    {
				_filter = filter;
		    }
		
		    public string Warning(string stMessage)
		    {
		    	_filter.Log(ConversionMessageSeverity.Warning, stMessage);
		    	// Returns an empty string so that calling it from XSLT adds no text to the
		    	// transformed output.
		    	return "";
		    }
		}
		
        #endregion

        #region Misc Helper Methods
		
		private void Log(ConversionMessageSeverity severity, string stMessage)
		{
			if (_conversionCallback != null)
				_conversionCallback(severity, stMessage);			
		}

        private void Transform(string stXslt, string stInputFile, TextWriter output)
        {
			// The stylesheet string is parsed and compiled again on every call. Nothing is cached
			// between imports.
			XslCompiledTransform transform = new XslCompiledTransform();
			using (XmlReader readerXslt = XmlReader.Create(new StringReader(stXslt)))
			{
				transform.Load(readerXslt);
				XsltArgumentList arglist = new XsltArgumentList();
				// Stylesheets reach the reporter by declaring the "urn:reporter" namespace and
				// calling its Warning method.
				arglist.AddExtensionObject("urn:reporter", new XsltReporter(this));
				transform.Transform(stInputFile, arglist, output);
			}
        }
 
        #endregion
    }
}
