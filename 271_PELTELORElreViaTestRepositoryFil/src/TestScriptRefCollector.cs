/*
 * Walks a test report tree as a visitor and gathers each call node it reaches into a list,
 * descending into call sequences, every branch of a choose (ignored ones included), group
 * sequences, repeat cycles and the scripts of remote calls; test cases and actions add nothing.
 * CollectScriptReferences stores the report summary first so that an unrecognised element can
 * raise CannotSaveTestReportException carrying it. The list is never cleared, so it accumulates
 * across calls on the same instance.
 */
using PELTELOR.ElreVia.TestManager.Storage;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestRepositoryFileSystem
{
	internal class TestScriptRefCollector : ITestReportVisitor
	{
		internal void CollectScriptReferences(ITestReport report)
		{
			_summary = report.Summary;
			report.Details.Accept(this);
		}

		internal List<ITestReportCall> References =>
			_scripts;

		#region ITestReportVisitor Members

		public void Visit(ITestReportTestCase step)
		{
			//empty, references can only be scripts
		}

		public void Visit(ITestReportCall call)
		{
			// The call is recorded before its children, so the list is in pre-order and nested
			// calls follow their caller.
			_scripts.Add(call);

			foreach (ITestReportSequenceElement child in call.Sequence)
			{
				child.Accept(this);
			}
		}

		public void Visit(ITestReportChoose choose)
		{
			foreach (ITestReportBranch branch in choose.IgnoredBranchesBefore)
			{
				branch.Accept(this);
			}
			if (choose.ExecutedBranch != null)
			{
				choose.ExecutedBranch.Accept(this);
			}
			foreach (ITestReportBranch branch in choose.IgnoredBranchesAfter)
			{
				branch.Accept(this);
			}
		}

		public void Visit(ITestReportGroup group)
		{
			foreach (ITestReportTestCase testCase in group.Setup)
			{
				testCase.Accept(this);
			}
			foreach (ITestReportSequenceElement element in group.Sequence)
			{
				element.Accept(this);
			}
			foreach (ITestReportTestCase testCase in group.Teardown)
			{
				testCase.Accept(this);
			}
		}

		public void Visit(ITestReportRepeat repeat)
		{
			foreach (ITestReportCycle cycle in repeat.Cycles)
			{
				cycle.Accept(this);
			}
		}

		public void Visit(ITestReportBranch branch)
		{
			foreach (ITestReportSequenceElement child in branch.Sequence)
			{
				child.Accept(this);
			}
		}

		public void Visit(ITestReportCycle cycle)
		{
			foreach (ITestReportSequenceElement child in cycle.Sequence)
			{
				child.Accept(this);
			}
		}

		public void Visit(ITestReportAction action)
		{
			//empty, references can only be scripts
		}

		public void VisitElse(ITestReportAcceptor elem)
		{
			// A remote call contributes its remote script and, when present, its local script;
			// assign elements are skipped, and any other type aborts the save.
			if (elem is ITestReportRemoteCall)
			{
				ITestReportRemoteCall remoteCallAcceptor = (ITestReportRemoteCall)elem;
				remoteCallAcceptor.RemoteScript.Accept(this);
				if (remoteCallAcceptor.LocalScript != null)
				{
					remoteCallAcceptor.LocalScript.Accept(this);
				}
			}
			else if (!(elem is ITestReportAssign))
			{
				throw new CannotSaveTestReportException(Strings.Error_InternalErrorUnknownElementOfTheTestsequence + elem.GetType().FullName, _summary);
			}
		}
		#endregion
		private ITestReportSummary _summary;

		#region member-variables
		private List<ITestReportCall> _scripts = new List<ITestReportCall>();
		#endregion
	}
}
