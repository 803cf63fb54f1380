/*
 * Attaches a file to the test report and can store the name the report gives it in an output
 * variable. Execute reads the required file name and the optional output variable name. It
 * resolves the output argument before adding the file, so a missing variable fails as a
 * precondition before anything is attached. An empty name from ReportHelper.AddFile fails the
 * test. Otherwise the returned name is written to the output argument when one was given.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.TestDriverTestreport.ConfigPages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverTestreport
{
	internal class TestActionAddFile : TestActionBase
	{
		public const string VERB = "AddFile";

		public const string CFG_FILE_NAME = "FileName";
        public const string CFG_OUTPUT_VARIABLE = "OutputVariable";

		public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions { get { return _configDescriptions; } }

		public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
            return new ITestCaseConfiguratorPage[]
			{
                new AddFilePage(action)
			};
		}

		public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			string fileName = Helpers.Configuration.GetStringParameterValue(action, CFG_FILE_NAME, true, inputArgs);
            string outputVariableName = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_OUTPUT_VARIABLE, inputArgs);

            ITestCaseOutputArgument outputArgument = null;
            // A null or empty variable name means no output is wanted, and the lookup is skipped.
            if (!string.IsNullOrEmpty(outputVariableName))
            {
                outputArgument = outputArgs[outputVariableName];
                if (outputArgument == null) throw new TestPreconditionsException(string.Format(Strings.HELPER_PARAM_NOT_FOUND, outputVariableName));
            }
            
            string outputName;
            // AddFile reports the added file's name through outputName; a null or empty name is
            // treated below as the file not being added.
            context.ReportHelper.AddFile(fileName, out outputName);
            if (string.IsNullOrEmpty(outputName)) throw new TestFailedException(string.Format(Strings.ADD_FILE_FILE_NOT_ADDED, fileName));

            if(outputArgument != null)
            {
                // The value stored is the name returned by the report helper, which may differ
                // from the configured file name.
                outputArgument.Value = outputName;
            }
		}

		/// <summary>
		/// Collects one message per failing entry: the file name is checked as required, and the
		/// output variable with the optional non-empty check.
		/// </summary>
		public override System.Collections.Generic.ICollection<PELTELOR.ElreVia.Core.Messages.IMessage> ValidateConfiguration(ITestAction action)
		{
            var validationHelper = Helpers.Configuration as ITestConfigurationHelper2;

			var messageList = new List<PELTELOR.ElreVia.Core.Messages.IMessage>();

            IConfigurationMessage configMsg;
			if (!validationHelper.ValidateStringParameterValue(action, CFG_FILE_NAME, true, out configMsg))
				messageList.Add(configMsg);

            if (!validationHelper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_OUTPUT_VARIABLE, out configMsg))
				messageList.Add(configMsg);

			return messageList;
		}

		/// <summary>
		/// Describes the two configuration entries that Execute reads.
		/// </summary>
		private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[]
		{
			Factories.ConfigEntry.CreateDescription(CFG_FILE_NAME, Strings.Description_CFG_FILE_NAME),
			Factories.ConfigEntry.CreateDescription(CFG_OUTPUT_VARIABLE, Strings.Description_CFG_OUTPUT_VARIABLE)
		};
	}
}
