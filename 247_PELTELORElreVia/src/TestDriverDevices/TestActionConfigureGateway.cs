/*
 * Configures a named gateway from a test action by reading its gateway name, driver GUID,
 * auto-create flag and any number of numbered parameter entries, then either adding a new gateway
 * or overwriting the driver and parameters of an existing one. Execute first calls LoadParameters,
 * which uses GetParameterNames to collect every configuration entry starting with the parameter
 * prefix. It then asks the driver for a parameter set and fills it through ConvertToGatewayValues,
 * which turns each string into the type the parameter reports. ValidateConfiguration checks the
 * same entries without touching the online manager, handing each parameter value to
 * GatewayParameter.Validate through a multipart data access object.
 */
namespace PELTELOR.ElreVia.TestDriverDevices
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;
         
	/// <summary>
	/// implements test action configure gateway
	/// </summary>
	internal static class TestActionConfigureGateway
	{
		public const string VERB = "ConfigureGateway";
		public const string CFG_DRIVER_GUID = "DriverGuid";
		public const string CFG_AUTO_CREATE = "AutoCreate";
		/// <summary>
		/// CFG_PARAMETER_X is a prefix rather than a full name: an entry such as Param_12 carries
		/// one gateway parameter whose id is the number after the prefix.
		/// </summary>
		public const string CFG_PARAMETER_X = "Param_";


		/// <summary>
		/// The numbered parameter entries are described once, by their shared prefix, because any
		/// count of them may follow it.
		/// </summary>
		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]
											       {
												       APEnvironment.TestConfigurationFactory.CreateDescription("GatewayName", Strings.Description_CFG_GATEWAY_NAME),
												       APEnvironment.TestConfigurationFactory.CreateDescription(CFG_DRIVER_GUID, Strings.Description_CFG_DRIVER_GUID),
												       APEnvironment.TestConfigurationFactory.CreateDescription(CFG_AUTO_CREATE, Strings.Description_CFG_AUTO_CREATE),
												       APEnvironment.TestConfigurationFactory.CreateDescription(CFG_PARAMETER_X, Strings.Description_CFG_PARAMETER_X),
											       };

		public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			string stGatewayName = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "GatewayName", true, inputArgs);
			string stGuid = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_DRIVER_GUID, true, inputArgs);

			Guid guidDriver;
			// A driver GUID that does not parse fails the test before any gateway lookup, so
			// nothing is created or changed.
			if (!Guid.TryParse(stGuid, out guidDriver))
				throw new TestFailedException(Strings.Error_InvalidGuid, stGuid);
			bool bCreateGw = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, CFG_AUTO_CREATE, inputArgs);

			GatewayParameters parameters = new GatewayParameters();
			// Parameter values are read here as strings; they are converted to typed values only
			// at the loop below, after the driver is known.
			LoadParameters(action, inputArgs, parameters);

			IGateway gateway = APEnvironment.OnlineMgr.GetGateway(stGatewayName);
			// A missing gateway is an error only when auto-create is off; with it on, gateway
			// stays null and is added further down.
			if (gateway==null && !bCreateGw)
				throw new TestFailedException(Strings.Error_NoGatewayWithTheGivenNameExists);

			IGatewayDriver driver = APEnvironment.OnlineMgr.GetGatewayDriver(guidDriver);

			// The driver must exist in both branches, since it supplies the parameter set and the
			// GUID written into the gateway.
			if (driver==null)
				throw new TestFailedException(Strings.Error_GatewayDriverNotFound);

			// The parameter object comes from the driver, and each loaded parameter is written
			// into it by id with its converted value.
			IGatewayParams gwParams = driver.CreateParams();

			foreach (GatewayParameter param in parameters) 
			{
				gwParams[param.Id] = ConvertToGatewayValues(param.ParamType, param.Value, param.Id);
			}

			if (gateway==null)
			{
				APEnvironment.OnlineMgr.AddGateway(stGatewayName, driver.DriverGuid, gwParams);
			}
			else
			{
				// An existing gateway receives a freshly built parameter object holding only what
				// this action's entries and the driver's CreateParams produced, not a merge with
				// its previous values.
				gateway.DriverGuid = driver.DriverGuid;
				gateway.DriverParameters = gwParams;
			}
		}

		internal static void LoadParameters(ITestAction action, ITestCaseInputArguments inputArgs, GatewayParameters parameters)
		{
			// Clearing first keeps repeated loads into the same collection from accumulating
			// entries.
			parameters.Clear();
			foreach (string parameterName in GetParameterNames(action, CFG_PARAMETER_X))
			{
				long lId;
				// Only a suffix that parses as Int64 becomes a parameter: Param_12 gives id 12,
				// while Param_x or the bare prefix with an empty suffix is skipped without error.
				if (Int64.TryParse(parameterName.Substring(CFG_PARAMETER_X.Length), out lId))
					parameters.Add(new GatewayParameter(lId, APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, parameterName, true, inputArgs), parameters));
			}
		}

		/// <summary>
		/// determines all parameters "X" which are present in the given configuration of the test action
		/// </summary>
		/// <param name="action">the TAC</param>
		/// <param name="stPrefix">the prefix (below is "X") which will be searched</param>
		/// <returns>all parameters present X&lt;Number&gt;</returns>
		internal static IList<String> GetParameterNames (ITestAction action, string stPrefix)
		{
			List<String> lstElements = new List<String>();

			foreach (ITestActionConfigurationEntry entry in action.Configuration)
			{
				// The match is case-sensitive and entries are returned in configuration order; the
				// list is wrapped read-only so callers cannot change it.
				if (entry.Name.StartsWith(stPrefix)) 
					lstElements.Add(entry.Name);
			}
			return lstElements.AsReadOnly();
		}

		/// <summary>
		/// Converts a config param into compatible configuration type for gateway
		/// </summary>
		private static object ConvertToGatewayValues(ParamType type, string stValue, long lParamId)
		{
			try
			{
				switch (type)
				{
					case ParamType.PT_BOOL:
					    // Boolean.Parse accepts True or false in any letter case, and the numeric
					    // Parse calls use the current culture's number format.
					    return Boolean.Parse(stValue);
					case ParamType.PT_BYTE:
					    return Byte.Parse(stValue);
					case ParamType.PT_CHAR:
						// Only the first character is kept, so the value abc yields 'a'.
						return (char) stValue[0];
					case ParamType.PT_DOUBLE:
					    return Double.Parse(stValue);
					case ParamType.PT_INT16:
					    return Int16.Parse(stValue);
					case ParamType.PT_INT32:
					    return Int32.Parse(stValue);
					case ParamType.PT_INT64:
					    return Int64.Parse(stValue);
					case ParamType.PT_INT8:
					    return SByte.Parse(stValue);
					case ParamType.PT_FLOAT:
					    return Single.Parse(stValue);
					case ParamType.PT_CSTRING:
					    // Both string kinds pass through unchanged.
					    return stValue;
					case ParamType.PT_STRING:
					    return stValue;
					case ParamType.PT_UINT16:
					    return UInt16.Parse(stValue);
					case ParamType.PT_UINT32:
					    return UInt32.Parse(stValue);
					case ParamType.PT_UINT64:
					    return UInt64.Parse(stValue);
					default:
						throw new TestFailedException(Strings.Error_InvalidParameterType);
				}
			}
			catch (FormatException)
			{
				// The parameter id is appended to the message text, so a bad value for id 7 ends
				// in 7.
				throw new TestFailedException(Strings.Error_CouldNotParseParameterValueForParameter + lParamId);
			}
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

			// Every failed check adds a message and validation continues, so one call reports all
			// problems at once.
			List<PELTELOR.ElreVia.Core.Messages.IMessage> messages = new List<PELTELOR.ElreVia.Core.Messages.IMessage>();

			IConfigurationMessage message;

			// validate common configuration values
			if (!helper.ValidateStringParameterValue(action, "GatewayName", true, out message))
				messages.Add(message);
			
			// validate action specific configuration

			if (!helper.ValidateBoolParameterValue(action, CFG_AUTO_CREATE, out message))
				messages.Add(message);

			string stGuid;
			// The driver GUID is checked only as a string here; whether it parses as a GUID is
			// decided in Execute.
			if (!helper.ValidateStringParameterValue(action, CFG_DRIVER_GUID, true, out stGuid, out message))
				messages.Add(message);

			// token parameters

			IList<string> parameterNames = GetParameterNames(action, TestActionConfigureGateway.CFG_PARAMETER_X);

			// use MPDA to store temporary data
			var variableCheckObject = APEnvironment.CreateMultipartDataAccess();


			// Every name with the prefix is checked, including ones whose suffix LoadParameters
			// would skip. A value that passes the string check replaces the data in the shared
			// access object before GatewayParameter.Validate sees it.
			foreach (var parameterName in parameterNames)
			{
				string stValue;
				if (helper.ValidateStringParameterValue(action, parameterName, true, out stValue, out message))
				{
					variableCheckObject.SetData(stValue);
					GatewayParameter.Validate(parameterName, variableCheckObject, messages);
				}
				else
					messages.Add(message);
			}


			return messages;
		}
	}
}
