/*
 * Removes gateways from the online manager, either all of them or one by name, depending on a
 * boolean entry. ValidateConfiguration checks the same entries and requires a gateway name only
 * when the flag is a literal false. Online manager failures become TestFailedException carrying
 * the gateway name and the original message.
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
	/// implements test action delete gateway
	/// </summary>
	internal static class TestActionDeleteGateway
	{
		public const string VERB = "DeleteGateway";
		public const string  CFG_REMOVEALL= "RemoveAllGateways";

		public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]
											       {
												       APEnvironment.TestConfigurationFactory.CreateDescription("GatewayName", Strings.Description_CFG_GATEWAY_NAME),
												       APEnvironment.TestConfigurationFactory.CreateDescription(CFG_REMOVEALL, Strings.Description_CFG_REMOVEALL),
                                            };

		public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
	
			// The flag is read first because it decides whether GatewayName is read at all; with
			// it true, the name entry is never consulted.
			bool bRemoveAll = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, CFG_REMOVEALL, inputArgs);
			
			string stGateWayName = null;
			if (!bRemoveAll)
			{
				stGateWayName = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "GatewayName", true, inputArgs);
			}
            if (bRemoveAll)
			{
				// Gateways are removed by GUID in turn, and the first failure ends the loop:
				// gateways already removed stay removed and later ones remain.
				foreach (IGateway gateway in APEnvironment.OnlineMgr.GetGateways())
				{
					try
					{
						APEnvironment.OnlineMgr.RemoveGateway(gateway.GatewayGuid);
					}
					catch (Exception e)
					{
						throw new TestFailedException(Strings.Error_FailedToDeleteGateway01, gateway.Name, e.Message);
					}
				}
			}
			else
			{
				try
				{
					// In single mode the gateway is removed by its name rather than by GUID.
					APEnvironment.OnlineMgr.RemoveGateway(stGateWayName);
				}
				catch (Exception e)
				{
					throw new TestFailedException(Strings.Error_FailedToDeleteGateway01, stGateWayName, e.Message);
				}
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

			List<PELTELOR.ElreVia.Core.Messages.IMessage> messages = new List<PELTELOR.ElreVia.Core.Messages.IMessage>();

			IConfigurationMessage message;

			// validate common configuration values

			// Delete all Gateways True?
			bool bRemoveAllDrivers;
			// When the raw flag text contains any character from Utilities.BRACKETS, GatewayName
			// is not checked, as also when the flag is true. Only a literal false requires a valid
			// gateway name, and a malformed flag adds its own message instead.
			if (helper.ValidateBoolParameterValue(action, CFG_REMOVEALL, out bRemoveAllDrivers, out message))    //syntax
			{
				if (helper.GetStringParameterValue(action, CFG_REMOVEALL, true).IndexOfAny(Utilities.BRACKETS) == -1
					&& !bRemoveAllDrivers
					&& !helper.ValidateStringParameterValue(action, "GatewayName", true, out message))    //check DriverName
						messages.Add(message);
			}
			else
				messages.Add(message);
		
			return messages;
		}
	}
}
