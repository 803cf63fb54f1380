/*
 * Updates the primary project's working copy to the head revision through the project services,
 * reporting to the common reporter.
 */
namespace PELTELOR.ElreVia.TestDriverSvn.TestActions {
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.SubversionIntegration;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Editor;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;

	internal class UpdateToHeadRevision : AbstractTestAction {

		/// <inheritdoc />
		internal override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context) {
			// Only the primary project is updated, and SvnDepth.Infinity makes the update recurse
			// through the whole tree.
			Common.ProjectServices.Update(new[] { Common.PrimaryProjectId }, Common.HeadRevision, SvnDepth.Infinity, false, Common.Reporter);
		}
	}
}
