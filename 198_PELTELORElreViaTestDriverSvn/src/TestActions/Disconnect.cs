/*
 * Disconnects the primary project by passing its handle and the shared reporter to the project
 * services; the action has no parameters and overrides only Execute.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverSvn.TestActions
{
	internal class Disconnect : AbstractTestAction
	{
		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			Common.ProjectServices.DisconnectProject(Common.PrimaryProjectHandle, Common.Reporter);
		}
	}
}
