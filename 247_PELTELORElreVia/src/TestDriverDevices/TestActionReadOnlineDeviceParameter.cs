/*
 * Reads a device or connector parameter from the running device, waiting until its online
 * reference is valid. It can compare the value with an expected value and store it in an output
 * variable. Execute resolves the object by path and finds the data element by parameter id,
 * optional sub-element and connector id. It then creates an online reference and polls it through
 * WaitForState. Errors other than TestExecutionException are wrapped into TestFailedException with
 * the read-failure text prefixed to the original message.
 */
namespace PELTELOR.ElreVia.TestDriverDevices
{
	using System;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;
         
	/// <summary>
	/// implements test action read online device parameter.
	/// </summary>
	internal static class TestActionReadOnlineDeviceParameter
	{
		public const string VERB = "ReadOnlineDeviceParameter";

		#region Configuration Entry Definition

		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]
											       {
												       APEnvironment.TestConfigurationFactory.CreateDescription("DevicePath", Strings.Description_CFG_DEVICE_PATH),
												       APEnvironment.TestConfigurationFactory.CreateDescription("IsDeviceParameter", Strings.Description_CFG_IS_DEVICE_PARAMETER),
                                                       APEnvironment.TestConfigurationFactory.CreateDescription("ParamID", Strings.Description_CFG_PARAMETER_ID),
                                                       APEnvironment.TestConfigurationFactory.CreateDescription("SubElementID", Strings.Description_CFG_SUBELEMENT_ID),
                                                       APEnvironment.TestConfigurationFactory.CreateDescription("ConnectorID", Strings.Description_CFG_CONNECTOR_ID),
												       APEnvironment.TestConfigurationFactory.CreateDescription("Value", Strings.Description_CFG_PARAMETER_VALUE),
                                                       APEnvironment.TestConfigurationFactory.CreateDescription("Timeout", Strings.Description_CFG_TIMEOUT),
												       APEnvironment.TestConfigurationFactory.CreateDescription("OutputVar", Strings.Description_CFG_OUTPUT_VAR),
											       };
		#endregion

		public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			string stDevicePath = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "DevicePath", true, inputArgs);
			bool bIsDeviceParameter = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, "IsDeviceParameter", inputArgs);

			// The connector id is read only for connector parameters; device parameters use 0.
			int iConnectorId = 0;
			if (!bIsDeviceParameter)
				iConnectorId = APEnvironment.TestConfigurationHelper.GetIntParameterValue(action, "ConnectorID",false, inputArgs);
			
			string stParamID = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "ParamID", true, inputArgs);
			string stSubElementID = APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action, "SubElementID", inputArgs);

			string stValue = APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action, "Value", inputArgs);
			int iTimeout = APEnvironment.TestConfigurationHelper.GetIntParameterValue(action, "Timeout", true, true, inputArgs);

			string stOutputVariable = APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action, "OutputVar", inputArgs);

			try
			{
				// A path that resolves to nothing fails with the device-not-found message, which
				// is then handled by the catch blocks below.
				IObject deviceObject = TestActionBase.GetDeviceOrConnectorFromPath(stDevicePath, false);
				if (deviceObject != null)
				{
					IDataElement dataElement = TestActionBase.GetDataElement(deviceObject, stParamID, stSubElementID, iConnectorId, bIsDeviceParameter);

					IOnlineVarRef onlineRef = TestActionBase.CreateOnlineRef(dataElement);
					// A reference that is still not valid when Timeout milliseconds run out fails
					// the test as an online timeout.
					if (!WaitForState(onlineRef, VarRefState.RS_VALID, iTimeout))
						throw new TestFailedException(Strings.Error_OnlineTimeout);


					// The check compares the value's ToString text with the expected text, so a
					// value printing as 42 matches 42 but not 042; an empty Value entry skips the
					// check.
					if (!string.IsNullOrEmpty(stValue) && onlineRef.Value.ToString() != stValue)
					{
						throw new TestFailedException(Strings.Error_ValueMismatch, onlineRef.Value, stValue);
					}

					if (!string.IsNullOrEmpty(stOutputVariable))
					{
						// The value object itself is stored, not its text.
						outputArgs[stOutputVariable].Value = onlineRef.Value;						
					}


				}
				else throw new TestFailedException(string.Format(Strings.Error_DeviceNotExists, stDevicePath));
			}
			catch(TestManager.Execution.TestExecutionException e)  // Don't encapsulate in TestManager.Execution.TestExecutionException for better differentiation error
			{
				// TestExecutionException leaves unwrapped, so callers can tell it apart from the
				// wrapped read failures below.
				throw e;
			}
			catch (Exception ex)  
			{
				throw new TestFailedException(Strings.Error_FailedToReadTheDeviceParameter + ex.Message, ex);
			}	
		}

		/// <summary>
		/// Polls the reference about once per millisecond and pumps Windows Forms messages between
		/// checks. It returns true once the state is reached, throws when the reference reports not
		/// logged in, and returns false after the time runs out. A timeout of 2000 ms gives a
		/// window of 20,000,000 ticks. With a timeout of 0 the loop never runs and false is
		/// returned without any check.
		/// </summary>
		private static bool WaitForState(IOnlineVarRef onlineRef, VarRefState varRefState, int timeout)
		{
			long start = DateTime.Now.Ticks;
			long end = start;
			while (end < (start + timeout * TimeSpan.TicksPerMillisecond))
			{
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(1);
				if (onlineRef.State == varRefState)
					return true;
				if (onlineRef.State == VarRefState.RS_NOTLOGGEDIN)
					throw new TestFailedException(Strings.Error_NotLoggedIn);
				end = DateTime.Now.Ticks;
			}

			return false;
		}
	}
}
