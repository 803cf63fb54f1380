/*
 * Creates or reconfigures a named gateway from a test step's settings. The model supplies the
 * name, a driver and a list of typed parameters. Each parameter string is converted to its
 * declared type and stored in a fresh parameter set made by the driver. A missing gateway is added
 * only when AutoCreate is set; an existing one gets the driver GUID and the new set.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestDriverDevices;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
	class ConfigureGatewayExecutor : AbstractTestCaseExecutor
	{
		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			ConfigureGatewayModel config = new ConfigureGatewayModel();
			config.Load(new TestCaseData(action, inputArgs));

			// An empty name is reported as a missing configuration entry, naming the action title
			// and the GatewayName key.
			if (config.GatewayName == String.Empty)
				throw new MissingTestActionConfigurationEntryException("No gateway name configured", action.Title, "GatewayName",action.Command.TestRunner);

			IGateway gateway = APEnvironment.OnlineMgr.GetGateway(config.GatewayName);

			// If gateway does not exist
			if (gateway == null && !config.AutoCreate)
				throw new TestFailedException("No gateway with the given name exists");

			// The existence check comes first, so a missing gateway without AutoCreate is reported
			// before a missing driver.
			IGatewayDriver driver = config.GatewayDriver.Driver;

			if (driver == null)
				throw new TestFailedException("Gateway driver not found");

			// The gateway's parameters are replaced wholesale by this set, so values not listed in
			// the step come from CreateParams, not from the old configuration.
			IGatewayParams paramsIntMess = driver.CreateParams();

			foreach (GatewayParameter gatewayParam in config.GatewayParams)
			{
				paramsIntMess[gatewayParam.Id] = ConvertToGatewayValues(gatewayParam.ParamType, gatewayParam.Value, gatewayParam.Id);
			}

			// Create a new gateway
			if (gateway == null)
			{
				APEnvironment.OnlineMgr.AddGateway(config.GatewayName, driver.DriverGuid, paramsIntMess);
				return;
			}

			// Modify an existing gateway
			gateway.DriverGuid = driver.DriverGuid;
			// Assigning DriverParameters replaces the previous parameter object with the one built
			// above.
			gateway.DriverParameters = paramsIntMess;
		}

		/// <summary>
		/// Parses stValue into the .NET type matching the ParamType, e.g. UI2 with "65535" gives
		/// ushort 65535 and BOOL with "true" gives true. Only FormatException is turned into a
		/// message naming lParamId; an out-of-range value such as "70000" for UI2 throws
		/// OverflowException, which passes through.
		/// </summary>
		private object ConvertToGatewayValues(ParamType type, string stValue, long lParamId)
		{
			try
			{
				switch (type)
				{
					case ParamType.BOOL:
						return bool.Parse(stValue);

					case ParamType.BYTE:
						return byte.Parse(stValue);

					case ParamType.CHAR:
						// CHAR keeps only the first character, so "AB" gives 'A', and an empty
						// string throws IndexOutOfRangeException.
						return stValue[0];

					case ParamType.DOUBLE:
						return double.Parse(stValue);

					case ParamType.I2:
						return Int16.Parse(stValue);

					case ParamType.I4:
						return Int32.Parse(stValue);

					case ParamType.I8:
						return Int64.Parse(stValue);

					case ParamType.SBYTE:
						return sbyte.Parse(stValue);

					case ParamType.FLOAT:
						return float.Parse(stValue);

					case ParamType.STRING:
						return stValue;

					case ParamType.WSTRING:
						return stValue;

					case ParamType.UI2:
						return UInt16.Parse(stValue);

					case ParamType.UI4:
						return UInt32.Parse(stValue);

					case ParamType.UI8:
						return UInt64.Parse(stValue);

					default:
						throw new TestFailedException("Invalid parameter type");
				}
			}
			catch (System.FormatException)
			{
				throw new TestFailedException("Could not parse parameter value for parameter " + lParamId);
			}
		}
	}
}
