/*
 * Runs a test step that passes or fails depending on whether a path exists on disk, and can
 * optionally require the path to be a file or a directory. Execute reads the path and the
 * expect-exists flag, and reads the type only when existence is expected. It then probes the file
 * system and reports a failed check by throwing TestFailedException. Any other exception raised
 * during the probe is wrapped into a TestFailedException that names the path.
 * ValidateConfiguration checks the same entries before execution and collects messages instead of
 * throwing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverFileIO
{
	internal static class TestActionCheckExists
	{
		public const string VERB = "CheckExists";

		public const string CFG_CHECK_PATH = "CheckPath";
		public const string CFG_CHECK_EXISTS = "CheckExists";
		public const string CFG_CHECK_TYPE = "CheckType";

		/// <summary>
		/// Configured text is matched by the case-sensitive Enum.TryParse overload, so "file" does
		/// not parse but "File" or the numeric text "1" does.
		/// </summary>
		public enum CheckType
		{
			Any,
			File,
			Directory,
		}

		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = 
		{ 
			APEnvironment.TestConfigurationFactory.CreateDescription(CFG_CHECK_PATH, Strings.Description_CFG_CHECK_PATH),
			APEnvironment.TestConfigurationFactory.CreateDescription(CFG_CHECK_EXISTS, Strings.Description_CFG_CHECK_EXISTS),
			APEnvironment.TestConfigurationFactory.CreateDescription(CFG_CHECK_TYPE, Strings.Description_CFG_CHECK_TYPE)
		};

		public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			// Read in argument values
			String stCheckPath = APEnvironment.TestConfigurationHelper.
				GetStringParameterValue(action, CFG_CHECK_PATH, true, inputArgs);

			bool bCheckExists = APEnvironment.TestConfigurationHelper.
				GetBoolParameterValue(action, CFG_CHECK_EXISTS, inputArgs);

			// Any is only a placeholder when existence is not expected, because that branch never
			// reads checkType.
			CheckType checkType = CheckType.Any;
			if (bCheckExists)
			{
				String stCheckType = APEnvironment.TestConfigurationHelper.
					GetStringParameterValue(action, CFG_CHECK_TYPE, true, inputArgs);

				// Numeric text also parses. An undefined number such as "7" succeeds here and
				// later reaches the default case, which performs no check.
				if (!Enum.TryParse<CheckType>(stCheckType, out checkType))
				{
					throw new TestActionConfigurationEntryException(
						Strings.Error_InvalidType + stCheckType, 
						CFG_CHECK_TYPE);
				}
			}

			try
			{
				if (bCheckExists)
				{
					switch (checkType)
					{
						case CheckType.Any:
							if (!(Directory.Exists(stCheckPath) || File.Exists(stCheckPath)))
								throw new TestFailedException(String.Format(Strings.Error_NoFileOrDirectoryExists, stCheckPath));
							break;
						case CheckType.File:
							// Fails when the path names a directory or names nothing at all.
							if (Directory.Exists(stCheckPath) || !File.Exists(stCheckPath))
								throw new TestFailedException(String.Format(Strings.Error_NoFileExists, stCheckPath));
							break;
						case CheckType.Directory:
							if (!Directory.Exists(stCheckPath) || File.Exists(stCheckPath))
								throw new TestFailedException(String.Format(Strings.Error_NoDirectoryExists, stCheckPath));
							break;
						default:
							break;
					}
				}
				else
				{
					// When existence is not expected, the type is ignored and any file or
					// directory at the path fails the step.
					if (Directory.Exists(stCheckPath) || File.Exists(stCheckPath))
						throw new TestFailedException(String.Format(Strings.Error_NoFileOrDirectoryShouldExist, stCheckPath));
				}
			}
			catch (TestFailedException)
			{
				// Rethrown unchanged so the specific message built above is not replaced by the
				// generic wrapper below.
				throw;
			}
			catch (Exception e)
			{
				throw new TestFailedException(String.Format(Strings.Error_CheckExits, stCheckPath), e);
			}
		}

		internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			List<IMessage> lstMessages = new List<IMessage>();

			IConfigurationMessage message;
			if (!APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, CFG_CHECK_PATH, true, out message))
			{
				lstMessages.Add(message);
			}

            bool bCheckExistsValue;
            bool bValidCheckExistsValue = APEnvironment.TestConfigurationHelper.ValidateBoolParameterValue(action, CFG_CHECK_EXISTS, out bCheckExistsValue, out message);
            // The type is validated only when the flag is itself valid and true, which matches
            // Execute, where the type is read only in that case.
            if (bValidCheckExistsValue)
            {
                if (bCheckExistsValue)
                {
    				String stCheckType;
    				if (APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, CFG_CHECK_TYPE, true, out stCheckType, out message))
    				{
    					CheckType ct;
    					// Values containing a brace are not parsed, so only brace-free text is
    					// checked against the enum names.
    					if (stCheckType.IndexOfAny(Utilities.BRACKETS) == -1 && !Enum.TryParse<CheckType>(stCheckType, out ct))
    					{
    						lstMessages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, 
    							Strings.Error_InvalidType + stCheckType, 
    							CFG_CHECK_TYPE, 
    							stCheckType));
    					}
    				}
    				else
    				{
    					lstMessages.Add(message);
    				}
    			}
            }
            else
            {
    			// An invalid flag reports its own message, and the type entry is then not examined
    			// at all.
    			lstMessages.Add(message);
            }

			return lstMessages;
		}
	}
}
