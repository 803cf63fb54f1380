/*
 * Extension methods that find items in check and assignment lists and write cell data back into
 * them. The Find methods scan a list by position and return the index of the match, or -1, with
 * the item in an out parameter. The ApplyCellData overloads copy the fields of one cell data
 * object onto one element. The ApplyDataList overloads rebuild a whole list from cell data,
 * reusing existing elements by their ListIndex and creating new ones where needed.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.TestTableEditor
{
    internal static class TableElementExtensions
    {
        /// <summary>
        /// Search for first matching element of type <see cref="ICheckVariable"/> containing the variable <paramref name="stVariable"/>.
        /// </summary>
        public static int FindVariable(this ICheckList list, string stVariable, out ICheckVariable check)
        {
            // Null or empty names are refused rather than matched; the comparison below is plain
            // string equality, and only the first match is returned.
            if (string.IsNullOrEmpty(stVariable))
            {
                throw new ArgumentNullException("stVariable");
            }

            for (int i = 0; i < list.Count; i++)
            {
                // Entries that are not ICheckVariable are skipped but still advance i, so the
                // returned index is a position in the whole list.
                ICheckVariable variable = list[i] as ICheckVariable;
                if (variable != null
                    && variable.Variable == stVariable)
                {
                    check = variable;
                    return i;
                }
            }
            check = null;
            return -1;
        }

        /// <summary>
        /// Search for <paramref name="nExprIndex"/>'th element of type <see cref="ICheckExpression"/>.
        /// </summary>
        public static int FindExpression(this ICheckList list, int nExprIndex, out ICheckExpression check)
        {
            check = null;

            // An empty list returns -1 before the range check, so a negative index on an empty
            // list does not throw.
            if (list.Count == 0)
            {
                return -1;
            }

            if (nExprIndex < 0)
            {
                throw new ArgumentOutOfRangeException("nExprIndex");
            }
            // There cannot be more expressions than entries, so an index at or past Count cannot
            // match.
            if (nExprIndex >= list.Count)
            {
                return -1;
            }

            // i counts expressions seen and k counts entries. For entries [value, expr, value,
            // expr] and nExprIndex 1, i reaches 0 at k=1 and 1 at k=3, so 3 is returned.
            int i = -1;
            for (int k = 0; k < list.Count; k++)
            {
                ICheckExpression expr = list[k] as ICheckExpression;
                if (expr != null)
                {
                    i++;
                    if (nExprIndex == i)
                    {
                        check = expr;
                        return k;
                    }
                }
            }
            return -1;
        }

        public static int FindVariable(this IAssignmentList list, string stVariable, out IAssignment assign)
        {
            if (string.IsNullOrEmpty(stVariable))
            {
                throw new ArgumentNullException("stVariable");
            }

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Variable == stVariable)
                {
                    assign = list[i];
                    return i;
                }
            }
            assign = null;
            return -1;
        }

        public static void ApplyCellData(this ICheck check, CheckCellData data)
        {
            // The check must already have the interface that matches data.CheckType. ApplyDataList
            // makes sure of this by creating a new check when IsSameType fails.
            switch (data.CheckType)
            {
                case CheckType.Value:

                    (check as ICheckValue).Variable = data.Variable;
                    (check as ICheckValue).Operation = data.Operation;
                    (check as ICheckValue).Value = data.Value;
                    (check as ICheckValue).Precision = data.Precision;
                    (check as ICheckValue).FailureMode = data.FailureMode;
                    break;

                case CheckType.Ramp:

                    (check as ICheckRamp).Variable = data.Variable;
                    (check as ICheckRamp).RampType = data.RampType;
                    (check as ICheckRamp).Precision = data.Precision;
                    (check as ICheckRamp).FailureMode = data.FailureMode;
                    break;

                // A range uses data.Value as its lower bound and data.UpperValue as its upper
                // bound.
                case CheckType.Range:

                    (check as ICheckRange).Variable = data.Variable;
                    (check as ICheckRange).Lower = data.Value;
                    (check as ICheckRange).Upper = data.UpperValue;
                    (check as ICheckRange).Precision = data.Precision;
                    (check as ICheckRange).FailureMode = data.FailureMode;
                    break;

                // For an edge, data.Value becomes the target value.
                case CheckType.Edge:

                    (check as ICheckEdge).Variable = data.Variable;
                    (check as ICheckEdge).TargetValue = data.Value;
                    (check as ICheckEdge).Precision = data.Precision;
                    (check as ICheckEdge).FailureMode = data.FailureMode;
                    break;

                case CheckType.Expression:

                    (check as ICheckExpression).Expression = data.Expression;
                    (check as ICheckExpression).FailureMode = data.FailureMode;
                    break;

                // Linear checks have no cell data mapping here and are rejected; any other unknown
                // type is an error.
                case CheckType.Linear:
                    throw new NotSupportedException();
                default:
                    throw new InvalidOperationException();
            }
        }

        public static void ApplyCellData(this IAssignment assign, InputCellData data)
        {
            assign.Variable = data.Variable;
            assign.Value = data.Value;
        }

        public static void ApplyCellData(this IConditionTestStepDuration cond, DurationCellData data)
        {
            // The condition's checks are rebuilt from data.Checks first, then the timing limits
            // are set; MinCount and MaxCount map to MinCycles and MaxCycles.
            cond.Conditions.ApplyDataList(data.Checks);
            cond.MinTime = data.MinTime;
            cond.MaxTime = data.MaxTime;
            cond.MinCycles = data.MinCount;
            cond.MaxCycles = data.MaxCount;
            cond.TimingFailureMode = data.FailureMode;
        }

        public static void ApplyDataList(this IAssignmentList assigns, System.Collections.Generic.List<InputCellData> dataList)
        {
            // Results are collected aside because ListIndex values refer to positions in the list
            // as it is before clearing; clearing first would make them meaningless.
            System.Collections.Generic.List<IAssignment> assignCopy = new System.Collections.Generic.List<IAssignment>(dataList.Count);

            foreach (var data in dataList)
            {
                IAssignment assign;
                if (data.ListIndex >= 0)
                {
                    // A non-negative ListIndex reuses the existing assignment at that position and
                    // updates it, so it must be a valid index into assigns.
                    assign = assigns[data.ListIndex];
                }
                else
                {
                    //create a new assignment
                    assign = APEnvironment.CreateAssignment();
                }
                assign.ApplyCellData(data);
                assignCopy.Add(assign);
            }

            //replace existing data of this cell
            assigns.Clear();
            // The list ends up holding exactly the dataList items in their order, and existing
            // assignments that no entry refers to are dropped. For [A, B, C] with data indices 2
            // and -1, the result is [C updated, a new assignment].
            foreach (var assign in assignCopy)
            {
                assigns.Add(assign);
            }
        }

        public static void ApplyDataList(this ICheckList checks, System.Collections.Generic.List<CheckCellData> dataList)
        {
            var checkCopy = new System.Collections.Generic.List<ICheck>(dataList.Count);

            foreach (var data in dataList)
            {
                if (data.ListIndex >= 0)
                {
                    ICheck check = checks[data.ListIndex];
                    // An existing check is updated in place only if its type still matches.
                    // Otherwise a fresh check of the requested type replaces it, because
                    // ApplyCellData sets type-specific properties.
                    if (TableView.CheckTypeHelper.IsSameType(data.CheckType, check))
                    {
                        check.ApplyCellData(data);
                        checkCopy.Add(check);
                    }
                    else
                    {
                        //create a new check
                        ICheck check2 = TableView.CheckTypeHelper.CreateCheck(data.CheckType);
                        check2.ApplyCellData(data);
                        checkCopy.Add(check2);
                    }
                }
                else
                {
                    //create a new check
                    ICheck check = TableView.CheckTypeHelper.CreateCheck(data.CheckType);
                    check.ApplyCellData(data);
                    checkCopy.Add(check);
                }
            }

            //replace existing data of this group
            checks.Clear();
            // As with assignments, the group is replaced wholesale in dataList order, dropping
            // checks that no entry refers to.
            foreach (var check in checkCopy)
            {
                checks.Add(check);
            }
        }
    }
}
