/*
 * Turns test-table elements (assignments, value/edge/ramp/range/expression checks and step
 * durations) into flat, storable cell-data records for the table editor. CellDataGenerator is a
 * visitor: each Visit overload builds a fresh record and leaves it in the shared CellData field,
 * and callers hand the generator to an element's Accept and then read that field at once. The
 * CreateDataList overloads run this for a whole list, stamping each record with its list position
 * and, for checks, a separate running number for expression checks. CellDataHelper then finds
 * records by variable name or by that expression number.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// Record for one assignment cell, also the base of CheckCellData. ListIndex is the record's
    /// position in its source list and stays -1 until CreateDataList or the condition-duration
    /// visit sets it.
    /// </summary>
    [TypeGuid("{3174CBB4-EEFA-427A-8C40-619DC357D094}")]
    [StorageVersion("0.0.9.1")]
    internal class InputCellData : GenericObject2, IMarkedCellData, ICellData
    {
        [DefaultSerialization("Variable"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(null)]
        public string Variable;
        [DefaultSerialization("Value"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(null)]
        public string Value;
        [DefaultSerialization("ListIndex"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(-1)]
        public int ListIndex = -1;

        /// <summary>
        /// Carries no storage attributes, unlike the fields above; only code in this assembly can
        /// set it, and IsMarked exposes it read-only.
        /// </summary>
        internal bool Marked;

        public bool IsMarked
        {
            get { return Marked; }
        }
    }

    /// <summary>
    /// One record type for every check kind, with CheckType choosing which fields mean something:
    /// Value uses Operation and Value, Edge puts the target in Value, Range puts the lower bound in
    /// Value and the upper in UpperValue, Ramp uses RampType, and Expression uses Expression and
    /// ExpressionIndex with no Variable.
    /// </summary>
    [TypeGuid("{C985992E-ACB7-4DC9-9F09-B3F965D9FD33}")]
    [StorageVersion("0.0.9.1")]
    internal class CheckCellData : InputCellData
    {
        [DefaultSerialization("CheckType"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(CheckType.Skip)]
        public CheckType CheckType;
        [DefaultSerialization("UpperValue"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(null)]
        public string UpperValue;
        [DefaultSerialization("Precision"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(null)]
        public string Precision;
        [DefaultSerialization("FailureMode"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(null)]
        public FailureMode? FailureMode;
        [DefaultSerialization("Expression"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(null)]
        public string Expression;
        [DefaultSerialization("Operation"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(CheckValueOperation.Equal)]
        public CheckValueOperation Operation = CheckValueOperation.Equal;
        [DefaultSerialization("RampType"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(RampType.Linear)]
        public RampType RampType = RampType.Linear;
        /// <summary>
        /// Counts only expression checks in a check list: for [Value, Expression, Range,
        /// Expression] CreateDataList gives ListIndex 0 to 3 and ExpressionIndex 0 and 1 on the two
        /// expression entries, while the others keep -1. The condition-duration visit never sets
        /// it.
        /// </summary>
        [DefaultSerialization("ExpressionIndex"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(-1)]
        public int ExpressionIndex = -1;
    }

    /// <summary>
    /// Record for a step's duration cell, with DurationType choosing the fields: RepeatCount uses
    /// Count, Timespan uses Timespan, and Condition uses Checks, the min/max counts and times, and
    /// FailureMode.
    /// </summary>
    [TypeGuid("{95EE22BA-0E68-40E9-A86C-E7C1E52B2F7C}")]
    [StorageVersion("0.0.9.1")]
    internal class DurationCellData : GenericObject2, IMarkedCellData, ICellData
    {
        [DefaultSerialization("DurationType"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(DurationType.Single)]
        public DurationType DurationType;
        [DefaultSerialization("Timespan"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(null)]
        public string Timespan;
        [DefaultSerialization("Count"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(0L)]
        public long Count;
        [DefaultSerialization("MinTime"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(null)]
        public string MinTime;
        [DefaultSerialization("MaxTime"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(null)]
        public string MaxTime;
        [DefaultSerialization("MinCount"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(0L)]
        public long MinCount;
        [DefaultSerialization("MaxCount"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(0L)]
        public long MaxCount;
        [DefaultSerialization("FailureMode"), DefaultDuplication(DuplicationMethod.Normal)]
        [StorageVersion("0.0.9.1")]
        [StorageDefaultValue(null)]
        public FailureMode? FailureMode;
        /// <summary>
        /// Starts as an empty list so the condition visit can add to it directly. It is the only
        /// field here copied by copy constructor rather than the normal duplication method.
        /// </summary>
        [DefaultSerialization("Checks"), DefaultDuplication(DuplicationMethod.CallCopyConstructor)]
        [StorageVersion("0.0.9.1")]
        public List<CheckCellData> Checks = new List<CheckCellData>();
        
        internal bool Marked;

        public bool IsMarked
        {
            get { return Marked; }
        }
    }

    internal class CellDataGenerator : ITestTableElementVisitor
    {
        static CellDataGenerator s_singleton;
        /// <summary>
        /// Lazily created on first access without locking. All callers therefore share one CellData
        /// slot.
        /// </summary>
        public static CellDataGenerator Singleton
        {
            get
            {
                if (s_singleton == null)
                {
                    s_singleton = new CellDataGenerator();
                }
                return s_singleton;
            }
        }

        /// <summary>
        /// Output slot that every supported Visit overwrites with a new record. Read it right after
        /// the Accept call, before anything else visits.
        /// </summary>
        public ICellData CellData;

        public void Visit(IRepeatCountTestStepDuration repeat)
        {
            DurationCellData data = new DurationCellData();
            data.DurationType = DurationType.RepeatCount;
            data.Count = repeat.Count;
            CellData = data;
        }

        public void Visit(ITimeSpanTestStepDuration timespan)
        {
            DurationCellData data = new DurationCellData();
            data.DurationType = DurationType.Timespan;
            data.Timespan = timespan.TimeSpan;
            CellData = data;
        }

        /// <summary>
        /// Reuses this same visitor for the nested checks. Each nested Accept overwrites CellData,
        /// so the loop reads the check back at once, and the duration record is stored only after
        /// the loop. A linear check in the list throws NotSupportedException from its visit.
        /// </summary>
        public void Visit(IConditionTestStepDuration condition)
        {
            DurationCellData data = new DurationCellData();
            data.DurationType = DurationType.Condition;
            ICheckList checks = condition.Conditions;
            for (int i = 0; i < checks.Count; i++)
            {
                checks[i].Accept(this);
                CheckCellData check = CellData as CheckCellData;
                check.ListIndex = i;
                data.Checks.Add(check);
            }
            data.MinCount = condition.MinCycles;
            data.MaxCount = condition.MaxCycles;
            data.MinTime = condition.MinTime;
            data.MaxTime = condition.MaxTime;
            data.FailureMode = condition.TimingFailureMode;
            // Has to follow the loop: set earlier, it would be replaced by the last nested check's
            // record.
            CellData = data;
        }

        public void Visit(IAssignment assign)
        {
            InputCellData data = new InputCellData();
            data.Variable = assign.Variable;
            data.Value = assign.Value;
            CellData = data;
        }

        public void Visit(ICheckValue value)
        {
            CheckCellData data = new CheckCellData();
            data.Variable = value.Variable;
            data.CheckType = CheckType.Value;
            data.Operation = value.Operation;
            data.Value = value.Value;
            data.Precision = value.Precision;
            data.FailureMode = value.FailureMode;
            CellData = data;
        }

        /// <summary>
        /// The edge's target value goes into the shared Value field, and Operation keeps its Equal
        /// default.
        /// </summary>
        public void Visit(ICheckEdge edge)
        {
            CheckCellData data = new CheckCellData();
            data.Variable = edge.Variable;
            data.CheckType = CheckType.Edge;
            data.Value = edge.TargetValue;
            data.Precision = edge.Precision;
            data.FailureMode = edge.FailureMode;
            CellData = data;
        }

        /// <summary>
        /// A ramp sets no Value, so Value stays null.
        /// </summary>
        public void Visit(ICheckRamp ramp)
        {
            CheckCellData data = new CheckCellData();
            data.Variable = ramp.Variable;
            data.CheckType = CheckType.Ramp;
            data.RampType = ramp.RampType;
            data.Precision = ramp.Precision;
            data.FailureMode = ramp.FailureMode;
            CellData = data;
        }

        /// <summary>
        /// The bounds reuse Value for the lower limit and UpperValue for the upper, e.g. a range
        /// from 2 to 5 gives Value "2" and UpperValue "5" if those are the strings the range holds.
        /// </summary>
        public void Visit(ICheckRange range)
        {
            CheckCellData data = new CheckCellData();
            data.Variable = range.Variable;
            data.CheckType = CheckType.Range;
            data.Value = range.Lower;
            data.UpperValue = range.Upper;
            data.Precision = range.Precision;
            data.FailureMode = range.FailureMode;
            CellData = data;
        }

        /// <summary>
        /// Linear checks have no cell form. Any list holding one makes CreateDataList or the
        /// condition visit throw, and no partial list is returned.
        /// </summary>
        public void Visit(ICheckLinear linear)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Variable stays null, so these records are found with FindExpression by ExpressionIndex,
        /// which CreateDataList assigns afterwards.
        /// </summary>
        public void Visit(ICheckExpression expression)
        {
            CheckCellData data = new CheckCellData();
            data.CheckType = CheckType.Expression;
            data.Expression = expression.Expression;
            data.FailureMode = expression.FailureMode;
            CellData = data;
        }

        /// <summary>
        /// Any element type without its own overload here ends in this exception.
        /// </summary>
        public void VisitElse(ITestTableElementAcceptor accept)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// ListIndex records each assignment's position, so a cell can be traced back to
        /// assigns[i]. The result has the same count and order as the source.
        /// </summary>
        public List<InputCellData> CreateDataList(IAssignmentList assigns)
        {
            List<InputCellData> cells = new List<InputCellData>(assigns.Count);
            for (int i = 0; i < assigns.Count; i++)
            {
                assigns[i].Accept(this);
                InputCellData cellData = CellData as InputCellData;
                cellData.ListIndex = i;
                cells.Add(cellData);
            }
            return cells;
        }

        /// <summary>
        /// expressionIndex advances only on expression checks, giving them their own 0-based
        /// numbering beside the overall ListIndex.
        /// </summary>
        public List<CheckCellData> CreateDataList(ICheckList checks)
        {
            int expressionIndex = 0;
            List<CheckCellData> cells = new List<CheckCellData>(checks.Count);
            for (int i = 0; i < checks.Count; i++)
            {
                checks[i].Accept(this);
                CheckCellData cellData = CellData as CheckCellData;
                cellData.ListIndex = i;
                if (cellData.CheckType == CheckType.Expression)
                {
                    cellData.ExpressionIndex = expressionIndex;
                    ++expressionIndex;
                }
                cells.Add(cellData);
            }
            return cells;
        }

        /// <summary>
        /// Lists and container elements are not turned into a single cell; lists go through
        /// CreateDataList instead, and the remaining overloads below throw the same way.
        /// </summary>
        public void Visit(IAssignmentList assigns)
        {
            throw new System.NotSupportedException();
        }

        public void Visit(ICheckList checks)
        {
            throw new System.NotSupportedException();
        }

        public void Visit(ITestStep step)
        {
            throw new System.NotSupportedException();
        }

        public void Visit(ITestSteps steps)
        {
            throw new System.NotSupportedException();
        }

        public void Visit(ITestCase testCase)
        {
            throw new System.NotSupportedException();
        }

        public void Visit(ITestCaseGroup group)
        {
            throw new System.NotSupportedException();
        }

        public void Visit(ITestTableObject tableObject)
        {
            throw new System.NotSupportedException();
        }

        public void Visit(IVariableType type)
        {
            throw new System.NotSupportedException();
        }

        public void Visit(IVariableTypeMapping typeMapping)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Linear lookups that return the first matching record in list order, or null when none
    /// matches, including on an empty list. Variable names are compared with the string ==
    /// operator, which is ordinal and case-sensitive.
    /// </summary>
    internal static class CellDataHelper
    {
        public static InputCellData FindVariable(this List<InputCellData> dataList, string stVariable)
        {
            foreach (InputCellData data in dataList)
            {
                if (data.Variable == stVariable)
                {
                    return data;
                }
            }
            return null;
        }

        public static CheckCellData FindVariable(this List<CheckCellData> dataList, string stVariable)
        {
            foreach (CheckCellData data in dataList)
            {
                if (data.Variable == stVariable)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Both conditions are needed: non-expression records keep ExpressionIndex -1, and only
        /// expression checks carry a numbering, so this matches only an expression check with that
        /// exact number.
        /// </summary>
        public static CheckCellData FindExpression(this List<CheckCellData> dataList, int nIndex)
        {
            foreach (CheckCellData data in dataList)
            {
                if (data.CheckType == CheckType.Expression && data.ExpressionIndex == nIndex)
                {
                    return data;
                }
            }
            return null;
        }
    }
}
