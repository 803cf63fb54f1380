/*
 * Removes gateways as a test step: either every gateway from OnlineMgr.GetGateways, removed one by
 * one by GUID, or the single gateway named in the model. A removal error becomes a
 * TestFailedException naming the gateway and carrying the original message.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
	class DeleteGatewayExecutor : AbstractTestCaseExecutor
	{
		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			DeleteGatewayConfigModel config = new DeleteGatewayConfigModel();
			config.Load(new TestCaseData(action, inputArgs));

			if (config.RemoveAllGateways)
			{
				// Delete all gateways
				IList<IGateway> gateways = APEnvironment.OnlineMgr.GetGateways();
				// The first failing removal throws out of the loop, so gateways later in the list
				// stay in place.
				foreach (IGateway gateway in gateways)
				{
					try
					{
						APEnvironment.OnlineMgr.RemoveGateway(gateway.GatewayGuid);
					}
					catch (Exception ex)
					{
						throw new TestFailedException("Failed to delete gateway " + gateway.Name + ": " + ex.Message);
					}
				}
			}
			else
			{
				// Delete only one gateway
				try
				{
					APEnvironment.OnlineMgr.RemoveGateway(config.GatewayName);
				}
				catch (Exception ex)
				{
					throw new TestFailedException("Failed to delete gateway " + config.GatewayName + ": " + ex.Message);
				}
			}

		}
	}
}
