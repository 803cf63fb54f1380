/*
 * Runs a PLC shell command on a device and checks its output as a test step. The device is
 * resolved from a path, the trimmed command must be non-empty, and the timeout must parse to a
 * positive integer. A shared connection is then opened with this executor as owner and the command
 * is executed. The output is compared either as trimmed text or against a regular expression, with
 * mismatches reported as HTML. The connection is released in finally, and the output or regex
 * Match can be stored in an output variable.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
	using Util = PELTELOR.ElreVia.TestDriverShared.DeviceObject.Util; // this build: the host's namespace PELTELOR.ElreVia.Util hides the type otherwise
	class ExecuteShellCommandExecutor : AbstractTestCaseExecutor
	{
		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			ExecuteShellCommandModel ExecuteShellCommand = new ExecuteShellCommandModel();
			ExecuteShellCommand.Load(Util.CreateDataWrapper(action), inputArgs);

			// get device
			string devId = ExecuteShellCommand.stDeviceName;
			IDeviceObject2 device = Util.GetDeviceFromPath(devId);
			if (device == null)
				throw new TestPreconditionsException(String.Format("Device '{0}' not found!", devId));

			// get expected result
			string expRes = ExecuteShellCommand.stExpectedResult;

			// get and verify command
			string command = TestmanagerUtils.trimWhitespaces(ExecuteShellCommand.stCommand);
			if (String.IsNullOrEmpty(command))
				throw new TestPreconditionsException("Command cannot be empty!");

			// get and verify timeout
			int timeoutMs = 0;
			// Parse failures and non-positive values both end in the same precondition error. The
			// message shows timeoutMs, which stays 0 when parsing fails, so "abc" reports 0ms
			// while "-5" reports -5ms.
			try 
			{
				timeoutMs = int.Parse(ExecuteShellCommand.stTimeout);
				if (timeoutMs <= 0)
					throw new ArgumentException();
			}
			catch (Exception) 
			{
				throw new TestPreconditionsException(String.Format("Timeout has an invalid value({0}ms)!", timeoutMs));
			}

			// execute command
			IOnlineDevice9 onlineDevice2 = null;
			string result = null;
			try
			{
				// The cast runs before SharedConnect. A device without IOnlineDevice9 leaves
				// onlineDevice2 null and is reported as unsupported, while a failing connect still
				// leaves it set, so finally calls SharedDisconnect.
				try
				{
					onlineDevice2 = (IOnlineDevice9)APEnvironment.OnlineMgr.GetOnlineDevice(device.MetaObject.ObjectGuid);
					onlineDevice2.SharedConnect(this);
				}
				catch (InvalidCastException ice)
				{
					throw new TestPreconditionsException(String.Format("Device '{0}' does not support PLCShellCommands: {1}", device, ice));
				}
				catch (Exception ex)
				{
					throw new TestPreconditionsException(String.Format("Error connecting to device '{0}': {1}!", devId, ex.Message));
				}

				// execute the command
				result = Util.ExecutePLCCommand(command, timeoutMs, onlineDevice2);
				// Text comparison trims both sides first and takes priority when both flags are
				// set. With neither flag set, any output passes.
				if (ExecuteShellCommand.bStringCompare)
				{
					expRes = TestmanagerUtils.trimWhitespaces(expRes);
					result = TestmanagerUtils.trimWhitespaces(result);
					if (!expRes.Equals(result))
					{
						// Both values are escaped before going into the HTML table, and CRLF
						// becomes <br /> so multi-line output stays readable.
						result = TestmanagerUtils.escapeForReport(result);

						StringBuilder strBuilder = new StringBuilder();
						strBuilder.Append(String.Format("<p>Command '{0}' did not return the expected result:<br />", command));
						strBuilder.Append("<table border='1'><tr><th>Got:</th><th>Expected:</th></tr><tr><td>");
						strBuilder.Append(Regex.Replace(result, "\r\n", "<br />")); // got
						strBuilder.Append("</td><td>");
							expRes = TestmanagerUtils.escapeForReport(expRes);
						strBuilder.Append(Regex.Replace(expRes, "\r\n", "<br />")); // expected
						strBuilder.Append("</td></tr></table></p>");
						throw new TestFailedException(strBuilder.ToString());
					}
				}
				else if (ExecuteShellCommand.bRegexCompare && !Regex.IsMatch(result, expRes))
				{
					// The regex check uses the untrimmed output with expRes as the pattern; the
					// pattern is escaped only for display.
					StringBuilder strBuilder = new StringBuilder();
					strBuilder.Append(String.Format("<p>Command '{0}' did not return the expected result:<br /><b>Got:</b><br /><i>", command));
					result = TestmanagerUtils.escapeForReport(result);
					strBuilder.Append(Regex.Replace(result, "\r\n", "<br />"));
					strBuilder.Append("</i><br /><b>No match for the following regular expression:</b><br /><i>");
						expRes = TestmanagerUtils.escapeForReport(expRes);
					strBuilder.Append(expRes);
					strBuilder.Append("</i></p>");
					throw new TestFailedException(strBuilder.ToString());
				}
			}
			catch (TestManagerException tmException)
			{
				// TestManagerException instances, such as the precondition and failure errors
				// raised above, keep their type; anything else is wrapped with the command text.
				throw tmException;
			}
			catch (Exception ex)
			{
				throw new TestFailedException(String.Format("Error executing command '{0}': {1}", command, ex));
			}
			finally
			{
				// Disconnects with the same owner that connected, and only when a device reference
				// was obtained.
				if (onlineDevice2 != null)
					onlineDevice2.SharedDisconnect(this);
			}

			// write output parameter
			if (!ExecuteShellCommand.stOutputVar.Equals(String.Empty))
			{
				// In regex mode the stored value is the Match object, not a string. Otherwise it
				// is the output, already trimmed when text comparison ran.
				if (ExecuteShellCommand.bRegexCompare)
				{
					outputArgs[ExecuteShellCommand.stOutputVar].Value = Regex.Match(result, ExecuteShellCommand.stExpectedResult);
				}
				else
				{
					outputArgs[ExecuteShellCommand.stOutputVar].Value = result;
				}
			}
		}
	}
}
