/*
 * Resets the Position of the elements reachable from a test table object to 0 by walking the tree
 * as a visitor. The walk goes through test cases and groups, their initialization, forces and
 * invariants, steps with their durations, inputs and conditions, and the variable type mapping.
 * Once a position is 0, TestTableObject.AddElement assigns a fresh one from its unique id
 * generator, and RemoveElement skips the element.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestTableObject
{
	[TypeGuid("{69E27B69-2755-4F3C-B4A1-4F48A21AC244}")]
	public class ResetPositionWalker : ITestTableElementVisitor
	{
		/// <summary>
		/// The cast throws InvalidCastException if an element implements the interface but does not
		/// derive from TestTableElement.
		/// </summary>
		public void Visit(IConditionTestStepDuration condition)
		{
			((TestTableElement) condition).Position = 0;
			condition.Conditions.Accept(this);
		}

		public void Visit(IAssignmentList assigns)
		{
			((TestTableElement) assigns).Position = 0;
			foreach(IAssignment assign in assigns)
				assign.Accept(this);
		}

		public void Visit(ICheckEdge edge)
		{
			((TestTableElement) edge).Position = 0;
		}

		public void Visit(ICheckRange range)
		{
			((TestTableElement) range).Position = 0;
		}

		public void Visit(ICheckExpression expression)
		{
			((TestTableElement) expression).Position = 0;
		}

		public void Visit(ITestStep step)
		{
			((TestTableElement) step).Position = 0;
			// Duration is optional, but Inputs and Conditions are visited without a null check.
			if (step.Duration != null)
				step.Duration.Accept(this);
			step.Inputs.Accept(this);
			step.Conditions.Accept(this);
		}

		public void Visit(ITestCase testCase)
		{
			((TestTableElement) testCase).Position = 0;				
			VisitGlobal(testCase);
			testCase.Teststeps.Accept(this);
		}

		public void Visit(ITestTableObject tableObject)
		{			
			// The root's own Position is left unchanged; only its children and its type mapping
			// are reset.
			foreach(ITestCaseOrGroup child in tableObject)
				child.Accept(this);
			tableObject.VariableTypeMapping.Accept(this);
		}

		public void Visit(IVariableTypeMapping typeMapping)
		{
			((TestTableElement) typeMapping).Position = 0;
			foreach(IVariableType type in typeMapping)
				type.Accept(this);
		}

		public void Visit(IVariableType type)
		{
			((TestTableElement) type).Position = 0;
		}

		public void Visit(ITestCaseGroup group)
		{
			((TestTableElement) group).Position = 0;
			VisitGlobal(group);
			foreach(ITestCaseOrGroup child in group)
				child.Accept(this);
		}

		public void Visit(ITestSteps steps)
		{
			((TestTableElement) steps).Position = 0;
			foreach(ITestStep step in steps)
				step.Accept(this);
		}

		public void Visit(ICheckList checks)
		{
			((TestTableElement) checks).Position = 0;
			foreach(ICheck check in checks)
				check.Accept(this);
		}

		public void Visit(ICheckLinear linear)
		{
			((TestTableElement) linear).Position = 0;
		}

		public void Visit(ICheckRamp ramp)
		{
			((TestTableElement) ramp).Position = 0;
		}

		public void Visit(ICheckValue value)
		{
			((TestTableElement) value).Position = 0;
		}

		public void Visit(IAssignment assign)
		{
			((TestTableElement) assign).Position = 0;
		}

		public void Visit(ITimeSpanTestStepDuration timespan)
		{
			((TestTableElement) timespan).Position = 0;
		}

		public void Visit(IRepeatCountTestStepDuration repeat)
		{
			((TestTableElement) repeat).Position = 0;
		}

		/// <summary>
		/// Acceptor kinds without a dedicated overload are neither reset nor descended into.
		/// </summary>
		public void VisitElse(ITestTableElementAcceptor accept)
		{
		}

		/// <summary>
		/// Test cases and groups both call this, so their shared global lists are reset the same
		/// way.
		/// </summary>
		private void VisitGlobal(IGlobalTestPropertyDefiner element)
		{
			element.Initialization.Accept(this);
			element.Forces.Accept(this);
			element.Invariants.Accept(this);
		}
	}
}
