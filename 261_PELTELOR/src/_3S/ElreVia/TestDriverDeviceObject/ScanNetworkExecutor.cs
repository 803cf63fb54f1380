/*
 * Scans the network behind a named gateway and checks the devices found against the list in the
 * step's model. An unknown gateway fails at once, and a scan error becomes a TestFailedException
 * with its message. Mode picks CheckExist, CheckDontExist or CheckMatch.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
	class ScanNetworkExecutor : AbstractTestCaseExecutor
	{
		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			ScanNetworkModel config = new ScanNetworkModel();
			config.Load(new TestCaseData(action)); // desired devices only provided in model, not in inputArgs

			IGateway gateway = APEnvironment.OnlineMgr.GetGateway(config.GatewayName);
			if (gateway == null)
				throw new TestFailedException("No configuration for gateway '" + config.GatewayName + "' found.");

			ScanNetworkHandler driver = new ScanNetworkHandler(gateway);

			try
			{
				driver.Scan();
			}
			catch (Exception ex)
			{
				throw new TestFailedException("Networkscan failed: " + ex.Message);
			}

			// An invalid mode is reported as a precondition error only after the scan has already
			// run.
			switch (config.Mode)
			{
				case ScanMode.Exist:
					driver.CheckExist(config.Devices);
					break;
				case ScanMode.DontExist:
					driver.CheckDontExist(config.Devices);
					break;
				case ScanMode.Match:
					driver.CheckMatch(config.Devices);
					break;
				default:
					throw new TestPreconditionsException("Invalid Scanmode");
			}
		}
	}
}
