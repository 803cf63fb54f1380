/*
 * Runs monitoring test actions against an online controller application and supplies the editor
 * pages that configure them. Execute first checks that the test driver activator is active, then
 * picks one private handler by the action's command verb. Most handlers check their configuration
 * entries and that a primary project is loaded, then resolve variables or applications, and report
 * failure by throwing a test exception. The variable handlers share one pattern: create an online
 * watch, wait or poll while pumping the UI message queue, read or write through the watch, and
 * release it in a finally block. No instance state is kept, so each call is independent of the
 * others.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using System.Diagnostics;
using System.Globalization;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.TestManager.APTestDriverActivator;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.EventLogging;
using PELTELOR.ElreVia.Core.Components;



using DeviceObject = PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TMMonitoring
{
	/// <summary>
	/// Has no instance fields; all state lives in constants and method locals, so one instance can
	/// run actions one after another without carrying anything over.
	/// </summary>
	[TypeGuidAttribute("{F349DB60-6AE6-42f2-805E-E397345E89E8}")]
	internal class MonitoringTestRunner : TestManager.Execution.ITestRunner2, TestManager.Editor.ITestCaseConfigurator
	{
		#region Constants
		/// <summary>
		/// Configuration keys read by EvaluateExpression: the expression, its TypeClass name, the
		/// expression it is compared with, the optional tolerance and the instance path that
		/// selects the application.
		/// </summary>
		public static readonly string CFG_EXPRESSION = "Expression";
		public static readonly string CFG_TYPE = "Type";
		public static readonly string CFG_EFFECTIVE_VALUE = "EffectiveValue";
		public static readonly string CFG_EPSILON = "Epsilon";
		public static readonly string CFG_POU_PATH = "Pou";
		/// <summary>
		/// Command verbs. Execute, Verbs and CreateConfigPages each switch on these same strings,
		/// so a new verb has to be added in all three places.
		/// </summary>
		private const string VERB_WRITEVARIABLE = "WriteVariable";
		private const string VERB_FORCEVARIABLE = "ForceVariable";
		private const string VERB_UNFORCEACTIVEAPP = "UnforceActiveApplication";
		private const string VERB_SIMPLEREAD = "SimpleRead";
		private const string VERB_DEVICESTATE = "DeviceState";
		private const string VERB_APPLICATIONSTATE = "ApplicationState";
		private const string VERB_CHECK_INCREMENT = "CheckIncrement";
		private const string VERB_CHECK_CONSTANT = "CheckConstant";
		private const string VERB_COMPARE_VARIABLE = "CompareVariable";
		private const string VERB_COMPARE_VARIABLE_LIST = "CompareVariableList";
		private const string VERB_EXECUTETESTPOU = "ExecuteTestPou";
		internal const string VERB_EVALUATE_EXPRESSION = "EvaluateExpression";

		/// <summary>
		/// Keys into action.Configuration. Handlers pass the ones they require to
		/// CheckConfigurationEntry, which fails the action on the first key that is absent.
		/// </summary>
		public const string CFG_SREADVARIABLE = "SReadVariable";
		public const string CFG_SREADVALUE = "SReadCompareValue";
		public const string CFG_SREADVARREFSTATE = "SReadVarRefState";
		public const string CFG_SREADCHECKFORCE = "SReadCheckForce";
		public const string CFG_SREADDELAY = "SReadDelay";
		public const string CFG_SREADTIMEOUT = "SReadTimeout";
		public const string CFG_SREADOUTPUT = "SReadOutput";
		public const string CFG_DEVICENAME = "DeviceName";
		public const string CFG_DEVICECONNECTOR = "DeviceConnector";
		public const string CFG_DEVICENODRIVER = "DeviceNoDriver";
		public const string CFG_DEVICENOMODULE = "DeviceNoModule";
		public const string CFG_DEVICENOCONFIG = "DeviceNoConfig";
		public const string CFG_DEVICEMODULENOTRUNNING = "DeviceModuleNotRunning";
		public const string CFG_DEVICEBUSERROR = "DeviceBusError";
		public const string CFG_DEVICEMODULEERROR = "DeviceModuleError";
		public const string CFG_DEVICEDIAGNOSIS = "DeviceDiagnosisAvailable";
		public const string CFG_DEVICERUNNING = "DeviceRunning";
		public const string CFG_APPLICATIONNAME = "ApplicationName";
		public const string CFG_APPLICATIONSTATE = "ApplicationState";
		public const string CFG_APPLICATIONSTATEDELAY = "ApplicationStateDelay";
		public const string CFG_SCOUNTLOOPS = "SCountLoops";
		public const string CFG_SEXPECTED_INCREMENT = "SExpectedIncrement";
		public const string CFG_INCREMENT_BY = "IncrementBy";
		public const string CFG_INCREMENT_UPPER_BOUND = "IncrementUpperBound";
		public const string CFG_INCREMENT_LOWER_BOUND = "IncrementLowerBound";
		public const string CFG_COMPARE_VARIABLE = "CompareVariable";
		public const string CFG_COMPARE_VALUE = "CompareValue";
		public const string CFG_COMPARE_DELAY = "CompareDelay";
		public const string CFG_COMPARE_TYPE = "CompareType";
		public const string CFG_COMPARE_ENDRANGE = "CompareEndRange";
		/// <summary>
		/// Millisecond-precision format for the LastStatusCallback timestamps that AppState puts in
		/// its failure message and its result information.
		/// </summary>
		public const string LASTSTATUSCALLBACK_FORMAT = "yyyy-MM-dd HH:mm:ss:fff";
		#endregion

		#region Methods

		/// <summary>
		/// Forwards to the four-argument overload with a null context, which is then passed
		/// unchanged to the handlers that accept one.
		/// </summary>
		public void Execute(
			TestManager.Storage.ITestAction action, 
			TestManager.Execution.ITestCaseInputArguments inputArgs,
			TestManager.Execution.ITestCaseOutputArguments outputArgs
		)
		{
			Execute(action, inputArgs, outputArgs, null);
		}

		public void Execute(
			TestManager.Storage.ITestAction action, 
			TestManager.Execution.ITestCaseInputArguments inputArgs,
			TestManager.Execution.ITestCaseOutputArguments outputArgs,
			TestManager.Execution.IExecutionContext context
		)
		{
			// Every verb is gated on the activator. When it is inactive, no handler runs and the
			// action fails as a precondition problem rather than as a failed test.
			if (APActivator.Singleton.CheckForActiveActivator())
			{
				// Verb matching is exact and case-sensitive. Any string not listed falls to the
				// default branch and raises UnknownTestExecutorVerbException naming this runner.
				switch (action.Command.Verb)
				{
					case VERB_WRITEVARIABLE:
						WriteVariable(action, inputArgs);
						break;
					case VERB_FORCEVARIABLE:
						ForceVariable(action, inputArgs);
						break;
					case VERB_UNFORCEACTIVEAPP:
						UnforceActiveApp(action, inputArgs);
						break;
					case VERB_SIMPLEREAD:
						SimpleRead(action, outputArgs, inputArgs, context);
						break;
					case VERB_DEVICESTATE:
						DeviceState(action);
						break;
					case VERB_APPLICATIONSTATE:
						AppState(action, context);
						break;
					case VERB_CHECK_INCREMENT:
						CheckIncrement(action, context);
						break;
					case VERB_CHECK_CONSTANT:
						CheckConstant(action, inputArgs);
						break;
					case VERB_COMPARE_VARIABLE:
						Compare(action, inputArgs);
						break;
                    case VERB_COMPARE_VARIABLE_LIST:
                        CompareList(action, inputArgs);
                        break;
					case VERB_EVALUATE_EXPRESSION:
						EvaluateExpression(action, inputArgs);
						break;
					case VERB_EXECUTETESTPOU:
						ExecuteTestPou(action, inputArgs, outputArgs, context);
                        break;
					default:
						throw new TestManager.Execution.UnknownTestExecutorVerbException(
							"Unknown command",
							action.Title,
							action.Command.Verb,
							Name
							);
				}
			}
			else
			{
				throw new TestManager.Execution.TestPreconditionsException("TestDriver is not enabled.");
			}

		}

		#region ITestRunner-Members

		/// <summary>
		/// Runner name reported in the unknown-verb and missing-entry exceptions thrown by this
		/// class.
		/// </summary>
		public string Name
		{
			get 
			{ 
				return "ElreVia.Monitoring";
			}
		}

		public string Description
		{
			get 
			{
                return "Provides testcase for monitoring devices and variables and forcing variables.";
			}
		}

		public string[] Verbs
		{
			get 
			{ 
				// The verb list depends on the activator, so when it is inactive the editor gets
				// an empty list.
				if (APActivator.Singleton.CheckForActiveActivator())
				{
					return new string[] 
					{ 
						VERB_WRITEVARIABLE,
						VERB_FORCEVARIABLE,
						VERB_UNFORCEACTIVEAPP,
						VERB_SIMPLEREAD,
						VERB_DEVICESTATE,
						VERB_APPLICATIONSTATE,
						VERB_CHECK_INCREMENT,
						VERB_CHECK_CONSTANT,
						VERB_COMPARE_VARIABLE,
						VERB_EVALUATE_EXPRESSION,
                        VERB_COMPARE_VARIABLE_LIST,
						VERB_EXECUTETESTPOU
	                };
				}
				else
				{
					return new string[0];
				}
			}
		}

		/// <summary>
		/// Returns no entry descriptions for any verb; settings are edited through the pages that
		/// CreateConfigPages builds instead.
		/// </summary>
		public TestManager.Execution.ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
		{
			return new TestManager.Execution.ITestConfigurationEntryDescription[0];
		}
		#endregion
		
		#region ITestCaseConfigurator-Members

		/// <summary>
		/// Builds one editor page per verb from the action. UnforceActiveApplication takes no
		/// settings and gets an empty array.
		/// </summary>
		public TestManager.Editor.ITestCaseConfiguratorPage[] CreateConfigPages(
			TestManager.Storage.ITestAction action)
		{
			if (APActivator.Singleton.CheckForActiveActivator())
			{

				// An unknown verb yields null here, while an inactive activator yields an empty
				// array, so the two cases give different results.
				switch (action.Command.Verb)
				{
					case VERB_WRITEVARIABLE:
						return new TestManager.Editor.ITestCaseConfiguratorPage[] { new WriteVariable(action) };
					case VERB_FORCEVARIABLE:
						return new TestManager.Editor.ITestCaseConfiguratorPage[] { new ForceVariable(action) };
					case VERB_UNFORCEACTIVEAPP:
						return new TestManager.Editor.ITestCaseConfiguratorPage[0];
					case VERB_SIMPLEREAD:
						return new TestManager.Editor.ITestCaseConfiguratorPage[] { new SimpleRead(action) };
					case VERB_DEVICESTATE:
						return new TestManager.Editor.ITestCaseConfiguratorPage[] { new DeviceState(action) };
					case VERB_APPLICATIONSTATE:
						return new TestManager.Editor.ITestCaseConfiguratorPage[] { new AppState(action) };
					case VERB_CHECK_INCREMENT:
						return new TestManager.Editor.ITestCaseConfiguratorPage[] { new CheckIncrement(action) };
					case VERB_CHECK_CONSTANT:
						return new TestManager.Editor.ITestCaseConfiguratorPage[] { new CheckConstant(action) };
					case VERB_COMPARE_VARIABLE:
						return new TestManager.Editor.ITestCaseConfiguratorPage[] { new CompareVariable(action) };
                    case VERB_COMPARE_VARIABLE_LIST:
                        return new TestManager.Editor.ITestCaseConfiguratorPage[] { new CompareVariableList(action) };
					case VERB_EVALUATE_EXPRESSION:
						return new TestManager.Editor.ITestCaseConfiguratorPage[] { new EvaluateExpression(action) };
					case VERB_EXECUTETESTPOU:
						return new TestManager.Editor.ITestCaseConfiguratorPage[] { new ConfigPages.ExecuteTestPou(action) };
					default:
						return null;

				}
			}
			else
			{
				return new TestManager.Editor.ITestCaseConfiguratorPage[0];
			}
		}
		#endregion

		#region private Methods
		/// <summary>
		/// Writes a configured value once to a variable of a logged-in application. Address,
		/// variable, value and online state are all checked before any watch is created, so bad
		/// configuration fails before anything is sent to the device.
		/// </summary>
		private void WriteVariable(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs)
		{
			CheckConfigurationEntry(action, VERB_WRITEVARIABLE, "WriteValue");
			CheckPreConditions();
			
			WriteVariableModel model = new WriteVariableModel();
			model.Load(TDMonitoringHelper.CreateDataWrapper(action), inputArgs);
		
			IConverterFromIEC conv = TDMonitoringHelper.GetConverterFromIEC();
			APEnvironment.MonitoringUtilities.CheckValidAddress(model.Variable);
			IVarRef varref = TDMonitoringHelper.CheckVariable(model.Variable);
			APEnvironment.MonitoringUtilities.CheckValidValue(varref, model.Value, varref.ApplicationGuid);
			TDMonitoringHelper.CheckOnlineState(varref);

			IOnlineVarRef		ovr = TDMonitoringHelper.CreateWatch(varref, model.Variable);
			
			try
			{
				object objValue = null;
			try
			{
				TypeClass typeClass;
				// The value text is first parsed as an IEC literal; if the converter throws, the
				// raw string itself becomes the prepared value.
				conv.GetLiteralValue(model.Value, out objValue, out typeClass);
			}
			catch
			{
				objValue = model.Value;
			}
				ovr.PreparedValue = objValue;

				// The write goes through the application that owns the variable, looked up by the
				// varref's application GUID.
				APEnvironment.OnlineMgr.GetApplication(varref.ApplicationGuid).WriteVariables(new IOnlineVarRef[] { ovr });
				
			}
			catch (TestManager.Execution.TestFailedException)
			{
				// Test failures pass through unchanged. Any other exception is rethrown with only
				// its message, so its type and stack trace are not kept.
				throw;
			}
			catch (Exception ex)
			{
				throw new TestManager.Execution.TestFailedException(ex.Message);
			}
			finally
			{
				// The watch is released on every path, including a failed write.
				ovr.Release();
			}
		}

		#region Method ForceVariable

		/// <summary>
		/// Forces, unforces, or unforces and restores one variable depending on ForceMode, which
		/// must be exactly force, unforce or unforceandrestore.
		/// </summary>
		private void ForceVariable(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs)
		{
			// check, if all required config entries for this test case type are present
			CheckConfigurationEntry(action, "ForceMode", "ForceValue", VERB_FORCEVARIABLE);
			CheckPreConditions();

			ForceVariableModel model = new ForceVariableModel();
			model.Load(TDMonitoringHelper.CreateDataWrapper(action), inputArgs);


			//
			// fetch the data that we need later and check it's validity
			//
			IConverterFromIEC conv = TDMonitoringHelper.GetConverterFromIEC();
			APEnvironment.MonitoringUtilities.CheckValidAddress(model.Variable);
			IVarRef varref = TDMonitoringHelper.CheckVariable(model.Variable);
			// The value is validated only in force mode; the two unforce modes ignore it.
			if (model.ForceMode == "force")
			{
				APEnvironment.MonitoringUtilities.CheckValidValue(varref, model.Value, varref.ApplicationGuid);
			}
			TDMonitoringHelper.CheckOnlineState(varref);

			//
			// create a watch and set prepared value according to force mode
			//
			IOnlineVarRef ovr = TDMonitoringHelper.CreateWatch(varref, model.Variable);
			
			try
			{
				// The application is looked up inside the try so that the watch is still released
				// if this lookup throws.
				IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(varref.ApplicationGuid);
				switch (model.ForceMode)
				{
					case "force":
						try
						{
							object objValue = null;
							try
							{
								TypeClass typeClass;
								// Same literal fallback as in WriteVariable: if IEC parsing
								// throws, the raw text is used as the prepared value.
								conv.GetLiteralValue(model.Value, out objValue, out typeClass);
							}
							catch
							{
								objValue = model.Value;
							}
							ovr.PreparedValue = objValue;

							app.ForceVariables(new IOnlineVarRef[] { ovr });

							// After ForceVariables, a prepared value that is still set counts as a
							// force that did not go through.
							if( ovr.PreparedValue != null )
							{
								throw new TestManager.Execution.TestFailedException( "Force failed for " + ovr.Expression.ToString() );
							}
						}
						catch( Exception ex )
						{
							// This catch also receives the failure thrown just above, as well as
							// any converter or force error, and rethrows each one as a new
							// TestFailedException with the same message.
							throw new TestManager.Execution.TestFailedException( ex.Message );
						}
						break;
					case "unforce":
						// The unforce modes send a marker from PreparedValues instead of a
						// literal, through the same ForceVariables call.
						ovr.PreparedValue = PreparedValues.Unforce;
						app.ForceVariables(new IOnlineVarRef[] { ovr });
						break;
					case "unforceandrestore":
						ovr.PreparedValue = PreparedValues.UnforceAndRestore;
						app.ForceVariables(new IOnlineVarRef[] { ovr });
						break;
					default:
						throw new TestManager.Execution.TestFailedException(
							"The value " + model.ForceMode + " is no valid setting for force mode.");
				}
			}
			finally
			{
				ovr.Release();
			}
		}
		#endregion

		/// <summary>
		/// Runs the online unforce-active-application batch command. The primary project must exist
		/// and its active application must be logged in.
		/// </summary>
		private void UnforceActiveApp(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs)
		{
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				throw new TestManager.Execution.TestPreconditionsException("No project loaded.");
			}
			IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(proj.ActiveApplication);
			if (app == null)
			{
				throw new TestManager.Execution.TestPreconditionsException("No active application.");
			}
			if (!app.IsLoggedIn)
			{
				throw new TestManager.Execution.TestPreconditionsException("Active application is not online.");
			}
			// The message service collects messages raised while the command runs. It is installed
			// just before the command, uninstalled in finally, and its Errors are read only after
			// it is uninstalled.
			UnexpectedMessageService messageService = UnexpectedMessageService.Create(APEnvironment.Engine);
			try
			{
				// install message service to find out about exceptions that might occur
				messageService.Install();

                // The command is looked up by its two-part path and run with no arguments.
                APEnvironment.Engine.CommandManager.GetBatchCommand(new string[] { "online", "unforceactiveapplication" }).ExecuteBatch(new string[0]);
			}
			catch (Exception ex)
			{
				throw new TestManager.Execution.TestFailedException("Failed to execute unforce active application command: " + ex.Message, ex);
			}
			finally
			{
				messageService.Uninstall();
			}
			// A command that returns normally still fails the test when any message was collected;
			// each message is appended after an HTML line break.
			if (messageService.Errors.Count > 0)
			{
				StringBuilder sb = new StringBuilder("Unexpected messages occurred: ");
				foreach (String err in messageService.Errors)
				{
					sb.AppendLine("<br />" + err);
				}
				throw new TestManager.Execution.TestFailedException("Unexpected messages occurred: " + sb);
			}
		}

		#region Method SimpleRead

		/// <summary>
		/// Reads one variable after an optional delay and checks its state, value and force status.
		/// It can wait up to a timeout for these to settle, and copies the value into an output
		/// argument when one is named.
		/// </summary>
		private void SimpleRead(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseOutputArguments outputArgs, TestManager.Execution.ITestCaseInputArguments inputArgs, TestManager.Execution.IExecutionContext context)
		{
			CheckConfigurationEntry(action, CFG_SREADCHECKFORCE, CFG_SREADDELAY, CFG_SREADVARIABLE, CFG_SREADVALUE);
			SimpleReadModel dataModel = new SimpleReadModel();
			dataModel.Load(TDMonitoringHelper.CreateDataWrapper(action));
			// Either an expected value or an output variable must be set; with neither, only state
			// and force status would be checked.
			if (dataModel.ExpectedValue.Equals(string.Empty) && dataModel.OutputParameter.Equals(string.Empty))
			{
				throw new TestManager.Execution.TestFailedException("It's not allowed to use an empty expected value without a defined output variable.");
			}
			IVarRef varref = null;
			IOnlineVarRef ovr = null;
			TestManagerException exOutCompareVariableValue;
			bool stateChangedAndAsExpected;

			CheckPreConditions();
			// Placeholders from inputArgs are substituted into the variable name, the delay and
			// the timeout before they are used.
			varref = TDMonitoringHelper.CheckVariable(APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(dataModel.Variable, inputArgs, CFG_SREADVARIABLE));
			TDMonitoringHelper.CheckOnlineState(varref);
			int iDelayTime = 0;
			string stDelay = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(dataModel.Delay, inputArgs, CFG_SREADDELAY);
			// An empty or blank delay means no delay. Non-numeric text fails as a configuration
			// error naming the entry. The timeout below is parsed by the same rule.
			if (stDelay.Trim() != string.Empty)
			{
				if (!Int32.TryParse(stDelay, out iDelayTime))
				{
					throw new TestManager.Execution.TestActionConfigurationEntryException("Invalid value for delay: " + stDelay, CFG_SREADDELAY);
				}
			}
			int iDeviceReadTimeout = 0;
			string stTimeout = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(dataModel.Timeout, inputArgs, CFG_SREADTIMEOUT);
			if (stTimeout.Trim() != string.Empty)
			{
				if (!Int32.TryParse(stTimeout, out iDeviceReadTimeout))
				{
					throw new TestManager.Execution.TestActionConfigurationEntryException("Invalid value for timeout: " + stTimeout, CFG_SREADTIMEOUT);
				}
			}
			try
			{
				// Creating the watch starts monitoring. A failure here is reported with the
				// model's variable text as it was before substitution.
				ovr = APEnvironment.OnlineMgr.CreateWatch(varref);
			}
			catch (Exception e)
			{
				throw new TestManager.Execution.TestFailedException("Failed to create an online varref for '" + dataModel.Variable + "': " + e.Message);
			}
			if (ovr == null)
			{
				throw new TestManager.Execution.TestFailedException("Unknown failure while monitoring.");
			}

			try
			{
				// The old IExecutionContext interface is used and now it doesn't
				// support the Wait functionality. This is needed if the GUI is
				// influenced during the testrun. Due to this fact, we have to use 
				// the new IExecutionContext4 interface, if possible.
				IExecutionContext4 execContext4 = context as IExecutionContext4;
				Debug.Assert(execContext4 != null, "Error in the application: IExecutionContext4 needed.");

				// Wait the configured delay time
				APEnvironment.TestExecutionHelper.Wait(iDelayTime, execContext4);				

				// Check if the monitored value must change or not
				if (iDeviceReadTimeout > 0)
				{
					// With a timeout, the wait is skipped when state and value already match.
					// Otherwise a Changed handler re-evaluates both on every update and sets a
					// flag that WaitForCondition polls. With timeout 0, the snapshot taken after
					// the delay is used as it is.
					if (ovr.State != dataModel.ExpectedState ||
						!CheckVariableValue(dataModel, ovr, out exOutCompareVariableValue))
					{
						stateChangedAndAsExpected = false;
						// The handler tests the captured watch ovr, not its parameter, and
						// overwrites exOutCompareVariableValue on each call; the final check below
						// recomputes it anyway.
						OnlineVarRefEventHandler eventHandler = delegate(IOnlineVarRef varRef)
						{
							if (ovr.State == dataModel.ExpectedState &&
								CheckVariableValue(dataModel, ovr, out exOutCompareVariableValue))
							{
								stateChangedAndAsExpected = true;
							}
						};
						ovr.Changed += eventHandler;
						try
						{
							int maxMilliSecondsToWait = iDeviceReadTimeout == 0 ? -1 : iDeviceReadTimeout;
							APEnvironment.TestExecutionHelper.WaitForCondition(maxMilliSecondsToWait, new Func<bool>(
								delegate { return stateChangedAndAsExpected; }), execContext4);
						}
						finally
						{
							// Unsubscribing in finally keeps the handler from outliving this call
							// when the wait throws.
							ovr.Changed -= eventHandler;
						}
					}
				}

				// State is checked on its own here because CheckVariableValue reports any non-Ok
				// state as a match.
				if (ovr.State != dataModel.ExpectedState)
				{
					throw new TestManager.Execution.TestFailedException(
						"State mismatch. Expected " + dataModel.ExpectedState.ToString() + " but current is " + ovr.State.ToString());
				}

				#region Store the value of the output parameter
				if (!dataModel.OutputParameter.Equals(string.Empty) && outputArgs.Contains(dataModel.OutputParameter))
				{
					// Put the value of the monitored output parameter to the outputArgs
					// This has to be done after waiting for device read timeout
					outputArgs[dataModel.OutputParameter].Value = ovr.Value.ToString();
				}
				#endregion

				#region Do the needed compare operations
				// The exception built by CheckVariableValue is thrown as returned, so its message
				// says whether the value, the force status or both failed.
				if (!CheckVariableValue(dataModel, ovr, out exOutCompareVariableValue))
				{
					throw exOutCompareVariableValue;
				}
				#endregion
			}
			finally
			{
				ovr.Release();
			}
		}

		/// <summary>
		/// Compares the watch's value and force status with the model. Mismatches are returned
		/// through ex rather than thrown, so the Changed handler can call this repeatedly; only an
		/// expected value that cannot be parsed as float or double throws. A non-Ok state returns
		/// true with ex null.
		/// </summary>
		private static bool CheckVariableValue(SimpleReadModel dataModel, IOnlineVarRef ovr, out TestManagerException ex)
		{
			// Check for expected value or empty expected value
			bool bValueIsEqualOrEmpty = false;

			// Check force status for CFG_SREADCHECKFORCE
			bool bForceStatusIsValid = false;

			// Without a valid value there is nothing to compare here.
			if (ovr.State != VarRefState.Ok)
			{
				ex = null;
				return true;
			}

			// Convert current value and expected value with different formats
			string stCurrentValue;
			// Float and double values are rendered with the round-trip R format in the invariant
			// culture. The configured text is parsed only to prove it is numeric; the match itself
			// is a string comparison. Example: 1.5f renders as 1.5, so 1.5 matches but 1.50 does
			// not, although both parse.
			if (ovr.Value is Single)
			{
				float fExpectedValue = 0f;
				if (!Single.TryParse(dataModel.ExpectedValue, NumberStyles.Float, CultureInfo.InvariantCulture,
					out fExpectedValue))
				{
					throw new TestManager.Execution.TestFailedException(
						"The configured expected value for {0} can't be converted to type float, the configured expected value is {1}. Please check the configured value.",
						ovr.Expression, dataModel.ExpectedValue);
				}
				stCurrentValue = string.Format(CultureInfo.InvariantCulture, "{0:R}", ovr.Value);
			}
			else if (ovr.Value is Double)
			{
				double dExpectedValue = 0;
				if (!Double.TryParse(dataModel.ExpectedValue, NumberStyles.Float, CultureInfo.InvariantCulture,
					out dExpectedValue))
				{
					throw new TestManager.Execution.TestFailedException(
						"The configured expected value for {0} can't be converted to type double, the configured expected value is {1}. Please check the configured value.",
						ovr.Expression, dataModel.ExpectedValue);
				}
				stCurrentValue = string.Format(CultureInfo.InvariantCulture, "{0:R}", ovr.Value);
			}
			else
			{
				// Other types are compared through ToString, so the expected text must match the
				// runtime rendering exactly, including case.
				stCurrentValue = ovr.Value.ToString();
			}

			// Convert BOOLEAN (TRUE, FALSE) in (1, 0) and vice versa
			string stCurrentValueBool = "";
			bool bValueIsBool = false;
			// For booleans, true or 1 maps to True and false or 0 maps to False (the words in any
			// case), matching bool.ToString. Example: expected 1 against a TRUE value compares
			// True with True and matches; any other text maps to an empty string.
			if (ovr.Value is Boolean)
			{
				bValueIsBool = true;
				if (dataModel.ExpectedValue.ToLower() == "true" || dataModel.ExpectedValue == "1")
				{
					stCurrentValueBool = "True";
				}
				if (dataModel.ExpectedValue.ToLower() == "false" || dataModel.ExpectedValue == "0")
				{
					stCurrentValueBool = "False";
				}
			}

			// Empty expected value means, no compare operation!
			if (dataModel.ExpectedValue.Equals( string.Empty ))
			{
				bValueIsEqualOrEmpty = true;
			}
			else if (stCurrentValue.Equals(dataModel.ExpectedValue))
			{
				bValueIsEqualOrEmpty = true;
			}
			else if (bValueIsBool && stCurrentValue.Equals(stCurrentValueBool))
			{
				bValueIsEqualOrEmpty = true;
			}

			// Compare the state of the variable forcing
			if (dataModel.CheckForce.Equals("1"))	// Must be forced
			{
				if (ovr.Forced)
				{
					bForceStatusIsValid = true;
				}
			}
			else if (dataModel.CheckForce.Equals("2"))	// Must be not forced
			{
				if (!ovr.Forced)
				{
					bForceStatusIsValid = true;
				}
			}
			else
			{
				bForceStatusIsValid = true;
			}

			// Force check and comparison of values are not ok
			if (!bValueIsEqualOrEmpty && !bForceStatusIsValid)
			{
				string stExceptionMessage = "";
				if (bValueIsBool)
				{
					// For booleans, the message shows the mapped True or False rather than the
					// configured text.
					stExceptionMessage = "Values are not equal, the current value is " + 
						stCurrentValue + ", but the expected value is " + stCurrentValueBool + ".";
				}
				else
				{
					stExceptionMessage = "Values are not equal, the current value is " +
						stCurrentValue + ", but the expected value is " + dataModel.ExpectedValue + ".";
				}

				if (dataModel.CheckForce.Equals("1"))	// Must be forced
				{
					stExceptionMessage += " The variable is not forced.";
				}
				else if (dataModel.CheckForce.Equals("2"))	// Must be not forced
				{
					stExceptionMessage += " The variable is forced.";
				}
				ex = new TestManager.Execution.TestFailedException(stExceptionMessage);
				return false;
			}
			// Force check not ok
			if (!bForceStatusIsValid)
			{
				string stExceptionMessage = "";
				if (dataModel.CheckForce.Equals("1"))	// Must be forced
				{
					stExceptionMessage += " The variable is not forced.";
				}
				else if (dataModel.CheckForce.Equals("2"))	// Must be not forced
				{
					stExceptionMessage += " The variable is forced.";
				}
				// The force-only message begins with a space because its text is appended to an
				// empty string.
				ex = new TestManager.Execution.TestFailedException(stExceptionMessage);
				return false;
			}
			// Comparison of value not ok
			if (!bValueIsEqualOrEmpty)
			{
				if (bValueIsBool)
				{
					ex = new TestManager.Execution.TestFailedException(
						"Values are not equal, the current value is " + stCurrentValue + ", but the expected value is " + stCurrentValueBool + ".");
				}
				else
				{
					ex = new TestManager.Execution.TestFailedException(
						"The expected value of {0} is not equal to the current value. The current value is {1}, the compare value is {2}.",
						ovr.Expression, stCurrentValue.ToString(), dataModel.ExpectedValue);
				}
				return false;
			}

			ex = null;
			return true;
		}

		#endregion

		#region Method DeviceState
		/// <summary>
		/// Polls the runtime information of one device until the module on the configured connector
		/// shows the desired combination of states, or until the configured timeout passes.
		/// </summary>
		private void DeviceState(TestManager.Storage.ITestAction action)
		{
			CheckConfigurationEntry(action, CFG_DEVICEBUSERROR, CFG_DEVICECONNECTOR, CFG_DEVICEDIAGNOSIS,
				CFG_DEVICEMODULEERROR, CFG_DEVICEMODULENOTRUNNING, CFG_DEVICENAME, CFG_DEVICENOCONFIG,
				CFG_DEVICENODRIVER, CFG_DEVICENOMODULE, CFG_DEVICERUNNING);
			CheckPreConditions();
			bool bConnectorIdWasFound = false;
			// PrimaryProject is dereferenced right after CheckPreConditions has confirmed that it
			// exists.
			int iPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			DeviceStateModel dataModel = new DeviceStateModel();
			dataModel.Load(TDMonitoringHelper.CreateDataWrapper(action));

			IMetaObjectStub device = TDMonitoringHelper.FindDeviceObject(dataModel.Device);
			if (device == null)
			{
				throw new TestManager.Execution.TestFailedException(
					"Device " + dataModel.Device + " not found in the project.");
			}
			// Despite its name, startTime is the deadline: now plus the configured timeout in
			// milliseconds.
			DateTime startTime = DateTime.Now + TimeSpan.FromMilliseconds(dataModel.Timeout);
			// Each pass fetches fresh runtime information. The loop ends only by returning on
			// success or by throwing.
			while (true)
			{
				IModuleRuntimeInfo[] runtimeInfo = APEnvironment.DeviceController.GetDeviceInfo(
					iPrimaryProjectHandle, device.ObjectGuid);
				DateTime currentTime = DateTime.Now;
				foreach (IModuleRuntimeInfo info in runtimeInfo)
				{
					// The module is chosen by comparing the text of its connector ID with the
					// configured connector string; other modules in the array are skipped.
					if (info.ConnectorId.ToString().Equals(action.Configuration[CFG_DEVICECONNECTOR].Value))
					{
						bConnectorIdWasFound = true;
						bool bTestFailedByMismatch = false;
						bool bHasNoDriverError = false;
						bool bHasNoModuleError = false;
						bool bHasNoConfigError = false;
						bool bHasModuleError = false;
						bool bHasBusError = false;
						bool bHasDiagnosisAvailableStatus = false;
						bool bHasModuleNotRunningError = false;
						bool bIsRunning = false;

						string stErrorMessages = "The following states are not as desired: ";
						int iStringsWritten = 0;

						System.Diagnostics.Trace.WriteLine("*******" + System.DateTime.Now.ToString() + " " + info.StatusAvailable.ToString() );
						// A missing status is retried until the deadline and fails after it.
						if (!info.StatusAvailable)
						{
							if (currentTime <= startTime)
							{
								// No state information. Wait until the given timeout and try again ..
								break;
							}
							throw new TestManager.Execution.TestFailedException("No status available.");
						}
					
						// The first four flags are set when their status bit is clear, the next
						// three when their bit is set. bIsRunning is true only when none of the
						// seven flags is set.
						if ((info.Status & RuntimeStatus.NoDriver) == 0)
						{
							bHasNoDriverError = true;
						}
						if ((info.Status & RuntimeStatus.NoModule) == 0)
						{
							bHasNoModuleError = true;
						}
						if ((info.Status & RuntimeStatus.NoConfiguration) == 0)
						{
							bHasNoConfigError = true;
						}
						if ((info.Status & RuntimeStatus.ModuleNotRunning) == 0)
						{
							bHasModuleNotRunningError = true;
						}
						if ((info.Status & RuntimeStatus.HasBusError) == RuntimeStatus.HasBusError)
						{
							bHasBusError = true;
						}
						if ((info.Status & RuntimeStatus.HasModuleError) == RuntimeStatus.HasModuleError)
						{
							bHasModuleError = true;
						}
						if ((info.Status & RuntimeStatus.HasDiagnosisStatus) == RuntimeStatus.HasDiagnosisStatus)
						{
							bHasDiagnosisAvailableStatus = true;
						}
						if (!bHasNoDriverError &&
							!bHasNoModuleError &&
							!bHasNoConfigError &&
							!bHasModuleError &&
							!bHasBusError &&
							!bHasDiagnosisAvailableStatus &&
							!bHasModuleNotRunningError)
						{
							bIsRunning = true;
						}

						// Each configured expectation is compared with its flag, and every
						// mismatch adds a phrase. Example: StateBusError 0 with the bus-error bit
						// set and StateModuleError 0 with the module-error bit set give 'The
						// following states are not as desired: Bus has an error, module has an
						// error.'
						if (CheckDeviceStateMissmatch(dataModel.StateNoDriver, bHasNoDriverError))
						{
							bTestFailedByMismatch = true;
							stErrorMessages += SelectErrorMessage(iStringsWritten, bHasNoDriverError, "No driver found", "The driver was found");
							iStringsWritten++;
						}
						if (CheckDeviceStateMissmatch(dataModel.StateNoModule, bHasNoModuleError))
						{
							bTestFailedByMismatch = true;
							stErrorMessages += SelectErrorMessage(iStringsWritten, bHasNoModuleError, "Module not found", "The module was found");
							iStringsWritten++;
						}
						if (CheckDeviceStateMissmatch(dataModel.StateNoConfig, bHasNoConfigError))
						{
							bTestFailedByMismatch = true;
							stErrorMessages += SelectErrorMessage(iStringsWritten, bHasNoConfigError, "Module not configured", "The module is configured");
							iStringsWritten++;
						}
						if (CheckDeviceStateMissmatch(dataModel.StateModuleNotRunning, bHasModuleNotRunningError))
						{
							bTestFailedByMismatch = true;
							stErrorMessages += SelectErrorMessage(iStringsWritten, bHasModuleNotRunningError, "Module not running", "The module is configured");
							iStringsWritten++;
						}
						if (CheckDeviceStateMissmatch(dataModel.StateBusError, bHasBusError))
						{
							bTestFailedByMismatch = true;
							stErrorMessages += SelectErrorMessage(iStringsWritten, bHasBusError,  "Bus has an error", "Bus has no error");
							iStringsWritten++;
						}
						if (CheckDeviceStateMissmatch(dataModel.StateModuleError, bHasModuleError))
						{
							bTestFailedByMismatch = true;
							stErrorMessages += SelectErrorMessage(iStringsWritten, bHasModuleError, "Module has an error", "Module has no error");
							iStringsWritten++;
						}
						if (CheckDeviceStateMissmatch(dataModel.StateDiagnosis, bHasDiagnosisAvailableStatus))
						{
							bTestFailedByMismatch = true;
							stErrorMessages += SelectErrorMessage(iStringsWritten, bHasDiagnosisAvailableStatus, "Diagnosis available", "No diagnosis available");
							iStringsWritten++;
						}
						if (CheckDeviceStateMissmatch(dataModel.StateRunning, bIsRunning))
						{
							bTestFailedByMismatch = true;
							stErrorMessages += SelectErrorMessage(iStringsWritten, bIsRunning, "Device is running", "Device not running");
							iStringsWritten++;
						}

						// As soon as all states are as desired, stop this test and report success
						if (!bTestFailedByMismatch)
						{
							return;
						}
						else if (currentTime >= startTime)
						{
							stErrorMessages += ".";
							throw new TestManager.Execution.TestFailedException(stErrorMessages);
						}
						else
						{
							// A state does not match the desired one. Wait until the given timeout and try again ..
							break;
						}
					}
				}
				// An absent connector fails on the first pass without waiting for the timeout.
				if (!bConnectorIdWasFound)
				{
					throw new TestManager.Execution.TestFailedException("ConnectorID was not found in the device");
				}
				// Between polls the UI message queue is pumped for at most 50 ms, or for the whole
				// timeout when that is shorter; with a timeout of 0 the window is empty.
				DateTime waitUntil = currentTime + TimeSpan.FromMilliseconds(Math.Min(50,dataModel.Timeout));
				while (DateTime.Now <= waitUntil)
				{
					User32.WaitMessage();
					Application.DoEvents();
				}
			}
		}
		#endregion

		#region Method AppState
		/// <summary>
		/// Checks that a named application is online and in the configured run state. This happens
		/// after an optional delay and, where supported, after waiting for a fresh status update.
		/// </summary>
		private void AppState(TestManager.Storage.ITestAction action, TestManager.Execution.IExecutionContext context)
		{
			DateTime dtStartTestCase = DateTime.Now;

			CheckConfigurationEntry(action, CFG_APPLICATIONNAME, CFG_APPLICATIONSTATE, CFG_APPLICATIONSTATEDELAY);
			CheckPreConditions();

			// Delay before checking state, needed if the state of the 
			// application changes over a short time
			int iApplStateDelay = Convert.ToInt32(action.Configuration[CFG_APPLICATIONSTATEDELAY].Value);
			TimeSpan tsApplStateDelay = new TimeSpan(0, 0, 0, 0, iApplStateDelay);
			// Keeps the UI responsive by processing messages and sleeping 1 ms on each turn.
			while (tsApplStateDelay > new TimeSpan(DateTime.Now.Ticks - dtStartTestCase.Ticks))
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(1);
			}

			// An unknown name yields Guid.Empty, which fails the test before any online lookup.
			Guid applGuid = APEnvironment.LanguageModelManager.GetApplicationGuidByName(action.Configuration[CFG_APPLICATIONNAME].Value);
			if (applGuid.Equals(Guid.Empty))
			{
				throw new TestManager.Execution.TestFailedException("The application was not found.");
			}
			IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(applGuid);
			// A null app has no online state and is reported as not online.
			if (app == null || !app.IsLoggedIn)
			{
				throw new TestManager.Execution.TestFailedException("Application is not online.");
			}
			string stApplicationStateConfig = action.Configuration["ApplicationState"].Value;

			// Only applications that expose instrumentation get the freshness wait; other
			// applications are checked on whatever state they currently hold.
			IOnlineInstrumentationProvider instProv = app as IOnlineInstrumentationProvider;
			if (instProv != null)
			{
				// The last status-callback time is captured first. The state is used only after
				// this value changes within 1000 ms, so the check below reads a status that
				// arrived during the wait.
				DateTime dtPreviousChange = (DateTime)instProv.GetInstrumentedValue(OnlineInstrumentationType.LastStatusCallback, null);

				DateTime dtCurrentChange = dtPreviousChange;
				// UtcNow is used because WaitForChangeOfLastStatusCallback compares its deadline
				// with DateTime.UtcNow.
				DateTime dtEndTimeout = DateTime.UtcNow + TimeSpan.FromMilliseconds(1000);
				if (!WaitForChangeOfLastStatusCallback(instProv, dtEndTimeout, ref dtCurrentChange))
				{
					throw new TestManager.Execution.TestFailedException("The application state was not updated in the last {0} milliseconds. The last update was at {1}. The old application state is {2} instead of {3}.", 1000, dtPreviousChange.ToString(LASTSTATUSCALLBACK_FORMAT), app.ApplicationState.ToString(), stApplicationStateConfig);
				}
				// Both timestamps go into the report, which shows how long the status took to
				// refresh.
				context.ReportHelper.AddResultInformation(string.Format("<br/>Values of LastStatusCallback: Last={0} Current={1}<br/>", dtPreviousChange.ToString(LASTSTATUSCALLBACK_FORMAT), dtCurrentChange.ToString(LASTSTATUSCALLBACK_FORMAT)));
			}

			// Codes 1 to 5 each require one ApplicationState. Code 2 also requires bit value 32 of
			// OperatingState to be clear, while code 6 requires Stop with that bit set. Any other
			// code fails.
			switch (stApplicationStateConfig)
			{
				case "1":	// Run
					if (app.ApplicationState != ApplicationState.Run)
					{
						throw new TestManager.Execution.TestFailedException("Application is in state " + app.ApplicationState.ToString() + " instead of state run.");
					}
					break;
				case "2":	// Stop
					if (app.ApplicationState != ApplicationState.Stop)
					{
						throw new TestManager.Execution.TestFailedException("Application is in state " + app.ApplicationState.ToString() + " instead of state stop.");
					}
					if (((int)app.OperatingState & 32) == 32)
					{
						throw new TestManager.Execution.TestFailedException("Application is in state stop, but an exception occured.");
					}
					break;
				case "3":	// Halt
					if (app.ApplicationState != ApplicationState.HaltAtBreakpoint)
					{
						throw new TestManager.Execution.TestFailedException("Application is in state " + app.ApplicationState.ToString() + " instead of state halt on breakpoint.");
					}
					break;
				case "4":	// DebugStep
					if (app.ApplicationState != ApplicationState.DebugStep)
					{
						throw new TestManager.Execution.TestFailedException("Application is in state " + app.ApplicationState.ToString() + " instead of state debug step.");
					}
					break;
				case "5":	// SingleCycle
					if (app.ApplicationState != ApplicationState.SingleCycle)
					{
						throw new TestManager.Execution.TestFailedException("Application is in state " + app.ApplicationState.ToString() + " instead of state single cycle.");
					}
					break;
				case "6":	// HasException
					if (app.ApplicationState != ApplicationState.Stop)
					{
						throw new TestManager.Execution.TestFailedException("Application is in state " + app.ApplicationState.ToString() + " instead of state stop.");
					}
					if (((int)app.OperatingState & 32) != 32)
					{
						throw new TestManager.Execution.TestFailedException("Application is in state stop, but no exception occured.");
					}
					break;
				default:
					throw new TestManager.Execution.TestFailedException("Unknown desired application state.");
			}
		}
		#endregion

		#region Method CheckIncrement
		/// <summary>
		/// Delegates to a new CheckIncrementExecutor on every call, so nothing is kept between
		/// actions here.
		/// </summary>
		private void CheckIncrement(TestManager.Storage.ITestAction action, TestManager.Execution.IExecutionContext context)
		{
			CheckIncrementExecutor cheackIncrementExec = new CheckIncrementExecutor();
			cheackIncrementExec.CheckIncrement(action, context);
		}
		#endregion

		#region Method CheckConstant
		/// <summary>
		/// Reads a variable repeatedly and fails if its integer value differs between any two
		/// consecutive reads.
		/// </summary>
		private void CheckConstant(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs)
		{
			CheckConfigurationEntry(action, CFG_SREADDELAY, CFG_SREADVARIABLE, CFG_SCOUNTLOOPS);

			// The loop count is parsed before the project check, so a bad count fails even when no
			// project is loaded.
			int iCountLoops = DetermineCountLoops(action);

			CheckPreConditions();
			// Placeholders are substituted only in the variable name; the delay is read as stored
			// and must convert with Convert.ToInt32.
			IOnlineVarRef ovr = TDMonitoringHelper.CreateOnlineVarRef(APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(action.Configuration[CFG_SREADVARIABLE].Value, inputArgs, CFG_SREADVARIABLE));

			int iDelayTime = Convert.ToInt32(action.Configuration[CFG_SREADDELAY].Value);
			try
			{
				CheckConstant(ovr, iCountLoops, iDelayTime);
			}
			finally
			{
				ovr.Release();
			}
		}

		/// <summary>
		/// Runs iCountLoops rounds of wait-then-read; a count of 0 or less reads nothing and
		/// passes. Example: 3 loops with a delay of 100 read at about 100, 200 and 300 ms, and each
		/// later read is compared with the one before it.
		/// </summary>
		private void CheckConstant(IOnlineVarRef ovr, int iCountLoops, int iDelayTime)
		{
			DateTime dtStart = DateTime.Now;
			long lLastValue	= 0;
			long lCurrentValue = 0;

			for (int iLoop = 0; iLoop < iCountLoops; iLoop++)
			{
				dtStart = DateTime.Now;

				TimeSpan ts = new TimeSpan(0, 0, 0, 0, iDelayTime);
				// The delay restarts every round and keeps the UI responsive by processing
				// messages with 1 ms sleeps.
				while (ts > new TimeSpan(DateTime.Now.Ticks - dtStart.Ticks))
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(1);
				}

				// Every read must be in state Ok; a watch that has lost its value fails at once.
				if (ovr.State != VarRefState.Ok)
				{
					throw new TestManager.Execution.TestFailedException(
						string.Format("State mismatch. Expected {0} but current is {1}", VarRefState.Ok.ToString(), ovr.State.ToString()));
				}

				string stCurrentValue = ovr.Value.ToString();

				// Booleans are mapped to 0 and 1 so they go through the same integer comparison.
				// Other non-integer text, such as 1.5, fails in GetLongValue.
				if (stCurrentValue.ToLower() == "false")
				{
					stCurrentValue = "0";
				}
				if (stCurrentValue.ToLower() == "true")
				{
					stCurrentValue = "1";
				}

				lCurrentValue = GetLongValue(stCurrentValue);

				// The first read only sets the baseline.
				if (iLoop > 0 && lCurrentValue != lLastValue)
				{
					throw new TestManager.Execution.TestFailedException("Value of variable has been changed");
				}
				lLastValue = lCurrentValue;
			}
		}
		#endregion

		#region Method Compare
		/// <summary>
		/// Compares one variable with a configured value or range after a delay. The monitored
		/// value must have been refreshed after the action started.
		/// </summary>
		private void Compare(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs)
		{
			DateTime dtStartTestCase = DateTime.Now;

			CheckConfigurationEntry(action, CFG_COMPARE_VARIABLE, CFG_COMPARE_VALUE, CFG_COMPARE_DELAY, CFG_COMPARE_TYPE);

			IVarRef varref = null;
			IOnlineVarRef ovr = null;

			CheckPreConditions();
			ITestDataAccess iData = TDMonitoringHelper.CreateDataWrapper(action);
			// Variable, delay, value and end range are read with placeholder substitution; the
			// compare type is read as stored.
			string compareVariable = ModelBase.ReadStringSubstituted( iData, CFG_COMPARE_VARIABLE, CFG_COMPARE_VARIABLE, inputArgs);
			varref = TDMonitoringHelper.CheckVariable(compareVariable);
			TDMonitoringHelper.CheckOnlineState(varref);
			try
			{
				ovr = APEnvironment.OnlineMgr.CreateWatch(varref);
			}
			catch (Exception e)
			{
				throw new TestManager.Execution.TestFailedException("Failed to create an online varref for '" + compareVariable + "': " + e.Message);
			}


			try
			{
				// The delay counts from dtStartTestCase, so the time taken to create the watch is
				// part of it.
				int iDelayTime = Convert.ToInt32( ModelBase.ReadStringSubstituted( iData, CFG_COMPARE_DELAY, CFG_COMPARE_DELAY, inputArgs ) );
						
				TimeSpan ts = new TimeSpan( 0, 0, 0, 0, iDelayTime );
				while (ts > new TimeSpan(DateTime.Now.Ticks - dtStartTestCase.Ticks))
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(1);
				}

				if (ovr == null)
				{
					throw new TestManager.Execution.TestFailedException("Unknown failure while monitoring.");
				}

				string stCompareType = action.Configuration[CFG_COMPARE_TYPE].Value;
				string stCompareValue = ModelBase.ReadStringSubstituted( iData, CFG_COMPARE_VALUE, CFG_COMPARE_VALUE, inputArgs );
				string stEndRange = "";
				// The end range is read only for Range; otherwise an empty string is passed on and
				// not used.
				if (stCompareType == "Range")
				{
					stEndRange = ModelBase.ReadStringSubstituted( iData, CFG_COMPARE_ENDRANGE, CFG_COMPARE_ENDRANGE, inputArgs );
				}

				CompareVariable(ovr, stCompareType, stCompareValue, stEndRange, dtStartTestCase);
			}
			finally
			{
				// Release is skipped when CreateWatch returned null.
				if (ovr != null)
				{
					ovr.Release();
				}
			}
		}

		/// <summary>
		/// Converts the configured text to the runtime type of the watch value and hands the
		/// comparison to CompareValue. The branch is picked by the boxed value's type; only
		/// DateTime and Time integers use the IEC literal converter for the expected text.
		/// </summary>
		private static void CompareVariable( IOnlineVarRef ovr, string stCompareType, string stCompareValue, string stEndRange, DateTime dtStartTestCase )
		{
			// Parsed once at the start; the raw string is still used for the bool switch and the
			// Range tests below.
			CompareType stCompareTypeClass = CompareType.ParseFrom(stCompareType);
			if( ovr.State != VarRefState.Ok )
			{
				throw new TestManager.Execution.TestFailedException( "State mismatch for variable {0}. Expected {1} but current is {2}", ovr.Expression, VarRefState.Ok.ToString(), ovr.State.ToString() );
			}
			// A value whose timestamp is earlier than the action start was not refreshed during
			// the delay, and it fails even if it equals the expected value.
			if( ovr.Timestamp < dtStartTestCase )
			{
				throw new TestManager.Execution.TestFailedException( "The monitored value for variable {0} was not updated during the delay", ovr.Expression );
			}
			if( ovr.Value is bool )
			{
				bool bCompareValue = false;
				try
				{
					// Convert.ToBoolean accepts only True or False text, in any case; 1 or 0 raise
					// FormatException and fail the test.
					bCompareValue = Convert.ToBoolean( stCompareValue );
				}
				catch( FormatException fe )
				{
					throw new TestManager.Execution.TestFailedException( "The current value of {0} is of type bool, the expected value can't be converted to this type: {1}", ovr.Expression, fe.Message );
				}

				// Booleans support only = and <>, and the switch is on the raw string, so any
				// other spelling falls to the default branch.
				switch(stCompareType)
				{
					case "=":
						if (Convert.ToBoolean(ovr.Value) != bCompareValue)
						{
							throw new TestManager.Execution.TestFailedException(
								"The values of {0} are not equal, the expected value is {1}, but the current value is {2}.",
								ovr.Expression, bCompareValue.ToString(), ovr.Value.ToString());
						}
						break;
						
					case "<>":
						if (Convert.ToBoolean(ovr.Value) == bCompareValue)
						{
							throw new TestManager.Execution.TestFailedException(
								"The value for {0} should be different, but it matches. The current value is {1}.",
								ovr.Expression, ovr.Value.ToString());
						}
						break;
						
					default:
						throw new TestManager.Execution.TestFailedException(
							"The monitored variable {0} is of type bool and the compare type is '{1}'. Only the compare types = and <> are allowed for variables of type bool.",
							ovr.Expression, stCompareTypeClass);
				}
			}
			else if (ovr.Value is Byte || ovr.Value is SByte || ovr.Value is Int16 ||
					 ovr.Value is UInt16 || ovr.Value is Int32 || ovr.Value is UInt32 ||
					 ovr.Value is Int64)
			{
				// All signed integer types, and unsigned types up to 32 bits, fit in Int64, so
				// they share one comparison path.
				Int64 lCurrentValue = 0;
				Int64 lExpectedValue = 0;
				Int64 lEndRange = 0;
				try
				{
					lCurrentValue = Convert.ToInt64(ovr.Value);
				}
				catch (FormatException)
				{
					throw new TestManager.Execution.TestFailedException(
						"The current value of {0} can't be converted to type int64, the current value is {1}.",
						ovr.Expression, ovr.Value.ToString());
				}

				// DateTime and Time variables arrive as integers. The expected text is therefore
				// parsed as an IEC literal and must yield the same type class; for example, a Time
				// variable needs a Time literal such as T#5S.
				if (ovr.Expression.Type.Class == TypeClass.DateTime || ovr.Expression.Type.Class == TypeClass.Time)
				{
					IConverterFromIEC conv = APEnvironment.LanguageModelManager.GetConverterFromIEC();
					if (conv == null)
					{
						throw new TestManager.Execution.TestFailedException(
							"Conversion of reference value for {0} not possible: No converter found.", ovr.Expression);
					}

					try
					{
						object objCompareValue;
						TypeClass typeClass;
						conv.GetLiteralValue(stCompareValue, out objCompareValue, out typeClass);

						lExpectedValue = Convert.ToInt64(objCompareValue);
						if (typeClass != ovr.Expression.Type.Class)
						{
							throw new TestManager.Execution.TestFailedException("Expected reference value for {0} was of type {1}, but the current value is of type {2}.",
								ovr.Expression, typeClass, ovr.Expression.Type.Class);
						}
					}
					catch (FormatException)
					{
						throw new TestManager.Execution.TestFailedException(
							"The expected value for {0} can't be converted to type int64, the expected value is {1}.",
							ovr.Expression, stCompareValue);
					}

					if (stCompareType.Equals("Range"))
					{
						try
						{
							object objCompareValue;
							TypeClass typeClass;
							conv.GetLiteralValue( stEndRange, out objCompareValue, out typeClass );

							lEndRange = Convert.ToInt64(objCompareValue);
							if (typeClass != ovr.Expression.Type.Class)
							{
								throw new TestManager.Execution.TestFailedException("Expected end range value for {0} was of type {1}, but the current value is of type {2}.",
									ovr.Expression, typeClass, ovr.Expression.Type.Class);
							}
						}
						catch (FormatException)
						{
							throw new TestManager.Execution.TestFailedException(
								"The end value for {0} can't be converted to type int64, the expected value is {1}.",
								ovr.Expression, stEndRange);
						}
					}
				}
				else
				{
					try
					{
						// Plain integers use Convert.ToInt64 on the text, so text such as 5.0 or
						// an IEC literal like 16#FF fails here.
						lExpectedValue = Convert.ToInt64(stCompareValue);
					}
					catch (FormatException)
					{
						throw new TestManager.Execution.TestFailedException(
							"The expected value for {0} can't be converted to type int64, the expected value is {1}.",
							ovr.Expression, stCompareValue);
					}

					if (stCompareType.Equals("Range"))
					{
						try
						{
							lEndRange = Convert.ToInt64(stEndRange);
						}
						catch (FormatException)
						{
							throw new TestManager.Execution.TestFailedException(
								"The end range value for {0} can't be converted to type int64, the expected value is {1}.",
								ovr.Expression, stEndRange.ToString());
						}
					}
				}

				CompareValue<Int64>(ovr, stCompareTypeClass, lCurrentValue, lExpectedValue, lEndRange);
			}		
			else if (ovr.Value is UInt64)
			{
				// UInt64 has its own path because values above Int64.MaxValue would not fit the
				// shared Int64 comparison.
				UInt64 lCurrentValue = 0;
				UInt64 lExpectedValue = 0;
				UInt64 lEndRange = 0;
				try
				{
					lCurrentValue = Convert.ToUInt64(ovr.Value);
				}
				catch (FormatException)
				{
					throw new TestManager.Execution.TestFailedException(
						"The current value of {0} can't be converted to type uint64, the current value is {1}.",
						ovr.Expression, ovr.Value);
				}

				try
				{
					lExpectedValue = Convert.ToUInt64(stCompareValue);
				}
				catch (FormatException)
				{
					throw new TestManager.Execution.TestFailedException(
						"The expected of {0} value can't be converted to type uint64, the expected value is {1}.",
						ovr.Expression, stCompareValue);
				}

				if (stCompareType.Equals("Range"))
				{
					try
					{
						lEndRange = Convert.ToUInt64(stEndRange);
					}
					catch (FormatException)
					{
						throw new TestManager.Execution.TestFailedException(
							"The end range value of {0} can't be converted to type uint64, the end range value is {1}.",
							ovr.Expression, stEndRange);
					}
				}

				CompareValue<UInt64>(ovr, stCompareTypeClass, lCurrentValue, lExpectedValue, lEndRange);
			}
			else if (ovr.Value is Single)
			{
				float fCurrentValue = 0;
				float fExpectedValue = 0;
				float fEndRange = 0;

				// Float expected values go through the IEC literal converter; the comparison in
				// CompareValue is exact, with no tolerance.
				IConverterFromIEC conv = APEnvironment.LanguageModelManager.GetConverterFromIEC();
				if (conv == null)
				{
					throw new TestManager.Execution.TestFailedException(
						"Conversion of reference value for {0} not possible: No converter found.", ovr.Expression);
				}

				try
				{
					fCurrentValue = Convert.ToSingle(ovr.Value);
				}
				catch (FormatException)
				{
					throw new TestManager.Execution.TestFailedException(
						"The current value of {0} can't be converted to type float, the current value is {1}.",
						ovr.Expression, ovr.Value);
				}

				try
				{
					object objCompareValue;
					TypeClass typeClass;
					conv.GetLiteralValue(stCompareValue, out objCompareValue, out typeClass);

					fExpectedValue = Convert.ToSingle(objCompareValue);
				}
				catch (FormatException)
				{
					throw new TestManager.Execution.TestFailedException(
						"The configured expected value for {0} can't be converted to type float, the configured expected value is {1}. Please check the configured value.",
						ovr.Expression, stCompareValue);
				}

				if (stCompareType.Equals("Range"))
				{
					try
					{
						object objCompareValue;
						TypeClass typeClass;
						conv.GetLiteralValue( stEndRange, out objCompareValue, out typeClass );

						fEndRange = Convert.ToSingle(objCompareValue);
					}
					catch (FormatException)
					{
						throw new TestManager.Execution.TestFailedException(
							"The end range value of {0} can't be converted to type float, the end range value is {1}.",
							ovr.Expression, stEndRange);
					}
				}

				CompareValue<Single>(ovr, stCompareTypeClass, fCurrentValue, fExpectedValue, fEndRange);
			}
			else if (ovr.Value is Double)
			{
				double dCurrentValue = 0;
				double dExpectedValue = 0;
				double dEndRange = 0;

				IConverterFromIEC conv = APEnvironment.LanguageModelManager.GetConverterFromIEC();
				if (conv == null)
				{
					throw new TestManager.Execution.TestFailedException(
						"Conversion of reference value for {0} not possible: No converter found.", ovr.Expression);
				}

				try
				{
					dCurrentValue = Convert.ToDouble(ovr.Value);
				}
				catch (FormatException)
				{
					throw new TestManager.Execution.TestFailedException(
						"The current value of {0} can't be converted to type double, the current value is {1}.",
						ovr.Expression, ovr.Value);
				}

				try
				{
					object objCompareValue;
					TypeClass typeClass;
					conv.GetLiteralValue(stCompareValue, out objCompareValue, out typeClass);

					dExpectedValue = Convert.ToDouble(objCompareValue);
				}
				catch (FormatException)
				{
					throw new TestManager.Execution.TestFailedException(
						"The configured expected value for {0} can't be converted to type double, the configured expected value is {1}. Please check the configured value.",
						ovr.Expression, stCompareValue);
				}

				if (stCompareType.Equals("Range"))
				{
					try
					{
						object objCompareValue;
						TypeClass typeClass;
						conv.GetLiteralValue( stEndRange, out objCompareValue, out typeClass );

						dEndRange = Convert.ToDouble(objCompareValue, CultureInfo.InvariantCulture);
					}
					catch (FormatException)
					{
						throw new TestManager.Execution.TestFailedException(
							"The end range value of {0} can't be converted to type double, the end range value is {1}.",
							ovr.Expression, stEndRange);
					}
				}

				CompareValue<Double>(ovr, stCompareTypeClass, dCurrentValue, dExpectedValue, dEndRange);
			}
			else if (ovr.Value is string)
			{
				// Strings are compared with string.CompareTo, which is culture-sensitive, so < and
				// > follow culture collation order rather than character codes.
				CompareValue<string>(ovr, stCompareTypeClass, ovr.Value as string, stCompareValue, stEndRange);
			}
			else
			{
				// Any other runtime type is rejected with its declared type in the message.
				throw new TestManager.Execution.TestFailedException("Compare currently not implemented for variable {0} of type {1}.", ovr.Expression, ovr.Expression.Type);
			}
		}

		/// <summary>
		/// Applies one comparison to two converted values, with current as the left operand: Lower
		/// means current &lt; expected, HigherEqual means current &gt;= expected, and so on.
		/// </summary>
		private static void CompareValue<T>(IOnlineVarRef ovr, CompareType compareType, T lCurrentValue, T lExpectedValue, T lEndRange) where T : IComparable<T>
		{
			int currentToExpectedCompare = lCurrentValue.CompareTo(lExpectedValue);
			if (compareType == CompareType.Equal)
			{
				if (currentToExpectedCompare != 0)
				{
					// Floating values are printed in round-trip format, so two values that differ
					// only beyond default precision do not show as identical text in the message.
					if (lCurrentValue is float || lCurrentValue is double)
					{
						throw new TestManager.Execution.TestFailedException(
							"The expected value of {0} is not equal to the current value. The current value is {1}, the compare value is {2}.",
							ovr.Expression, string.Format(CultureInfo.InvariantCulture, "{0:R}", lCurrentValue), string.Format(CultureInfo.InvariantCulture, "{0:R}", lExpectedValue));
					}
					else
					{
						throw new TestManager.Execution.TestFailedException(
							"The expected value of {0} is not equal to the current value. The current value is {1}, the compare value is {2}.",
							ovr.Expression, lCurrentValue, lExpectedValue);
					}
				}
			}
			else if (compareType == CompareType.Lower)
			{
				if (currentToExpectedCompare >= 0)
				{
					throw new TestManager.Execution.TestFailedException(
						"The current value of {0} is not smaller than the compare value. The current value is {1}, the compare value is {2}.",
						ovr.Expression, lCurrentValue, lExpectedValue);
				}
			}
			else if (compareType == CompareType.Greater)
			{
				if (currentToExpectedCompare <= 0)
				{
					throw new TestManager.Execution.TestFailedException(
						"The current value of {0} is not larger than the compare value. The current value is {1}, the compare value is {2}.",
						ovr.Expression, lCurrentValue, lExpectedValue);
				}
			}
			else if (compareType == CompareType.Unequal)
			{
				if (currentToExpectedCompare == 0)
				{
					throw new TestManager.Execution.TestFailedException(
						"The current value of {0} is equal to the compare value. The current value is {1} but it should be different.",
						ovr.Expression, lCurrentValue);
				}
			}
			else if (compareType == CompareType.LowerEqual)
			{
				if (currentToExpectedCompare > 0)
				{
					throw new TestManager.Execution.TestFailedException(
						"The current value of {0} is not smaller than or equal to the compare value. The current value is {1}, the compare value is {2}.",
						ovr.Expression, lCurrentValue, lExpectedValue);
				}
			}
			else if (compareType == CompareType.HigherEqual)
			{
				if (currentToExpectedCompare < 0)
				{
					throw new TestManager.Execution.TestFailedException(
						"The current value of {0} is not greater than or equal tothan the compare value. The current value is {1}, the compare value is {2}.",
						ovr.Expression, lCurrentValue, lExpectedValue);
				}
			}
			else if (compareType == CompareType.Range)
			{
				// Range accepts a current value between the two bounds inclusive, in either order.
				// Example: bounds 10 and 20, or 20 and 10, both accept 10, 15 and 20 and reject
				// 21; equal bounds 7 and 7 accept only 7.
				int expectedToEndRangeCompare = lExpectedValue.CompareTo(lEndRange);
				int currentToEndRangeCompare = lCurrentValue.CompareTo(lEndRange);
				if (expectedToEndRangeCompare < 0
					&& (currentToExpectedCompare < 0 || currentToEndRangeCompare > 0)
					|| expectedToEndRangeCompare > 0
					&& (currentToExpectedCompare > 0 || currentToEndRangeCompare < 0)
					|| expectedToEndRangeCompare == 0
					&& (currentToExpectedCompare != 0 || currentToEndRangeCompare != 0))
				{
					throw new TestManager.Execution.TestFailedException(
						"The current value of {0} is not in the specifed range. The current value is {1}, the range is from {2} to {3}.",
						ovr.Expression, lCurrentValue, lExpectedValue, lEndRange);
				}
			}
			else
			{
				// The (string) cast uses CompareType's conversion to text for the message.
				throw new TestManager.Execution.TestFailedException(
					"Unkown compare type, valid compare types are =, <, >, <>, <=, >= and Range, but the current type is " + (string)compareType);
			}
		}


        #endregion
        #region Method CompareList
        /// <summary>
        /// Compares several variables, each with its own compare type and values, after one shared
        /// delay, and reports all failures together.
        /// </summary>
        private void CompareList(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs)
        {
            DateTime dtStartTestCase = DateTime.Now;
            // Only the delay key is checked here; the list itself is loaded by
            // CompareVariableListModel.
            CheckConfigurationEntry(action, CFG_COMPARE_DELAY);

            List<IVarRef> varrefs;
            List<IOnlineVarRef> ovrs;
            CheckPreConditions();
            CompareVariableListModel model = new CompareVariableListModel();
            model.Load(TDMonitoringHelper.CreateDataWrapper(action), inputArgs);
            varrefs = new List<IVarRef>( model.Count );
            ovrs = new List<IOnlineVarRef>( model.Count );
            try
            {
                // Watches are created inside the try, so those made before a failing entry are
                // still released in finally.
                PrepareVariables(model, varrefs, ovrs);
                int iDelayTime = Convert.ToInt32(model.CompareDelay);
                TimeSpan ts = new TimeSpan(0, 0, 0, 0, iDelayTime);
                // One delay for the whole list, counted from the action start and processing UI
                // messages while it runs.
                while (ts > new TimeSpan(DateTime.Now.Ticks - dtStartTestCase.Ticks))
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(1);
                }

                Debug.Assert(varrefs.Count == model.Count);
                Debug.Assert(varrefs.Count == ovrs.Count);
                List<TestFailedException> failedTests = new List<TestFailedException>();
                // Every entry is compared even after a failure, so the report lists all
                // mismatches. All entries share dtStartTestCase, so each value must have been
                // refreshed since the action began.
                for( int item = 0; item < varrefs.Count; item++ )
                {
                    IOnlineVarRef ovr = ovrs[ item ];
                    CompareVariableListNode node = model[item];
                    CompareType compareType = node.CompareType;
                    string compareValue = node.FirstValue;
                    string endRange = node.SecondValue;
                    try
                    {
                        CompareVariable(ovr, (string)compareType, compareValue, endRange, dtStartTestCase);
                    }
                    catch(TestManager.Execution.TestFailedException testFailed)
                    {
                        failedTests.Add(testFailed);
                    }
                }
                // A single failure is rethrown with its own message. Several failures are joined
                // one per line, with the first kept as the inner exception.
                if( failedTests.Count == 1 )
                {
                    throw new TestFailedException( failedTests[ 0 ].Message, failedTests[ 0 ] );
                }
                if( failedTests.Count > 0 )
                {
                    StringBuilder sb = new StringBuilder();
                    foreach( TestFailedException failed in failedTests )
                    {
                        sb.AppendLine( failed.Message );
                    }
                    throw new TestFailedException( sb.ToString(), failedTests[ 0 ] );
                }
            }
            finally
            {
                Exception relEx = null;
                string relName = null;
                // Each release has its own try, so one failing release does not leave later
                // watches unreleased; only the last release error is reported. An exception thrown
                // from this finally replaces any exception already leaving the try block.
                foreach( IOnlineVarRef ovr in ovrs )
                {
                    try
                    {
                        ovr.Release();
                    }
                    catch( Exception ex )
                    {
                        relEx = ex;
                        relName = String.Format( "{0}", ovr.Expression );
                    }
                }
                if( relEx != null )
                {
                    throw new TestFailedException( "Error releasing online varref {0}: {1}", relEx, relName, relEx.Message );
                }
            }
        }

        /// <summary>
        /// Resolves and watches each list entry in order, adding to both lists. A failure stops at
        /// that entry and leaves the earlier watches in ovrs for the caller to release.
        /// </summary>
        private static void PrepareVariables(CompareVariableListModel model, List<IVarRef> varrefs, List<IOnlineVarRef> ovrs)
        {
            foreach( CompareVariableListNode node in model )
            {
                string compVariable = node.Variable;
                IVarRef varref = TDMonitoringHelper.CheckVariable(compVariable);
                TDMonitoringHelper.CheckOnlineState(varref);
                varrefs.Add( varref );

                try
                {
                    IOnlineVarRef ovr = APEnvironment.OnlineMgr.CreateWatch(varref);
                    ovrs.Add( ovr );
                }
                catch( Exception e )
                {
                    throw new TestFailedException( "Failed to create an online varref for '" + compVariable + "': " + e.Message );
                }
            }
        }
        #endregion

		#region Method EvaluateExpression
		/// <summary>
		/// Evaluates an online expression and compares it to another expression. No output parameters will be changed and no variable will be written during the execution!
		/// </summary>
		private void EvaluateExpression(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs)
		{
			// create progress dialog in order to keep the GUI responsive
			IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();

			// The progress operation is finished in finally on every path; it also gets one line
			// per expression with the outcome.
			try
			{
				// Fetch the configuration
				TestManager.Storage.ITestActionConfigurationEntry configEntry = action.Configuration[CFG_EXPRESSION];	// Throws an exception if entry not exists!
				string expression = configEntry.Value;
				configEntry = action.Configuration[CFG_EFFECTIVE_VALUE];
				string effectiveValue = configEntry.Value;
				// An epsilon of 0 still lets exactly equal values pass, because Equals is checked
				// first; only unequal floating values are measured against the tolerance.
				string epsilon = "0.0"; // Default is '0.0'
				if( action.Configuration.Contains( CFG_EPSILON ) )
				{
					epsilon = action.Configuration[CFG_EPSILON].Value;
				}
				progress.NextTask(expression, 0, null);

				// Determine the right type for parsing the expression
				configEntry = action.Configuration[CFG_TYPE];			// Throws an exception if entry not exists!
				TypeClass typeClass = TypeClass.Unknown;
				string typeClassString = configEntry.Value.Trim();
				try
				{
					// Enum.Parse is case-sensitive here and also accepts numeric text; anything
					// else fails the test.
					typeClass = (TypeClass)Enum.Parse( typeof(TypeClass), typeClassString );
				}
				catch
				{
					// typeClassString cannot be parsed as enumeration type 'TypeClass'
					throw new TestManager.Execution.TestFailedException("Invalid TypeClass value specified: " + typeClassString);
				}

				// Determine instance path for parsing the expression
				string instancePath = null;
				configEntry = action.Configuration[CFG_POU_PATH];		// Throws an exception if entry not exists!
				// An empty instance path means both expressions are parsed against the active
				// application, with a null instance path.
				if( configEntry != null && !String.IsNullOrEmpty( configEntry.Value ) )
				{
					instancePath = configEntry.Value;
				}

				// Parse the expression
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				Guid applicationGuid = project.ActiveApplication;
				// Only the application GUID from ParseInstancePath is used. The remaining path it
				// returns is discarded, and the full instance path is still passed to Parse.
				if( !String.IsNullOrEmpty( instancePath ) )
				{
					// Retrieve the application from the instance path
					ParseInstancePath( instancePath, out applicationGuid );
					if( applicationGuid == Guid.Empty )
					{
						throw new TestManager.Execution.TestPreconditionsException( String.Format( "The instance path '{0}' is invalid because the path of an application is missing!", instancePath ) );
					}
				}
				IOnlineApplication application = APEnvironment.OnlineMgr.GetApplication( applicationGuid );
				if( application == null || !application.IsLoggedIn )
				{
					throw new TestManager.Execution.TestPreconditionsException( String.Format( "The application {0} must be logged in.", APEnvironment.ObjectMgr.GetDottedFullName( project.Handle, applicationGuid ) ) );
				}

				// Parse and evaluate both of the given expressions
				OnlineExpressionInterpreter.IOnlineExpressionInterpreter exprInterpreter = APEnvironment.OnlineExpressionInterpreter;
				OnlineExpressionInterpreter.IOnlineExpression expression1 = exprInterpreter.Parse( applicationGuid, instancePath, expression, typeClass );
				// Only the first expression is parsed with the configured type; the second is
				// parsed without one.
				OnlineExpressionInterpreter.IOnlineExpression expression2 = exprInterpreter.Parse( applicationGuid, instancePath, effectiveValue );
				// Start monitoring
				expression1.ResumeMonitoring();
				expression2.ResumeMonitoring();
				// Wait until message queue became empty or timeout occurres
				int iTimeOut = 0;
				// Waits at most 40 rounds, each processing messages and sleeping 10 ms (about 400
				// ms in all), for both expressions to reach state Ok.
				while( (expression1.State != VarRefState.Ok || expression2.State != VarRefState.Ok) && iTimeOut < 40 )
				{
					iTimeOut++;
					Application.DoEvents();
					Thread.Sleep( 10 );
				}
				// Check VarRef-State after waiting
				string sMessage = null;
				// On a bad state, both monitors are suspended before throwing, and the message
				// names the failing expression and its state.
				if( expression1.State != VarRefState.Ok )
				{
					expression1.SuspendMonitoring();
					expression2.SuspendMonitoring();
					sMessage = String.Format( "VarRefState of expression {0} is {1}", expression, expression1.State );
					progress.NextTask( expression + " ->" + sMessage, 0, null );
					throw new TestFailedException( sMessage );
				}
				else if( expression2.State != VarRefState.Ok )
				{
					expression1.SuspendMonitoring();
					expression2.SuspendMonitoring();
					sMessage = String.Format( "VarRefState of expression {0} is {1}", effectiveValue, expression2.State );
					progress.NextTask( expression + " ->" + sMessage, 0, null );
					throw new TestFailedException( sMessage );
				}

				// Compare the results
				object value1 = expression1.Value;
				object value2 = expression2.Value;
				TestFailedException ex = null;
				// With the same runtime type, Equals decides; if the values are unequal and
				// floating, their absolute difference may be up to epsilon. Example: 1.00 and 1.04
				// with epsilon 0,05 (comma accepted) differ by 0.04 and pass; with epsilon 0.01
				// they fail.
				if( value1.GetType() == value2.GetType() )
				{
					if( !value1.Equals( value2 ) )
					{
						if( value1 is Double || value1 is Single )
						{
							if( value2 is Double || value2 is Single )
							{
								// Check if the difference between the two values is smaller or equal the given epsilon
								double firstValueAsDouble = Convert.ToDouble( value1 );
								double secondValueAsDouble = Convert.ToDouble( value2 );
								double maxAcceptableDifference = Double.Parse( epsilon.Replace( ',', '.' ), CultureInfo.InvariantCulture );
								if( Math.Abs( firstValueAsDouble - secondValueAsDouble ) > maxAcceptableDifference )
								{
									ex = new TestFailedException( String.Format( "{0} == {1}? {2} != {3} occurred (Max. allowed delta is {4})", expression, effectiveValue, value1, value2, epsilon ) );
								}
							}
						}
						else
						{
							ex = new TestFailedException( String.Format( "{0} == {1}? {2} != {3} occurred", expression, effectiveValue, value1, value2 ) );
						}
					}
				}
				else
				{
					// Different runtime types fall back to comparing their ToString text, so an
					// Int16 1 and an Int32 1 match.
					if( !value1.ToString().Equals( value2.ToString() ) )
					{
						ex = new TestFailedException( String.Format( "{0} == {1}? {2} != {3} occurred", expression, effectiveValue, value1, value2 ) );
					}
				}

				// Monitoring of both expressions is suspended on the success and the failure path
				// before leaving.
				if( ex == null )
				{
					progress.NextTask( expression + " i.O.", 0, null );
					expression1.SuspendMonitoring();
					expression2.SuspendMonitoring();
				}
				else
				{
					progress.NextTask( expression + " ->" + ex.Message, 0, null );
					expression1.SuspendMonitoring();
					expression2.SuspendMonitoring();

					throw ex;
				}
			}
			finally
			{
				if( progress != null ) { progress.Finish(); }
			}
		}

		#endregion EvaluateExpression

		#region Method ExecuteTestPou
		/// <summary>
		/// Runs a test POU through a handshake on its instance variables. It sets xExecute and
		/// polls xDone and xError, aborts through xAbort and xAborted on timeout, then collects
		/// eError, sInfo and the output variables and resets xExecute.
		/// </summary>
		private void ExecuteTestPou(TestManager.Storage.ITestAction action, TestManager.Execution.ITestCaseInputArguments inputArgs, TestManager.Execution.ITestCaseOutputArguments outputArgs, TestManager.Execution.IExecutionContext context)
		{
			int iTimeout = 0;
			int iMonTimeout = 0;
			int iTICTimeout = 0;

			ExecuteTestPouModel model = new ExecuteTestPouModel( inputArgs );
			
			model.Load(TDMonitoringHelper.CreateDataWrapper(action));

			if (model.PouName == null)
			{
				throw new TestManager.Execution.MissingTestActionConfigurationEntryException("No Test POU given for execution", action.Title, model.CFG_POUNAME, action.Command.TestRunner);
			}

			try
			{
				// Both timeouts are in milliseconds. Unparsable text is reported as a missing
				// configuration entry for the timeout key.
				iTimeout = Convert.ToInt32(model.Timeout);
				iMonTimeout = Convert.ToInt32(model.MonitoringTimeout);
			}
			catch
			{
				throw new TestManager.Execution.MissingTestActionConfigurationEntryException("Value for the timeout is not an int", action.Title, model.CFG_TIMEOUT, action.Command.TestRunner);
			}

			IConverterFromIEC converter = APEnvironment.LanguageModelManager.GetConverterFromIEC();
			if (converter == null)
			{
				throw new TestFailedException("Conversion of values not possible.");
			}

			DateTime startTime = DateTime.Now;

			IVarRef varRefExecute = null;
			IVarRef varRefDone = null;
			IVarRef varRefErrorDone= null;
			IVarRef varRefInfo = null;
			IVarRef varRefError = null;
			IVarRef varRefUdiTimeout = null;			

			string pouName = model.PouName;

			string stInfo = "";
			string stError = "";
			string executeVarName = pouName + ".xExecute";
			string doneVarName = pouName + ".xDone";
			string errorVarName = pouName + ".xError";
			string infoVarName = pouName + ".sInfo";
			string eInfoVarName = pouName + ".eError";
			string udiTimeoutVarName = pouName + ".udiTimeout";
			// All handshake variables must resolve before anything is written, so a POU missing
			// one fails without being started.
			varRefExecute = TDMonitoringHelper.CheckVariable(executeVarName);
			varRefDone = TDMonitoringHelper.CheckVariable(doneVarName);
			varRefErrorDone = TDMonitoringHelper.CheckVariable(errorVarName);
			varRefInfo = TDMonitoringHelper.CheckVariable(infoVarName);
			varRefInfo = TDMonitoringHelper.CheckVariable(infoVarName);
			varRefError = TDMonitoringHelper.CheckVariable(eInfoVarName);
			varRefUdiTimeout = TDMonitoringHelper.CheckVariable(udiTimeoutVarName);

			// Get udiTimeout from POU if needed
			try
			{
				// udiTimeout is read and divided by 1000, and any read or conversion error leaves
				// iTICTimeout at 0, which skips the check below. Example: udiTimeout 5000000 gives
				// 5000, which fails against an action timeout of 3000.
				iTICTimeout = Convert.ToInt32( ReadStringVariable(varRefUdiTimeout, iMonTimeout, context) );
				iTICTimeout = iTICTimeout/1000;
			}
			catch
			{
			}

			if (iTICTimeout > 0 && iTICTimeout > iTimeout)
			{
				throw new TestFailedException(pouName + " not executed: POU has a greater udiTimeout (" + iTICTimeout.ToString() + " ms) than the Testaction (" + iTimeout.ToString() + " ms).");
			}

			try
			{

				// The old IExecutionContext interface is used and now it doesn't
				// support the LenghtyOFeration functionality. This is needed if the GUI is
				// influenced during the testrun. Due to this fact, we have to use 
				// the new IExecutionContext4 interface, if possible.
				IExecutionContext4 execContext4 = context as IExecutionContext4;
				Debug.Assert(execContext4 != null, "Error in the application: IExecutionContext4 needed.");

				bool bDone = false;
				bool bError = false;
				bool bAborted = false;

				// From here on xExecute is TRUE; both the timeout path and the normal path below
				// write it back to FALSE.
				WriteBoolVariable(varRefExecute, converter, true);

				// Polls every 50 ms through the execution context's Wait, reading both flags each
				// round until one is TRUE or the timeout is used up.
				while (RemainingTimeout(startTime, iTimeout) > 0 && !bDone && !bError)
				{
					APEnvironment.TestExecutionHelper.Wait(50, execContext4);

					bDone = ReadBoolVariable(varRefDone, converter, iMonTimeout, context);
					bError = ReadBoolVariable(varRefErrorDone, converter, iMonTimeout, context);
				}

				// The abort path is chosen by elapsed time alone. It always ends in an exception,
				// either aborted or abort failed, after xExecute and xAbort have been reset.
				if (RemainingTimeout(startTime, iTimeout) <= 0)
				{
					#region stop test pou by abort
					string abortVarName = pouName + ".xAbort";
					string abortedVarName = pouName + ".xAborted";
					IVarRef varRefAbort = TDMonitoringHelper.CheckVariable(abortVarName);
					IVarRef varRefAborted = TDMonitoringHelper.CheckVariable(abortedVarName);
					DateTime startAbortTime = DateTime.Now;

					WriteBoolVariable(varRefAbort, converter, true);

					// The abort gets its own window of the same length, counted from the moment
					// xAbort was written.
					while (RemainingTimeout(startAbortTime, iTimeout) > 0 && !bAborted)
					{
						APEnvironment.TestExecutionHelper.Wait(50, execContext4);

						bAborted = ReadBoolVariable(varRefAborted, converter, iMonTimeout, context);
					}

					WriteBoolVariable(varRefExecute, converter, false);        //reset execute
					WriteBoolVariable(varRefAbort, converter, false);          //reset abort

					if (RemainingTimeout(startAbortTime, iTimeout) <= 0)
					{
						throw new TestFailedException("Timeout: Aborting testcase '" + pouName + "' failed.");
					}
					else
					{
						if(bAborted == true)
						{
							throw new TestFailedException("Timeout: Testcase '" + pouName + "' aborted.");
						}
					}
                    #endregion 
				}

				try
				{
					// eError and sInfo are optional: read failures leave them empty. Non-empty
					// values get the Errorcode and Message prefixes.
					stError = ReadStringVariable(varRefError, iMonTimeout, context);
					if (stError != "")
						stError = "Errorcode: " + stError;
				}
				catch (TestFailedException)
				{
				}

				try
				{
					stInfo = ReadStringVariable(varRefInfo, iMonTimeout, context);
					if (stInfo != "")
						stInfo = "Message: '" + stInfo + "'";					
				}
				catch (TestFailedException)
				{
				}

				// Each output argument is filled from the POU member with the same name; a missing
				// or unreadable member fails the test.
				if (outputArgs.Count > 0)
				{
					//Need to extract output parameters if fb has some outputvars defined
					for (int k = 0; k < outputArgs.Count; k++)
					{
						string retvalVarName = pouName + "." + outputArgs[k].Name;
						try
						{
							IVarRef varRefRetval = TDMonitoringHelper.CheckVariable(retvalVarName);
							var returnvalue = ReadStringVariable(varRefRetval, iMonTimeout, context);
							outputArgs[k].Value = returnvalue;
						}
						catch
						{
							throw new TestFailedException("Output var '" + retvalVarName + "' does not exist.");
						}
					}
				}

				WriteBoolVariable(varRefExecute, converter, false);        //reset execute

				// An error result combines code and message, for example "Errorcode: 3; Message:
				// 'x'". With neither, a generic message naming the POU is used.
				if (bError == true)
				{
					string sTestProblem = "";
					if (stError != "")
					{
						sTestProblem = sTestProblem + stError + "; ";
					}
					if (stInfo != "")
					{
						sTestProblem += stInfo;
					}

					if (sTestProblem == "")
						sTestProblem = "Test of '" + pouName + "' failed.";

					throw new TestFailedException(sTestProblem);
				}

				// On success, only the info text is added to the report.
				if (context != null)
				{
					context.ReportHelper.AddResultInformation(stInfo);
				}

			}
			catch (TestFailedException)
			{
				// Test failures pass through; any other exception is wrapped with its message and
				// kept as the inner exception.
				throw;
			}
			catch (Exception e)
			{
				throw new TestFailedException(e.Message, e);
			}
		}
		#endregion

		#region local Methods

		/// <summary>
		/// Parses plain integer text with Int64.Parse; any failure, including overflow, becomes a
		/// test failure quoting the text.
		/// </summary>
		private long GetLongValue(string stValue)
		{
			long iValue = 0;
			try
			{
				iValue = Int64.Parse(stValue);
			}
			catch (Exception)
			{
				throw new TestManager.Execution.TestFailedException(string.Format("Value {0} of variable cannot be converted into an integer value", stValue));
			}
			return iValue;
		}

		/// <summary>
		/// A missing or non-integer loop count fails the action; the parsed value is not
		/// range-checked.
		/// </summary>
		private int DetermineCountLoops(TestManager.Storage.ITestAction action)
		{
			int iCount = 0;

			TestManager.Storage.ITestActionConfigurationEntry entry = action.Configuration[CFG_SCOUNTLOOPS];
			if (entry == null)
			{
				throw new TestManager.Execution.TestFailedException("No value for count loops specified");
			}

			try
			{
				iCount = Int32.Parse(entry.Value);
			}
			catch (Exception)
			{
				throw new TestManager.Execution.TestFailedException(string.Format("Value {0} cannot be converted into an integer value", entry.Value));
			}

			return iCount;
		}

		/// <summary>
		/// Shared by most handlers; it only checks that a primary project is loaded.
		/// </summary>
		private void CheckPreConditions()
		{
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				throw new TestManager.Execution.TestPreconditionsException("No project loaded.");
			}
		}

		/// <summary>
		/// Checks the keys in the given order and fails on the first one missing, naming that key
		/// and this runner.
		/// </summary>
		private void CheckConfigurationEntry(TestManager.Storage.ITestAction action, params string[] astConfigEntries)
		{
			foreach (string stConfigEntry in astConfigEntries)
			{
				if (!action.Configuration.Contains(stConfigEntry))
					throw new TestManager.Execution.MissingTestActionConfigurationEntryException(
						"Variable not defined", action.Title, stConfigEntry, Name);
			}
		}

		/// <summary>
		/// Tells whether the current flag is a mismatch for a target state: 1 ignores the flag, 0
		/// expects it false, 2 expects it true, and any other text fails. Example: target 0 with
		/// the flag true returns true.
		/// </summary>
		private bool CheckDeviceStateMissmatch(string stTargetState, bool bCurrentState)
		{
			// Ignore
			if (stTargetState.Equals("1"))
			{
				return false;
			}
			else if (stTargetState.Equals("0"))	// Expected status = false
			{
				return bCurrentState;
			}
			else if (stTargetState.Equals("2"))	// Expected status = true
			{
				return !bCurrentState;
			}
			else
			{
				throw new TestManager.Execution.TestFailedException("Invalid target state '" + stTargetState + "'");
			}
		}

		/// <summary>
		/// Builds one phrase of a device-state message: the first phrase keeps its case, and later
		/// phrases are lowercased and prefixed with a comma.
		/// </summary>
		private string SelectErrorMessage(int iStringsWritten, bool bCondition, string stConditionTrue, string stConditionFalse)
		{
			if (iStringsWritten == 0)
			{
				if (bCondition)
				{
					return stConditionTrue;
				}
				else
				{
					return stConditionFalse;
				}
			}
			else
			{
				if (bCondition)
				{
					return ", " + stConditionTrue.ToLower();
				}
				else
				{
					return ", " + stConditionFalse.ToLower();
				}
			}
		}

		/// <summary>
		/// Remaining milliseconds, which go negative once the timeout has passed. Example: a
		/// timeout of 5000 after 1200 ms returns 3800.
		/// </summary>
		private int RemainingTimeout(DateTime dtStart, int iTimeout)
		{
			TimeSpan tsRuntime = new TimeSpan(DateTime.Now.Ticks - dtStart.Ticks);
			// Returns the remaining timeout in milliseconds
			return iTimeout - Convert.ToInt32(tsRuntime.TotalMilliseconds);
		}

		/// <summary>
		/// Writes TRUE or FALSE by passing the text of bool.ToString through the IEC converter. It
		/// uses a short-lived watch released in finally, and any error becomes a test failure.
		/// </summary>
		private void WriteBoolVariable(IVarRef varref, IConverterFromIEC converter, bool bValue)
		{
			IOnlineVarRef ovr = TDMonitoringHelper.CreateWatch(varref, null);

			try
			{
				// Convert the given value to it's raw value and prepare the onlinevarref
				object objValue = null;
				TypeClass typeClass;
				converter.GetLiteralValue(bValue.ToString(), out objValue, out typeClass);
				ovr.PreparedValue = objValue;

				APEnvironment.OnlineMgr.GetApplication(varref.ApplicationGuid).WriteVariables(new IOnlineVarRef[] { ovr });
			}
			catch (Exception ex)
			{
				throw new TestManager.Execution.TestFailedException(ex.Message);
			}
			finally
			{
				ovr.Release();
			}
		}

		/// <summary>
		/// Returns a watch in state Ok, waiting up to iDeviceReadTimeout when monitoring has not
		/// delivered a value yet. The caller owns the returned watch and must release it.
		/// </summary>
		private IOnlineVarRef ReadVariable(IVarRef varref, int iDeviceReadTimeout, TestManager.Execution.IExecutionContext context)
		{
			IOnlineVarRef ovr = TDMonitoringHelper.CreateWatch(varref, null);
			try
			{
				// The old IExecutionContext interface is used and now it doesn't
				// support the Wait functionality. This is needed if the GUI is
				// influenced during the testrun. Due to this fact, we have to 
				// use the new IExecutionContext4 interface, if possible.
				IExecutionContext4 execContext4 = context as IExecutionContext4;
				Debug.Assert(execContext4 != null, "Error in the application: IExecutionContext4 needed.");

				// Check, if the variable has a valid value
				if (ovr.State != VarRefState.Ok)
				{
					bool stateChangedAndAsExpected = false;
					OnlineVarRefEventHandler eventHandler = delegate(IOnlineVarRef varRef)
					{
						if (ovr.State == VarRefState.Ok)
						{
							stateChangedAndAsExpected = true;
						}
					};
					ovr.Changed += eventHandler;
					
						// A timeout of 0 is passed to WaitForCondition as -1.
						int maxMilliSecondsToWait = iDeviceReadTimeout == 0 ? -1 : iDeviceReadTimeout;
						APEnvironment.TestExecutionHelper.WaitForCondition(maxMilliSecondsToWait, new Func<bool>(
							delegate { return stateChangedAndAsExpected; }), execContext4);

						ovr.Changed -= eventHandler;
						// The state is checked again after the wait, so a wait that ran out still
						// fails here.
						if (ovr.State != VarRefState.Ok)
						{
							throw new TestManager.Execution.TestFailedException(
								string.Format("State mismatch. Expected {0} but current is {1}", VarRefState.Ok.ToString(), ovr.State.ToString()));
						}
				}
			}
			catch (Exception ex)
			{
				// Every failure, including the state mismatch, is rewrapped with the full
				// exception text and the watch expression.
				throw new TestManager.Execution.TestFailedException("Read variable '" + varref.WatchExpression + "' failed: " + ex.ToString());
			}
			return ovr;
		}

		/// <summary>
		/// Like ReadStringVariable, reads the value as text before the watch from ReadVariable is
		/// released in finally.
		/// </summary>
		private bool ReadBoolVariable(IVarRef varref, IConverterFromIEC converter, int iDeviceReadTimeout, TestManager.Execution.IExecutionContext context)
		{
			bool bValue = false;
			IOnlineVarRef ovr = ReadVariable(varref, iDeviceReadTimeout, context);
			try
			{
				// The value's text goes through the IEC converter's GetBoolean.
				bValue = converter.GetBoolean(ovr.Value.ToString());
			}
			catch (Exception ex)
			{
				throw new TestManager.Execution.TestFailedException(ex.Message);
			}
			finally
			{
				ovr.Release();
			}
			return bValue;
		}

		private string ReadStringVariable(IVarRef varref, int iDeviceReadTimeout, TestManager.Execution.IExecutionContext context)
		{
			string stValue = "";
			IOnlineVarRef ovr = ReadVariable(varref, iDeviceReadTimeout, context);
			try
			{
				stValue = ovr.Value.ToString();
			}
			catch (Exception ex)
			{
				throw new TestManager.Execution.TestFailedException(ex.Message);
			}
			finally
			{
				ovr.Release();
			}
			return stValue;
		}

		/// <summary>
		/// Parses the instance path
		/// </summary>
		internal static string ParseInstancePath(string stInstancePath, out Guid applGuid )
		{
			// Finds the longest dotted prefix that names an application by dropping one trailing
			// segment at a time, and returns the rest. Example: for A.B.C.D it tries A.B.C, A.B,
			// then A; if A.B is an application, applGuid is its GUID and C.D is returned. With no
			// match, applGuid stays Empty and the whole path is returned.
			string[] sParameters = stInstancePath.Split(new Char[] { '.' });
			applGuid = Guid.Empty;
			int iNofParameters = sParameters.Length - 1;	// Start with the last dot position
			StringBuilder appName = null;
			while( Guid.Empty == applGuid && iNofParameters > 0 )
			{
				// Append parameters until application path is known
				appName = new StringBuilder();
				for( int iAppCount = 0; iAppCount < iNofParameters; iAppCount++ )
				{
					if( 0 < iAppCount )
					{
						appName.Append( "." );
					}
					appName.Append( sParameters[iAppCount] );
				}
				String sAppName = appName.ToString();
				applGuid = APEnvironment.LanguageModelManager.GetApplicationGuidByName( sAppName );
				if( Guid.Empty == applGuid )
				{
					iNofParameters--;
				}
				else
				{
					break;
				}
			}

			// Reuse the variable appName
			appName = new StringBuilder();
			bool bFirstSet = true;
			// Starts at the first segment after the application prefix, or at segment 0 when no
			// prefix was found.
			for( int iCount = iNofParameters; iCount < sParameters.Length; iCount++ )
			{
				if( !bFirstSet )
				{
					appName.Append( "." );
				}
				bFirstSet = false;
				appName.Append( sParameters[iCount] );
			}
			return appName.ToString();
		}

		/// <summary>
		/// Returns true and updates dtCurrentChange once the LastStatusCallback timestamp differs
		/// from the value passed in; returns false at endTime, which must be a UTC time.
		/// </summary>
		private bool WaitForChangeOfLastStatusCallback( IOnlineInstrumentationProvider instrProvider, DateTime endTime, ref DateTime dtCurrentChange )
		{
			DateTime dtPreviousChange = dtCurrentChange;
			// Process all pending events in event queue: It is very
			// unlikely but still possible that there is still an
			// event arrived, after the previous status has been checked.
			Application.DoEvents();
			DateTime dtCurrentValue = (DateTime)instrProvider.GetInstrumentedValue( OnlineInstrumentationType.LastStatusCallback, null );
			
			// The wait is entered only when the first read shows no change and the deadline has
			// not passed.
			if( DateTime.UtcNow <= endTime && dtPreviousChange == dtCurrentValue )
			{
				// Create Timer to update the app status continuously meanwhile
				// instead of continously calling 'GetInstrumentedValue( OnlineInstrumentationType.LastStatusCallback )'
				using( System.Windows.Forms.Timer tm = new System.Windows.Forms.Timer() )
				{
					tm.Interval = 50;	// let's estimate that max. 20 messages per second are received 
					// The WinForms timer raises Tick while DoEvents pumps messages, and its
					// messages also end WaitMessage, so the loop wakes and re-reads the timestamp
					// about every 50 ms.
					tm.Tick += delegate( object s, EventArgs e )
					{
						dtCurrentValue = (DateTime)instrProvider.GetInstrumentedValue( OnlineInstrumentationType.LastStatusCallback, null );
					};
					tm.Start();
					while( DateTime.UtcNow <= endTime && dtPreviousChange == dtCurrentValue )
					{
						User32.WaitMessage();
						Application.DoEvents();
					}
				}
			}

			// Check if change of value already occurred
			if( dtPreviousChange != dtCurrentValue )
			{
				dtCurrentChange = dtCurrentValue;
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion
		#endregion
		#endregion
	}
}
