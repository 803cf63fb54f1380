/*
 * Walks a test table element tree in the visitor pattern and collects the variable names it uses.
 * AbstractTableWalker handles the container visits, descending from the table object through
 * groups and test cases to steps, inputs and conditions, and leaves the leaf visits abstract.
 * Three flags decide whether global properties, condition durations and the variable type mapping
 * are walked as well. VariableFinder turns on the first two and records the non-empty Variable of
 * each assignment and each value, range, edge, ramp and linear check in a set. FindAll creates a
 * finder, lets the element accept it and returns that set.
 */
using PELTELOR.ElreVia.TestTableObject;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestTableEditor
{
    internal abstract class AbstractTableWalker : ITestTableElementVisitor
    {
        /// <summary>
        /// All three flags default to false, so a subclass that sets none of them skips global
        /// properties, condition duration checks and the type mapping.
        /// </summary>
        private bool _searchGlobal;
        private bool _searchCondDuration;
        private bool _searchTypeMapping;

        #region ITestTableElementVisitor members

        public abstract void Visit(IRepeatCountTestStepDuration repeat);

        public abstract void Visit(IAssignment assign);

        public abstract void Visit(ICheckEdge edge);

        public abstract void Visit(ICheckRange range);

        public abstract void Visit(ICheckExpression expression);

        public abstract void Visit(IVariableType type);

        public abstract void Visit(ICheckLinear linear);

        public abstract void Visit(ICheckRamp ramp);

        public abstract void Visit(ICheckValue value);

        public abstract void Visit(ITimeSpanTestStepDuration timespan);
        public abstract void VisitElse(ITestTableElementAcceptor accept);

        #endregion ITestTableElementVisitor members

        /// <summary>
        /// Geben Sie an, ob beim Durchsuchen auch Global-Properties zu durchsuchen sind.
        /// Default: <c>false</c>
        /// </summary>
        public bool GlobalProperties
        {
            get { return this._searchGlobal; }
            set { this._searchGlobal = value; }
        }

        /// <summary>
        /// Geben Sie an, ob bedingte Dauern (TestStepDuration der Bedingungen) zu durchsuchen sind.
        /// Default: <c>false</c>
        /// </summary>
        public bool ConditionDurations
        {
            get { return this._searchCondDuration; }
            set { this._searchCondDuration = value; }
        }

        /// <summary>
        /// Geben Sie an, ob bei der Suche auch die Variablentypen zu überprüfen sind.
        /// Default: <c>false</c>
        /// </summary>
        public bool VariableTypeMapping
        {
            get { return this._searchTypeMapping; }
            set { this._searchTypeMapping = value; }
        }

        #region ITestTableElementVisitor Members

        public virtual void Visit(ITestStep step)
        {
            // A null Duration is skipped; Inputs and Conditions are accepted without a null check.
            if (step.Duration != null)
            {
                step.Duration.Accept(this);
            }
            step.Inputs.Accept(this);
            step.Conditions.Accept(this);
        }

        /// <summary>
        /// Only the duration's own condition list is walked, and only when ConditionDurations is
        /// set.
        /// </summary>
        public void Visit(IConditionTestStepDuration condition)
        {
            if (this._searchCondDuration)
            {
                condition.Conditions.Accept(this);
            }
        }

        public void Visit(IAssignmentList assigns)
        {
            foreach (IAssignment assign in assigns)
            {
                assign.Accept(this);
            }
        }

        /// <summary>
        /// When GlobalProperties is set, global initialization, forces and invariants are walked
        /// before the test steps.
        /// </summary>
        public void Visit(ITestCase testCase)
        {
            if (this._searchGlobal)
            {
                this.VisitGlobal(testCase);
            }

            testCase.Teststeps.Accept(this);
        }

        public void Visit(ITestTableObject tableObject)
        {
            if (this._searchGlobal)
            {
                this.VisitGlobal(tableObject);
            }

            foreach (ITestCaseOrGroup element in tableObject)
            {
                element.Accept(this);
            }

            // The type mapping is walked last and only on request. VariableFinder leaves this off,
            // so variables that are only declared in the mapping are not reported.
            if (this._searchTypeMapping)
            {
                tableObject.VariableTypeMapping.Accept(this);
            }
        }

        public void Visit(IVariableTypeMapping typeMapping)
        {
            foreach (IVariableType variable in typeMapping)
            {
                variable.Accept(this);
            }
        }

        public void Visit(ITestCaseGroup group)
        {
            if (this._searchGlobal)
            {
                this.VisitGlobal(group);
            }

            foreach (ITestCaseOrGroup element in group)
            {
                element.Accept(this);
            }
        }

        public void Visit(ITestSteps steps)
        {
            foreach (var step in steps)
            {
                step.Accept(this);
            }
        }

        public void Visit(ICheckList checks)
        {
            foreach (var check in checks)
            {
                check.Accept(this);
            }
        }

        /// <summary>
        /// Shared by table objects, groups and test cases; the three global sections are visited in
        /// this order.
        /// </summary>
        protected void VisitGlobal(IGlobalTestPropertyDefiner element)
        {
            element.Initialization.Accept(this);
            element.Forces.Accept(this);
            element.Invariants.Accept(this);
        }

        #endregion ITestTableElementVisitor Members
    }

    internal class VariableFinder : AbstractTableWalker
    {
        /// <summary>
        /// Being a set, it reports a variable used in several places only once; the default string
        /// comparer is used, so names that differ in case count as different.
        /// </summary>
        protected HashSet<string> _found = new HashSet<string>();

        public VariableFinder()
            : base()
        {
            this.GlobalProperties = true;
            this.ConditionDurations = true;
            this.VariableTypeMapping = false;
        }

        /// <summary>
        /// The returned collection is the finder's own set, not a copy.
        /// </summary>
        public static ICollection<string> FindAll(ITestTableElement element)
        {
            VariableFinder finder = new VariableFinder();
            element.Accept(finder);
            return finder.Variables;
        }

        public ICollection<string> Variables
        {
            get { return this._found; }
        }

        #region ITestTableElementVisitor members

        public override void Visit(ICheckEdge edge)
        {
            // Null or empty names are skipped, so the set holds only real names.
            if (!string.IsNullOrEmpty(edge.Variable))
            {
                this._found.Add(edge.Variable);
            }
        }

        /// <summary>
        /// Expression checks are not inspected, so variables referenced only in expression text are
        /// not found.
        /// </summary>
        public override void Visit(ICheckExpression expression)
        {
        }

        public override void Visit(ICheckLinear linear)
        {
            if (!string.IsNullOrEmpty(linear.Variable))
            {
                this._found.Add(linear.Variable);
            }
        }

        public override void Visit(ICheckValue value)
        {
            if (!string.IsNullOrEmpty(value.Variable))
            {
                this._found.Add(value.Variable);
            }
        }

        public override void Visit(ITimeSpanTestStepDuration timespan)
        {
        }

        public override void Visit(ICheckRamp ramp)
        {
            if (!string.IsNullOrEmpty(ramp.Variable))
            {
                this._found.Add(ramp.Variable);
            }
        }

        public override void Visit(IVariableType type)
        {
        }

        public override void Visit(ICheckRange range)
        {
            if (!string.IsNullOrEmpty(range.Variable))
            {
                this._found.Add(range.Variable);
            }
        }

        public override void Visit(IAssignment assign)
        {
            if (!string.IsNullOrEmpty(assign.Variable))
            {
                this._found.Add(assign.Variable);
            }
        }

        public override void Visit(IRepeatCountTestStepDuration repeat)
        {
        }

        public override void VisitElse(ITestTableElementAcceptor accept)
        {
        }

        #endregion ITestTableElementVisitor members
    }
}
