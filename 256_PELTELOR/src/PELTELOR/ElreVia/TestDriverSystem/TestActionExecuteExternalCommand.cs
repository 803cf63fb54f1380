/*
 * Runs an external program as a test step, or picks up one started by an earlier step, then checks
 * how it ended. Execute reads the configuration into locals and either starts a new Process or
 * reuses one. When the exit wait is ignored, it hands the process on in a ProcessWrapper stored in
 * an output variable; otherwise it waits for the process and compares its exit code and captured
 * standard output with expected values. OutputReceiver gathers redirected output lines through the
 * asynchronous OutputDataReceived event, and ExecuteExternalCommandScopeObject, registered in the
 * execution context, kills and closes a started process when disposed. The process-wide current
 * directory is switched to the configured working directory before the start and switched back
 * afterwards. ValidateConfiguration checks the same entries along the same branches, collecting
 * messages instead of throwing.
 */
namespace PELTELOR.ElreVia.TestDriverSystem
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Windows.Forms;
	using System.Diagnostics;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Editor;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;
	using PELTELOR.ElreVia.TestDriverSystem.ConfigPages;
	using PELTELOR.ElreVia.PInvoke;
	using PELTELOR.ElreVia.Core.Messages;

	internal class TestActionExecuteExternalCommand : TestActionBase
	{
		public const string VERB = "ExecuteExternalCommand";
		public const string CFG_EXTERNAL_COMMAND = "Command";
		public const string CFG_EXTERNAL_COMMAND_ARGS = "Arguments";
		public const string CFG_WORKING_DIRECTORY = "WorkingDirectory";
		public const string CFG_IGNORE_EXIT_TIMEOUT = "IgnoreExitTimeout";
		public const string CFG_PROCESS_OUT_VARIABLE = "ProcessOutVariable";
		public const string CFG_CHECK_PREVIOUS = "CheckPrevious";
		public const string CFG_PROCESS_IN_VARIABLE = "ProcessInVariable";
		public const string CFG_WAIT_FOR_EXIT = "WaitForExit";
		public const string CFG_EXIT_CODE = "ExitCode";
		public const string CFG_STDOUT_VARIABLE = "StdOutVar";
		public const string CFG_STDOUT_RESULT = "StdOut";
		public const string CFG_CHECK_MODE_CONTAINS = "CheckModeContains";
		public const string CFG_CHECK_STDOUT_RESULT = "CheckStdOut";

		/// <summary>
		/// Returned as-is by ConfigurationEntryDescriptions, with one description for each of the
		/// thirteen CFG_ keys above.
		/// </summary>
		private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[]
		{
			Factories.ConfigEntry.CreateDescription(CFG_EXTERNAL_COMMAND, Strings.Description_CFG_DELAY_TIME),
			Factories.ConfigEntry.CreateDescription(CFG_EXTERNAL_COMMAND_ARGS, Strings.Description_CFG_EXTERNAL_COMMAND_ARGS),
			Factories.ConfigEntry.CreateDescription(CFG_WORKING_DIRECTORY, Strings.Description_CFG_WORKING_DIRECTORY),
			Factories.ConfigEntry.CreateDescription(CFG_CHECK_PREVIOUS, Strings.Description_CFG_CHECK_PREVIOUS),
			Factories.ConfigEntry.CreateDescription(CFG_WAIT_FOR_EXIT, Strings.Description_CFG_WAIT_FOR_EXIT),
			Factories.ConfigEntry.CreateDescription(CFG_EXIT_CODE, Strings.Description_CFG_EXIT_CODE),
			Factories.ConfigEntry.CreateDescription(CFG_STDOUT_VARIABLE, Strings.Description_CFG_STDOUT_VARIABLE),
			Factories.ConfigEntry.CreateDescription(CFG_PROCESS_OUT_VARIABLE, Strings.Description_CFG_PROCESS_OUT_VARIABLE),
			Factories.ConfigEntry.CreateDescription(CFG_CHECK_STDOUT_RESULT, Strings.Description_CFG_CHECK_STDOUT_RESULT),
			Factories.ConfigEntry.CreateDescription(CFG_CHECK_MODE_CONTAINS, Strings.Description_CFG_CHECK_MODE_CONTAINS),
			Factories.ConfigEntry.CreateDescription(CFG_STDOUT_RESULT, Strings.Description_CFG_STDOUT_RESULT),
			Factories.ConfigEntry.CreateDescription(CFG_IGNORE_EXIT_TIMEOUT, Strings.Description_CFG_IGNORE_EXIT_TIMEOUT),
			Factories.ConfigEntry.CreateDescription(CFG_PROCESS_IN_VARIABLE, Strings.Description_CFG_PROCESS_IN_VARIABLE),
		};

		/// <summary>
		/// Pairs a started process with its output receiver so both can travel through one output
		/// variable to a later step that sets CheckPrevious; Execute casts that variable's value
		/// back to this type.
		/// </summary>
		private class ProcessWrapper
		{
			private readonly Process _process;

			private readonly OutputReceiver _receiver;

			internal ProcessWrapper(Process process, OutputReceiver receiver)
			{
				this._process = process;
				this._receiver = receiver;
			}

			internal Process Process
			{
				get { return this._process; }
			}

			internal OutputReceiver Receiver
			{
				get { return this._receiver; }
			}
		}

		/// <summary>
		/// Scope object registered in the execution context right after a process is started; each
		/// instance gets a new GUID as its key, so several started processes can be registered side
		/// by side.
		/// </summary>
		private class ExecuteExternalCommandScopeObject : IDisposable
		{
			private readonly Process _process;

			private readonly OutputReceiver _receiver;

			private readonly string _stIdentifier;

			internal ExecuteExternalCommandScopeObject(Process process, OutputReceiver receiver)
			{
				this._process = process;
				this._receiver = receiver;
				this._stIdentifier = Guid.NewGuid().ToString();
			}

			public string Identifier
			{
				get { return this._stIdentifier; }
			}

			#region IDisposable Members

			/// <summary>
			/// Kills the process and waits for it, detaches the output handler and closes the
			/// process, each step in its own empty catch so that a process that has already exited
			/// or been closed does not stop the remaining steps.
			/// </summary>
			public void Dispose()
			{
				if (this._process != null)
				{
					try
					{
						this._process.Kill();
						this._process.WaitForExit();
					}
					catch
					{ }
					if (this._receiver != null)
					{
						try
						{
							this._process.OutputDataReceived -= this._receiver.DataReceivedEvent;
						}
						catch
						{ }
					}
					try
					{
						this._process.Close();
					}
					catch
					{ }
				}
			}

			#endregion
		}

		/// <summary>
		/// Collects redirected standard output: each non-null line is appended with a trailing
		/// newline, and the null Data that signals the end of the stream is skipped.
		/// </summary>
		private class OutputReceiver
		{
			StringBuilder _output = new StringBuilder();

			internal void DataReceivedEvent(object sender, DataReceivedEventArgs args)
			{
				if (args.Data != null)
					this._output.AppendLine(args.Data);
			}

			internal string Output
			{
				get { return this._output.ToString(); }
			}
		}
		#region ITestAction Members

		public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
		{
			get { return this._configDescriptions; }
		}

		public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
			return new ITestCaseConfiguratorPage[] { new ExecuteExternalCommandPage(action) };
		}

		public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			string externalCommand = null;
			string commandArgs = null;
			string workingDir = null;
			// When CheckPrevious is set, the command, arguments and working directory are not read
			// at all, because the process comes from an earlier step.
			bool checkPrevious = Helpers.Configuration.GetOptionalBoolParameterValue(action, CFG_CHECK_PREVIOUS, inputArgs);
			if (!checkPrevious)
			{
				externalCommand = Helpers.Configuration.GetStringParameterValue(action, CFG_EXTERNAL_COMMAND, true, inputArgs);
				commandArgs = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_EXTERNAL_COMMAND_ARGS, inputArgs);
				workingDir = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_WORKING_DIRECTORY, inputArgs);
			}

			string processInVarName = null;
			string outVarName = null;
			bool parseExitCode = false;
			int exitCode = 0;
			string stdOutVarName = null;
			bool checkStdOut = false;
			bool stdOutContains = false;
			string stdOutResult = null;

			// A value of 0 means wait without limit; any other value is a WaitForExit timeout in
			// milliseconds or, when the exit wait is ignored and the value is positive, how long
			// to pause after starting.
			int waitForExit = Helpers.Configuration.GetOptionalIntParameterValue(action, CFG_WAIT_FOR_EXIT, true, true, inputArgs);
			bool ignoreWaitForExitTimeout = Helpers.Configuration.GetBoolParameterValue(action, CFG_IGNORE_EXIT_TIMEOUT, inputArgs);
			// With IgnoreExitTimeout set, only the process output variable is read; the exit code
			// and stdout checks keep their defaults and are never applied.
			if (ignoreWaitForExitTimeout)
			{
				outVarName = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_PROCESS_OUT_VARIABLE, inputArgs);
			}
			else
			{
				if (checkPrevious)
				{
					processInVarName = Helpers.Configuration.GetStringParameterValue(action, CFG_PROCESS_IN_VARIABLE, true);
				}
				// check the exit code only if an expected exit code is configured
				parseExitCode = action.Configuration[CFG_EXIT_CODE] != null;
				if (parseExitCode)
				{
					exitCode = Helpers.Configuration.GetOptionalIntParameterValue(action, CFG_EXIT_CODE, false, false, inputArgs);
				}
				stdOutVarName = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_STDOUT_VARIABLE);
				checkStdOut = Helpers.Configuration.GetOptionalBoolParameterValue(action, CFG_CHECK_STDOUT_RESULT, inputArgs);
				if (checkStdOut)
				{
					stdOutContains = Helpers.Configuration.GetOptionalBoolParameterValue(action, CFG_CHECK_MODE_CONTAINS, inputArgs);
					stdOutResult = Helpers.Configuration.GetStringParameterValue(action, CFG_STDOUT_RESULT, true, inputArgs);
				}
			}

			Process cmd = null;
			string oldPath = null;
			OutputReceiver receiver = null;

			// The input variable must hold a ProcessWrapper; a missing variable is reported as not
			// found, and any other failure, such as a wrong type or a null value, is reported as
			// not a valid process.
			if (checkPrevious)
			{
				try
				{
					ProcessWrapper wrapper = (ProcessWrapper)inputArgs[processInVarName].Value;
					cmd = wrapper.Process;
					receiver = wrapper.Receiver;
				}
				catch (MissingTestExecutionInputArgumentException)
				{
					throw new TestExecutionInputArgumentException(string.Format(Strings.Error_Variable0NotFound, processInVarName), processInVarName);
				}
				catch (Exception)
				{
					throw new TestExecutionInputArgumentException(string.Format(Strings.Error_ObjectInVariable0IsNotAValidProcess, processInVarName), processInVarName);
				}
			}
			else
			{
				// The current directory is saved so it can be restored; no working directory is
				// set on StartInfo, so the child starts in whatever the process-wide current
				// directory is at Start.
				oldPath = System.IO.Directory.GetCurrentDirectory();
				cmd = new Process();
				// Shell execution is off, which output redirection requires; environment variables
				// in the command and arguments are expanded before use.
				cmd.StartInfo.UseShellExecute = false;
				cmd.StartInfo.CreateNoWindow = true;
				cmd.StartInfo.FileName = Environment.ExpandEnvironmentVariables(externalCommand);
				if (!string.IsNullOrEmpty(commandArgs))
				{
					cmd.StartInfo.Arguments = Environment.ExpandEnvironmentVariables(commandArgs);
				}

				// Output is redirected only when something will read it: a stdout check or stdout
				// variable in this step, or a process handed to a later step through the out
				// variable.
				if ((checkStdOut && !ignoreWaitForExitTimeout) || !string.IsNullOrEmpty(stdOutVarName) || !string.IsNullOrEmpty(outVarName))
				{
					cmd.StartInfo.RedirectStandardOutput = true;
					receiver = new OutputReceiver();
					cmd.OutputDataReceived += receiver.DataReceivedEvent;
				}
				if (!string.IsNullOrEmpty(workingDir))
				{
					workingDir = Environment.ExpandEnvironmentVariables(workingDir);
					System.IO.Directory.SetCurrentDirectory(workingDir);
				}
				else
				{
					workingDir = System.IO.Directory.GetCurrentDirectory();
				}
				// The report line is the unexpanded command, a space, the unexpanded arguments and
				// the expanded working directory in square brackets.
				context.ReportHelper.AddResultInformation(externalCommand + " " + commandArgs + " [" + workingDir + "]", Scope.Execution);

				// start process
				try
				{
					cmd.Start();
				}
				catch
				{
					// reset CWD
					System.IO.Directory.SetCurrentDirectory(oldPath);
					throw;
				}
				if (receiver != null)
				{
					// Asynchronous reading can only begin after Start; lines then arrive through
					// DataReceivedEvent on another thread.
					cmd.BeginOutputReadLine();
				}

				// Disposing this object kills and closes the process, so a started process is tied
				// to the context's scope objects.
				ExecuteExternalCommandScopeObject scopeObject = new ExecuteExternalCommandScopeObject(cmd, receiver);
				context.ScopeObjects.Add(scopeObject.Identifier, scopeObject, Scope.CurrObject);
			}

			// The same Process and receiver objects are stored for the later step, and the started
			// process keeps running.
			if (ignoreWaitForExitTimeout && !string.IsNullOrEmpty(outVarName))
			{
				ITestCaseOutputArgument outArg = outputArgs[outVarName];
				ProcessWrapper wrapper = new ProcessWrapper(cmd, receiver);
				outArg.Value = wrapper;
			}

			bool success;
			if (!ignoreWaitForExitTimeout)
			{
				// wait for exit or timeout
				if (waitForExit == 0)
				{
					// wait infinite
					cmd.WaitForExit();
					success = true;
				}
				else
					// use specified timeout value
					success = cmd.WaitForExit(waitForExit);

				// The 100 ms message-pumping pause gives pending OutputDataReceived events time to
				// arrive before asynchronous reading is cancelled and the handler detached.
				if (receiver != null)
				{
					Wait(100);
					cmd.CancelOutputRead();
					cmd.OutputDataReceived -= receiver.DataReceivedEvent;
				}
				// On timeout the process is killed and closed, and the directory is restored here
				// because the throw skips the restore below.
				if (!success)
				{
					// kill and close process
					try
					{
						cmd.Kill();
						cmd.WaitForExit();
					}
					catch
					{ }
					cmd.Close();
					// reset CWD
					if (!string.IsNullOrEmpty(oldPath))
					{
						System.IO.Directory.SetCurrentDirectory(oldPath);
					}
					throw new TestFailedException(Strings.Error_TimeoutExecutingExternalCommand);
				}
			}

			// reset CWD
			if (!string.IsNullOrEmpty(oldPath))
			{
				System.IO.Directory.SetCurrentDirectory(oldPath);
			}

			if (ignoreWaitForExitTimeout)
			{
				// Without an out variable nothing else holds the process, so its handle is closed
				// now; Close does not stop the running program.
				if (string.IsNullOrEmpty(outVarName))
				{
					cmd.Close();
				}
				// Example: WaitForExit 2000 with IgnoreExitTimeout makes this step pause about two
				// seconds, pumping window messages, before it returns.
				if (waitForExit > 0)
				{
					Wait(waitForExit);
				}
				return;
			}
			else
			{
				// get exit code (if applicable)
				int exeExitCode = cmd.ExitCode;
				// Example: with an expected exit code of 0, a process returning 3 fails the test
				// with both codes in the message; without a configured ExitCode any code passes.
				if (parseExitCode && exeExitCode != exitCode)
				{
					throw new TestFailedException(string.Format(Strings.Error_GotExitCode0ExpectedExitCodeIs1, exeExitCode, exitCode));
				}
				if (checkStdOut || !string.IsNullOrEmpty(stdOutVarName))
				{
					System.Diagnostics.Trace.Assert(receiver != null, "There is no output receiver for the process!");

					// The captured text is turned back into bytes with Encoding.Default, those
					// bytes are decoded as code page 850, and the result is what gets stored and
					// compared.
					string procOutput = ConvertTextEncoding(receiver.Output, Encoding.GetEncoding(850), Encoding.Default);
					string checkError = "";
					if (!string.IsNullOrEmpty(stdOutVarName))
						outputArgs[stdOutVarName].Value = procOutput;
					if (checkStdOut)
					{
						// Exact mode compares against the whole captured text, which carries
						// Environment.NewLine after every line, so the expected value for a single
						// line OK must be OK followed by a newline; contains mode only needs the
						// substring.
						if (stdOutContains && !procOutput.Contains(stdOutResult))
							checkError = string.Format(Strings.Error_StdoutResult0DoesnTContain1, procOutput, stdOutResult);
						if (!stdOutContains && stdOutResult != procOutput)
							checkError = string.Format(Strings.Error_GotStdoutResult0ExpectedWas1, procOutput, stdOutResult);
						if (!string.IsNullOrEmpty(checkError))
							throw new TestFailedException(checkError);
					}
				}
			}
		}

		/// <summary>
		/// Encodes value with trg and decodes the bytes with src; GetCharCount sizes the buffer
		/// exactly, so GetChars fills all of it.
		/// </summary>
		private static string ConvertTextEncoding(string value, Encoding src, Encoding trg)
		{
			Decoder srcDecoder = src.GetDecoder();
			byte[] srcBytes = trg.GetBytes(value);
			char[] srcChars = new char[srcDecoder.GetCharCount(srcBytes, 0, srcBytes.Length)];
			srcDecoder.GetChars(srcBytes, 0, srcBytes.Length, srcChars, 0);
			return new string(srcChars);
		}

		/// <summary>
		/// Waits about millisecs while keeping the UI responsive: a WinForms timer runs alongside
		/// so messages keep arriving for WaitMessage to return on, and DoEvents handles them until
		/// the deadline passes.
		/// </summary>
		private void Wait(int millisecs)
		{
			using (Timer t = new Timer())
			{
				t.Interval = millisecs;
				t.Tick += delegate(object s, EventArgs o) { return; };
				// ... and wait for the timer
				DateTime then = DateTime.Now + TimeSpan.FromMilliseconds(millisecs);
				Application.DoEvents();
				t.Start();
				while (then > DateTime.Now)
				{
					User32.WaitMessage();
					Application.DoEvents();
				}
			}
		}

		/// <summary>
		/// Walks the same branches as Execute and returns every problem found as a message, so an
		/// empty list means the configuration passed.
		/// </summary>
		public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			ITestConfigurationHelper2 helper = Helpers.Configuration as ITestConfigurationHelper2;
			List<IMessage> list = new List<IMessage>();
			// CheckPrevious
			IConfigurationMessage message;
			bool checkPrevious = false;
			// CheckPrevious is optional: when the entry is absent, checkPrevious stays false and
			// the command entries are validated.
			if (action.Configuration.Contains(CFG_CHECK_PREVIOUS)
				&& !helper.ValidateBoolParameterValue(action, CFG_CHECK_PREVIOUS, out checkPrevious, out message))
			{
				list.Add(message);
			}
			// External command
			if (!checkPrevious)
			{
				if (!helper.ValidateStringParameterValue(action, CFG_EXTERNAL_COMMAND, true, out message))
				{
					list.Add(message);
				}
				if (!helper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_EXTERNAL_COMMAND_ARGS, out message))
				{
					list.Add(message);
				}
				if (!helper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_WORKING_DIRECTORY, out message))
				{
					list.Add(message);
				}
			}
			// Ignore exit timeout
			bool ignoreExitTimeout;
			// If IgnoreExitTimeout itself is invalid, none of the entries that depend on it are
			// checked.
			if (!helper.ValidateBoolParameterValue(action, CFG_IGNORE_EXIT_TIMEOUT, out ignoreExitTimeout, out message))
			{
				list.Add(message);
			}
			else
			{
				if (ignoreExitTimeout)
				{
					if (!helper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_PROCESS_OUT_VARIABLE, out message))
					{
						list.Add(message);
					}
				}
				else
				{
					if (checkPrevious && !helper.ValidateStringParameterValue(action, CFG_PROCESS_IN_VARIABLE, true, out message))
					{
						list.Add(message);
					}
					if (!helper.ValidateOptionalIntParameterValue(action, CFG_EXIT_CODE, false, false, out message))
					{
						list.Add(message);
					}
					if (!helper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_STDOUT_VARIABLE, out message))
					{
						list.Add(message);
					}
					bool checkStdOut;
					// An invalid CheckStdOut is reported, and the expected stdout entries are then
					// not checked.
					if (helper.ValidateBoolParameterValue(action, CFG_CHECK_STDOUT_RESULT, out checkStdOut, out message))
					{
						if (checkStdOut)
						{
							if (!helper.ValidateBoolParameterValue(action, CFG_CHECK_MODE_CONTAINS, out message))
							{
								list.Add(message);
							}
							if (!helper.ValidateStringParameterValue(action, CFG_STDOUT_RESULT, true, out message))
							{
								list.Add(message);
							}
						}
					}
					else
					{
						list.Add(message);
					}
				}
			}
			// WaitForExit
			if (!helper.ValidateOptionalIntParameterValue(action, CFG_WAIT_FOR_EXIT, true, true, out message))
			{
				list.Add(message);
			}
			return list;
		}

		#endregion
	}
}
