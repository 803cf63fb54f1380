/*
 * Checks out a repository URL at a given revision into a local project file, with options for
 * externals and library handling. Execute turns the configured strings into a Uri, a revision and
 * checkout flags, and hands them to the project services in one call. ValidateConfiguration
 * repeats the same conversions ahead of time, collecting errors and warnings instead of throwing.
 * It skips checks for values that are test-manager expressions or that contain a brace.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.TestDriverSvn.TestConfigPages;

namespace PELTELOR.ElreVia.TestDriverSvn.TestActions
{
	internal class Checkout : AbstractTestAction
	{
		internal const string REPOSITORY_URL = "RepositoryUrl";
		internal const string REVISION = "Revision";
		internal const string LOCAL_PROJECT_PATH = "LocalProjectPath";
		internal const string LOCAL_PROJECT_NAME = "LocalProjectName";
		internal const string AS_LIBRARY = "AsLibrary";
		/// <summary>
		/// Special AsLibrary value that leaves the library-or-project choice out of the checkout
		/// flags.
		/// </summary>
		internal const string AS_LIBRARY_AUTO = "autodetect";
		internal const string OMIT_EXTERNALS = "OmitExternals";

		static ITestConfigurationEntryDescription[] s_ConfigEntries;

		internal override void Execute(
			ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs,
			IExecutionContext context)
		{
			// URL, local path and name are read with the input arguments, while the revision is
			// read without them. The Uri constructor throws for a string that is not a valid
			// absolute URI.
			var url = new Uri(APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, REPOSITORY_URL, true, inputArgs));
			var revision = Common.CommandHelper.RevisionFromCommandParameterRepresentation(
				APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, REVISION, true));
			var localProjectPath = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, LOCAL_PROJECT_PATH, true, inputArgs);
			var localProjectName = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, LOCAL_PROJECT_NAME, true, inputArgs);

			// Starts from the service's default flags and only ORs bits in, so the options below
			// never clear a default.
			var flags = Common.ProjectServices.DefaultCheckoutFlags;
			bool omitExternals = APEnvironment.TestConfigurationHelper.GetOptionalBoolParameterValue(action, OMIT_EXTERNALS, inputArgs);
			if (omitExternals)
			{
				flags |= SvnCheckoutFlags.OmitExternals;
			}
			var asLibraryVal = APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action, AS_LIBRARY, inputArgs);
			// For "autodetect" neither UpdateAsLibrary nor UpdateAsProject is set. Otherwise the
			// same parameter is read again as a boolean: true adds UpdateAsLibrary and false adds
			// UpdateAsProject.
			if (asLibraryVal != AS_LIBRARY_AUTO)
			{
				bool asLibrary = APEnvironment.TestConfigurationHelper.GetOptionalBoolParameterValue(action, AS_LIBRARY, inputArgs);
				if (asLibrary)
				{
					flags |= SvnCheckoutFlags.UpdateAsLibrary;
				}
				else
				{
					flags |= SvnCheckoutFlags.UpdateAsProject;
				}
			}

			var convertFlags = VersionUpdateFlags.KeepInternalLibraryReferences;

			Common.ProjectServices.CheckoutProject(url, revision, localProjectPath, localProjectName, flags, convertFlags, Common.Reporter);
		}

		internal override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
			return new ITestCaseConfiguratorPage[]{new CheckoutConfigPage(action)};
		}

		internal override ITestConfigurationEntryDescription[] ConfigEntries
		{
			get
			{
				if (s_ConfigEntries == null)
					s_ConfigEntries = new[]{
						ConfigDesc(REPOSITORY_URL, "The Repository URL to check out"),
						ConfigDesc(REVISION, "The revision to check out"),
						ConfigDesc(LOCAL_PROJECT_PATH, "The local project file path"),
						ConfigDesc(LOCAL_PROJECT_NAME, "The local project file name"),
						ConfigDesc(AS_LIBRARY, "Whether to check out as library - may be true, false or autodetect", true, false.ToString()),
						ConfigDesc(OMIT_EXTERNALS, "Whether to omit externals", true, false.ToString())
				};
				return s_ConfigEntries;
			}
		}

		internal override ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			var msgs = new List<IMessage>();
			string strValue;
			IConfigurationMessage message;

			APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, REPOSITORY_URL, true, out strValue, out message);
			if (message != null)
				msgs.Add(message);

			// A value recognized as a test-manager expression is not parsed as a URI here; any
			// other value that fails to parse yields an error.
			Common.CheckForTestManagerExpression(strValue, out bool expression, out string expressionErrorMessage);
			if (!expression)
			{
				try
				{
					var url = new Uri(strValue);
				}
				catch (Exception ex)
				{
					msgs.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(
						Severity.Error,
						ex.Message, REPOSITORY_URL, strValue));
				}
			}

			APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, REVISION, true, out strValue, out message);
			if (message != null)
				msgs.Add(message);
			// Empty revision values are not parsed; any missing-value message comes from the
			// string validation above.
			if (!string.IsNullOrEmpty(strValue))
			{
				try
				{
					var rev = Common.CommandHelper.RevisionFromCommandParameterRepresentation(strValue);
				}
				catch (Exception ex)
				{
					msgs.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(
						Severity.Error,
						ex.Message, REVISION, strValue));
				}
			}

			APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, LOCAL_PROJECT_PATH, true, out strValue, out message);
			if (message != null)
				msgs.Add(message);
			// Values containing a brace skip the file-system checks. A relative path such as
			// proj\x draws only a warning, while an exception from Path.IsPathRooted becomes an
			// error.
			if (!string.IsNullOrEmpty(strValue) && !strValue.Contains('{'))
			{
				try
				{
					if (!Path.IsPathRooted(strValue))
						msgs.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(
									 Severity.Warning,
									 "Path is not absolute!", LOCAL_PROJECT_PATH, strValue));
				}
				catch(Exception ex)
				{
					msgs.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(
						Severity.Error,
						ex.Message, LOCAL_PROJECT_PATH, strValue));
				}
			}

			APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, LOCAL_PROJECT_NAME, true, out strValue, out message);
			if (message != null)
				msgs.Add(message);
			if (!string.IsNullOrEmpty(strValue) && !strValue.Contains('{'))
			{
				try
				{
					// Path.GetFileName keeps only the last component, so sub\a.project becomes
					// a.project and is rejected, while a.project matches itself.
					if (strValue != Path.GetFileName(strValue))
						msgs.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(
									 Severity.Error,
									 "File name contains path components", LOCAL_PROJECT_NAME, strValue));
				}
				catch (Exception ex)
				{
					msgs.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(
						Severity.Error,
						ex.Message, LOCAL_PROJECT_NAME, strValue));
				}
			}

			APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, AS_LIBRARY, true , out strValue, out message);
			// The boolean check runs only for values other than "autodetect", and its message
			// replaces the one from the string check. Any remaining message is reported as one
			// error with a fixed explanatory text instead of the helper's own wording.
			if (strValue != AS_LIBRARY_AUTO)
			{
				APEnvironment.TestConfigurationHelper.ValidateOptionalBoolParameterValue(action, AS_LIBRARY, out message);
			}

			if (message != null)
			{
				msgs.Add(
					APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(
						Severity.Error,
						"Whether to check out as library - may be true, false or autodetect",
						AS_LIBRARY, strValue));
			}

			// Optional boolean; a message from its check is passed through unchanged.
			APEnvironment.TestConfigurationHelper.ValidateOptionalBoolParameterValue(action, OMIT_EXTERNALS, out message);
			if (message != null)
				msgs.Add(message);

			return msgs;
		}
	}
}
