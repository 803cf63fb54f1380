/*
 * Runs a PLC shell command on a device found by path and checks its text output by exact
 * comparison after trimming or by regular expression, or runs it only, with the result ignored.
 * Execute reads and checks the configuration and opens a shared connection to the online device.
 * ExecutePLCCommand then starts the asynchronous call and blocks on a wait dialog until the
 * callback finishes or the wait ends. The result is compared, and the connection is released in
 * finally. Mismatches produce HTML-formatted failure text for the report. When OutputVar is set,
 * it receives the result text or, in regex mode, the Match object.
 */
namespace PELTELOR.ElreVia.TestDriverDevices
{
	using System;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using System.Text;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;
	using Threading = System.Threading;

	/// <summary>
	/// implements test action to execute an plc shell command
	/// </summary>
	static class TestActionExecuteShellCommand
	{
		public const string VERB = "ExecuteShellCommand";

		public const string CFG_SHELL_COMMAND = "ShellCommand";
		public const string CFG_IGNORE_RESULT = "IgnoreResult";
		public const string CFG_STRING_COMPARE = "StringCompare";
		public const string CFG_REGEX_COMPARE = "RegexCompare";
		
		public const string DEFAULT_TIMEOUT = "500";

		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]
											       {
												       APEnvironment.TestConfigurationFactory.CreateDescription("DeviceName", Strings.Description_CFG_DEVICE_NAME),
												       APEnvironment.TestConfigurationFactory.CreateDescription(CFG_SHELL_COMMAND, Strings.Description_CFG_SHELL_COMMAND),
												       APEnvironment.TestConfigurationFactory.CreateDescription("Timeout", Strings.Description_CFG_TIMEOUT),
												       APEnvironment.TestConfigurationFactory.CreateDescription("ExpectedResult", Strings.Description_CFG_EXPEXTED_RESULT),
												       APEnvironment.TestConfigurationFactory.CreateDescription(CFG_IGNORE_RESULT, Strings.Description_CFG_IGNORE_RESULT),
												       APEnvironment.TestConfigurationFactory.CreateDescription(CFG_STRING_COMPARE, Strings.Description_CFG_STRING_COMPARE),
												       APEnvironment.TestConfigurationFactory.CreateDescription(CFG_REGEX_COMPARE, Strings.Description_CFG_REGEX_COMPARE),
												       APEnvironment.TestConfigurationFactory.CreateDescription("OutputVar", Strings.Description_CFG_OUTPUT_VAR),
											       };

		public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			string stDevicePath = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "DeviceName", true, inputArgs);
			string stShellCommand = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_SHELL_COMMAND, true, inputArgs);
			int iTimeout = APEnvironment.TestConfigurationHelper.GetIntParameterValue(action, "Timeout", true, inputArgs);

			bool bIgnoreResult = APEnvironment.TestConfigurationHelper.GetOptionalBoolParameterValue(action, CFG_IGNORE_RESULT, inputArgs);
			bool bCompareAsString = APEnvironment.TestConfigurationHelper.GetOptionalBoolParameterValue(action, CFG_STRING_COMPARE , inputArgs);
			bool bCompareAsRegex = APEnvironment.TestConfigurationHelper.GetOptionalBoolParameterValue(action, CFG_REGEX_COMPARE, inputArgs);

			// At least one of the three flags must be true; with all of them absent or false the
			// action fails as a precondition before any device access.
			if(!(bIgnoreResult | bCompareAsString | bCompareAsRegex))
				throw new TestPreconditionsException(Strings.Error_NoCompareOptionSelected);

			string stExpectedResult=null;
			// ExpectedResult is read only when a comparison is requested, so with IgnoreResult
			// alone it may be missing.
			if(bCompareAsString | bCompareAsRegex)
			{
				stExpectedResult = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "ExpectedResult", true, inputArgs);
			}
			
			string stOutputVariable = APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action, "OutputVar", inputArgs);

			IDeviceObject2 deviceObject = TestActionBase.GetDeviceFromPath(stDevicePath);
			
			if (deviceObject == null)
			{
				throw new TestPreconditionsException(string.Format(Strings.Error_Device0NotFound, stDevicePath));
			}

			// The command is trimmed, so a command made only of whitespace counts as empty and is
			// rejected.
			string unescapedShellCommand = Utilities.TrimWhitespaces(stShellCommand);
			if (String.IsNullOrEmpty(unescapedShellCommand))
			{
				throw new TestPreconditionsException(Strings.Error_CommandCannotBeEmpty);
			}

			IOnlineDevice9 onlineDevice = null;
			string stResult = null;
			const string LB = "<br />";
			try
			{
				try
				{
					// If the online device object does not implement IOnlineDevice9, the cast
					// throws InvalidCastException and yields the does-not-support message; every
					// other error here, including a failed connect, is reported as a connection
					// error.
					onlineDevice = (IOnlineDevice9)APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid);
					onlineDevice.SharedConnect(action);
				}
				catch (InvalidCastException ex)
				{
					throw new TestPreconditionsException(string.Format(Strings.Error_Device0DoesNotSupportPLCShellCommands1, deviceObject, ex));
				}
				catch (Exception ex)
				{
					throw new TestPreconditionsException(string.Format(Strings.Error_ConnectingToDevice01, stDevicePath, ex.Message));
				}

				stResult = ExecutePLCCommand(unescapedShellCommand, iTimeout, onlineDevice);


				// String comparison takes precedence, so when both flags are set the regex is
				// never evaluated.
				if(bCompareAsString)
				{
					
					stExpectedResult = Utilities.TrimWhitespaces(stExpectedResult);
					stResult = Utilities.TrimWhitespaces(stResult);

					// Both sides were trimmed just above, and Equals is an exact, case-sensitive
					// ordinal comparison.
					if (!stExpectedResult.Equals(stResult))
					{
						// Both texts are escaped for the report, and CRLF is turned into <br /> so
						// that multi-line output renders inside the HTML table cells; the literal
						// tags appended below close that table.
						stResult = Utilities.EscapeForReport(stResult);
						StringBuilder errorMsg = new StringBuilder();
						errorMsg.AppendFormat(Strings.Error_StringCompareNotEqual_1, unescapedShellCommand);
						errorMsg.Append(Strings.Error_StringCompareNotEqual_2);
						errorMsg.Append(Regex.Replace(stResult, "\r\n", LB));
						errorMsg.Append("</td><td>");
						stExpectedResult = Utilities.EscapeForReport(stExpectedResult);
						errorMsg.Append(Regex.Replace(stExpectedResult, "\r\n", LB));
						errorMsg.Append("</td></tr></table></p>");
						throw new TestFailedException(errorMsg.ToString());
					}
				}
				else if (bCompareAsRegex)
				{
					bool regexMatches;
					try
					{
						// IsMatch finds the pattern anywhere unless it is anchored, so OK matches
						// Status OK followed by CRLF; an invalid pattern becomes a failure naming
						// the pattern.
						regexMatches = Regex.IsMatch(stResult, stExpectedResult);
					}
					catch (Exception ex)
					{
						throw new TestFailedException(Strings.Error_ParsingErrorInTheRegEx01, ex, stExpectedResult, ex.Message);
					}
					if (!regexMatches)
					{
						StringBuilder errorMsg = new StringBuilder();
						errorMsg.AppendFormat(Strings.Error_RegexCompareNoMatch_1, unescapedShellCommand);
						stResult = Utilities.EscapeForReport(stResult);
						errorMsg.Append(Regex.Replace(stResult, "\r\n", LB));
						errorMsg.Append(Strings.Error_RegexCompareNoMatch_2);
						stExpectedResult = Utilities.EscapeForReport(stExpectedResult);
						errorMsg.Append(stExpectedResult);
						errorMsg.Append("</i></p>");
						throw new TestFailedException(errorMsg.ToString());
					}
				}
			}
			catch (TestManagerException) // just forward TestManagerExceptions...
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new TestFailedException(Strings.Error_ExecutingCommand01, ex, unescapedShellCommand, ex.Message);
			}
			finally
			{
				// The device is disconnected only if it was obtained, and this runs on both
				// success and failure, so the shared connection is always released.
				if (onlineDevice != null)
					onlineDevice.SharedDisconnect(action);
			}
			// The output is set only after all checks pass and the device is disconnected. In
			// string mode it holds the trimmed result, because stResult was reassigned above, and
			// in ignore mode the raw text. Regex mode matches the pattern again and stores the
			// Match object rather than a string.
			if (!string.IsNullOrEmpty(stOutputVariable))
			{
				if(bCompareAsRegex)
				{
					Match matchResult = Regex.Match(stResult, stExpectedResult);
					outputArgs[stOutputVariable].Value = matchResult;
				}
				else
				{
					outputArgs[stOutputVariable].Value = stResult;
				}
			}
		}

		/// <summary>
		/// Blocks on a modal wait dialog while the shell command runs asynchronously. The callback
		/// stores the result or the exception in captured locals and closes the dialog. The outcome
		/// is judged after the dialog returns.
		/// </summary>
		private static string ExecutePLCCommand(string stCommand, int iTimeout, IOnlineDevice9 onlineDevice)
		{
			string stResult = null;
			Exception innerException = null;

			using (var dlg = Utilities.CreateWaitDialog(iTimeout))
			{
				var shellServiceHandler = onlineDevice.CreatePLCShellServiceHandler();

				// The handler is passed as the state argument, and the command text goes as the
				// last argument.
				shellServiceHandler.BeginExecuteShellCommand(
					result => 
						{
							// Closing the dialog in finally ends ShowDialog even if
							// EndExecuteShellCommand throws.
							try
							{
								stResult = shellServiceHandler.EndExecuteShellCommand(result);
							}
							catch(Exception e)
							{
								innerException = e;
							}
							finally
							{
								dlg.DialogResult = System.Windows.Forms.DialogResult.OK;
							}
						},
					shellServiceHandler,
					stCommand);

				dlg.ShowDialog();
			}
			// A non-null result is returned as is. A null result with a captured exception fails
			// with that exception. A null result without one is reported as a timeout: with
			// Timeout 500 and no callback, the message names the command and 500.
			if(stResult == null)
			{
				if (innerException != null)
				{
					throw new TestFailedException(string.Format(Strings.Error_ExecutingCommand01, stCommand, innerException));
				}
				throw new TestFailedException(Strings.Error_ExecutionOfCommandI0ITookLongerThanSpecifiedTimeout, stCommand, iTimeout);
			}
			return stResult;
		}

		/// <summary>
		/// Validates the configuration of given test action.
		/// </summary>
		/// <remarks>
		/// Only validation not requiring project access is performed. 
		/// </remarks>
		/// <param name="action">action under test</param>
		internal static ICollection<ElreVia.Core.Messages.IMessage> ValidateConfiguration(ITestAction action)
		{
			var helper = APEnvironment.TestConfigurationHelper;

			List<PELTELOR.ElreVia.Core.Messages.IMessage> messages = new List<PELTELOR.ElreVia.Core.Messages.IMessage>();

			PELTELOR.ElreVia.TestManager.IConfigurationMessage message;

			//
			// validate common configuration values
			//
			if (!helper.ValidateStringParameterValue(action, "DeviceName", true, out message))
				messages.Add(message);

			//
			// validate action specific configuration
			//
			if (!helper.ValidateStringParameterValue(action, CFG_SHELL_COMMAND, true, out message))
				messages.Add(message);

			if (!helper.ValidateIntParameterValue(action, "Timeout", true, false, out message))
				messages.Add(message);

			if (!helper.ValidateOptionalBoolParameterValue(action, CFG_IGNORE_RESULT, out message))
				messages.Add(message);

			// Each compare flag is validated only if it is present, and when it is true
			// ExpectedResult must be a valid string. That at least one of the three flags is true
			// is enforced only in Execute.
			if (action.Configuration.Contains(CFG_STRING_COMPARE))
			{
				bool bStringCompare;
				if (helper.ValidateBoolParameterValue(action, CFG_STRING_COMPARE, out bStringCompare, out message))
				{
					if (bStringCompare && !helper.ValidateStringParameterValue(action, "ExpectedResult", true, out message))
						messages.Add(message);
				}
				else messages.Add(message);
			}

			if (action.Configuration.Contains(CFG_REGEX_COMPARE))
			{
				bool bRegexCompare;
				if (helper.ValidateBoolParameterValue(action, CFG_REGEX_COMPARE, out bRegexCompare, out message))
				{
					if (bRegexCompare && !helper.ValidateStringParameterValue(action, "ExpectedResult", true, out message))
						messages.Add(message);
				}
				else messages.Add(message);
			}

			// OutputVar may be missing, but if it is present it must not be empty.
			if (!helper.ValidateOptionalNonEmptyStringParameterValue(action, "OutputVar", out message))
				messages.Add(message);

			return messages;
		}
	}
}
