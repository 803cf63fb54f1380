/*
 * Holds the configuration of the offline boot project action: two string entries, the full
 * application name and the target file name. Both are mandatory. ValidateConfiguration checks them
 * statically and returns one message for each entry that fails. ValidateParameters reads the same
 * two entries when the action runs. It then resolves placeholders in each against the test case
 * input arguments, giving the final application name and file name through its out parameters.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverProjects
{
    internal static partial class TestActionCreateOfflineBootProject
    {
        public const string VERB = "CreateOfflineBootProject";

        public const string CFG_FULL_APP_NAME = "FullAppName";
        public const string CFG_FILE_NAME = "FileName";

        /// <summary>
        /// The full application name is read and resolved first, then the file name. If reading or
        /// substitution fails, the out values are not both produced.
        /// </summary>
        private static void ValidateParameters(ITestAction action, ITestCaseInputArguments inputArgs, out string fullAppName, out string fileName)
        {
            string parameterValue;

            parameterValue = Helpers.Configuration.GetStringParameterValue(action, CFG_FULL_APP_NAME, true);
            // The entry name is passed along with the raw value and the input arguments used for
            // substitution.
            fullAppName = Helpers.Arguments.SubstitutePlaceHolders(parameterValue, inputArgs, CFG_FULL_APP_NAME);

            parameterValue = Helpers.Configuration.GetStringParameterValue(action, CFG_FILE_NAME, true);
            fileName = Helpers.Arguments.SubstitutePlaceHolders(parameterValue, inputArgs, CFG_FILE_NAME);
        }

        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[] {
            Factories.ConfigEntry.CreateDescription(CFG_FULL_APP_NAME, Strings.Description_CFG_FULL_APP_NAME),
            Factories.ConfigEntry.CreateDescription(CFG_FILE_NAME, Strings.Description_CFG_FILE_NAME)
        };

        /// <summary>
        /// Both checks always run, so one call can report problems with both entries together. An
        /// empty list means the configuration is valid.
        /// </summary>
        internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 configurationHelper = Helpers.Configuration as ITestConfigurationHelper2;
            List<IMessage> list = new List<IMessage>();
            IConfigurationMessage message;

            if (!(configurationHelper.ValidateStringParameterValue(action, CFG_FULL_APP_NAME, mandatory: true, message: out message)))
                list.Add(message);

            if (!(configurationHelper.ValidateStringParameterValue(action, CFG_FILE_NAME, mandatory: true, message: out message)))
                list.Add(message);

            return list;
        }
    }
}
