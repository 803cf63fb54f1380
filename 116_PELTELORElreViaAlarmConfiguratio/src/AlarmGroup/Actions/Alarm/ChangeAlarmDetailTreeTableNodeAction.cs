using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Undo;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
    /// <summary>
    /// Represents an undoable action that changes the detail description of an alarm.
    /// </summary>
    internal sealed class ChangeAlarmDetailTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction
    {
        #region methods

        private string _stNewDetails;
        private string _stOldDetails;
        private static IObservationType[] s_possibleObservationTypes;
        private static int s_IndexDigitalObservation;

        /// <summary>
        /// Static constructor.
        /// </summary>
        /// <remarks>
        /// Builds a list of possible observation types and determines using the condition expressions a suitable observation.
        /// </remarks>
        static ChangeAlarmDetailTreeTableNodeAction()
        {
            // The digital observation index is looked up once per type load, so every action
            // shares the same supported-instance array and index.
            s_possibleObservationTypes = APEnvironment.CreateObservationTypeFactory().SupportedInstances;
            // Minus one means no digital observation type is supported; every later use checks for
            // it before indexing.
            s_IndexDigitalObservation = -1;
            bool bFound = false;
            int iIndex = 0;
            // Stops at the first digital observation, so if several are supported only the lowest
            // index is kept.
            while (!bFound && iIndex < s_possibleObservationTypes.Length)
            {
                bFound = s_possibleObservationTypes[iIndex] is IDigitalObservation;
                if (bFound)
                {
                    s_IndexDigitalObservation = iIndex;
                }
                else
                {
                    iIndex++;
                }
            }
        }

        /// <summary>
        /// How the alarm text is created for the table cell.
        /// </summary>
        /// <remarks>
        /// Depends on the observation type and the text list that is used.
        /// If a different text list is expected in the nodes alarm group object then a new Textlist entry must be created.
        /// </remarks>
        /// <param name="node">The affected node in the tree table.</param>
        /// <param name="value">The value for the table cell.</param>
        /// <param name="alarmGroupObjectModel">The model contains the alarm and it's textlist.</param>
        /// <param name="listener">As part of the model it receives information about relevant table cell information other than the alarm message.</param>
        /// <returns>An undoable action that can create a new table cell or change an existing one. Needed for undo/redo.</returns>
        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            IUndoableAction action = null;
            string stNewDetails = value as string;
            string stOldDetails = string.Empty;
            try
            {
                // An unconfigured observation throws instead of returning details, so the old
                // details then stay empty.
                stOldDetails = ((IConfigurable) node.Alarm.ObservationType).Details;
            }
            catch (IncompleteConfigurationException)
            {
            }

            // Empty and null count as the same value here, so changing null to empty or back
            // creates no action.
            if (
                (!string.IsNullOrEmpty(stOldDetails) && string.IsNullOrEmpty(stNewDetails))
                || (string.IsNullOrEmpty(stOldDetails) && !string.IsNullOrEmpty(stNewDetails))
                || (!string.IsNullOrEmpty(stOldDetails) && !string.IsNullOrEmpty(stNewDetails) && !(stNewDetails.Equals(stOldDetails)))
                )
            {
                // Without an object to modify there is nothing to write to, so the method returns
                // null and no undo step is recorded.
                if (alarmGroupObjectModel.AlarmGroupObjectToModify != null)
                {
                    // The old details are captured now, before anything changes, because Undo
                    // applies them as they were.
                    action = new ChangeAlarmDetailTreeTableNodeAction(node, iCol, stOldDetails, stNewDetails, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                }
            }

            return action;
        }

        /// <summary>
        /// The constructor creates an instance of the undoable action with table cell information.
        /// </summary>
        /// <param name="node">The affected node in the tree table.</param>
        /// <param name="value">The value that has been assigned to the table cell.</param>
        /// <param name="alarmGroupObjectModel">The model contains the alarm and it's textlist.</param>
        /// <param name="listener">As part of the model it receives information about relevant table cell information other than the alarm message.</param>
        private ChangeAlarmDetailTreeTableNodeAction(AlarmTreeTableNode node, int iCol, string stOldDetails, string stNewDetails, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
        {
            _stNewDetails = stNewDetails;
            _stOldDetails = stOldDetails;
        }

        #endregion

        #region implementation of IUndoableAction

        #region properties

        /// <summary>
        /// The text description of this undo/redo action.
        /// </summary>
        public string Description
        {
            get
            {
                return string.Format(Strings.ChangeAlarmDetailsTreeTableNodeAction_Description, _stOldDetails, _stNewDetails);
            }
        }
        
        #endregion

        #region methods

        /// <summary>
        /// Undo the previous action.
        /// </summary>
        /// <returns>The affected editor position for selecting the changed row.</returns>
        public object Undo()
        {
            bool bRecursionFailure = false;
            // Undo and Redo start at recursion depth false, so an expression that no longer fits
            // may switch the observation type again.
            return ApplyDetails(_stOldDetails, false, out bRecursionFailure);
        }

        /// <summary>
        /// Redo the undone action.
        /// </summary>
        /// <returns>The affected editor position is returned to be able to select the changed row.</returns>
        public object Redo()
        {
            bool bRecursionFailure = false;
            return ApplyDetails(_stNewDetails, false, out bRecursionFailure);
        }
        #endregion

        #endregion

        #region private methods

        /// <summary>
        /// Applies the specified details to the observation die of the cached alarm and of the alarm in the alarm group object to modify.
        /// </summary>
        /// <param name="stDetail">The detail to apply.</param>
        /// <param name="bWithinRecursiveCall">Flag that indicates the function to be within a recursive call.</param>
        /// <param name="bInvalidExpression">True if the changed cell doesn't keep a valid expression, otherwise false.</param>
        /// <returns>The editor position for re-selecting the changed row.</returns>
        private EditorPosition ApplyDetails(string stDetail, bool bWithinRecursiveCall, out bool bInvalidExpression)
        {
            bInvalidExpression = false;
            // The alarm in the group object is looked up by the node's ID, so the node and the
            // stored alarm must share the same ID when this runs.
            IAlarm alarmToModify = _alarmGroupObjectModel.AlarmGroupObjectToModify.GetAlarm(_node.Alarm.ID);
            IExpressionObservation2 observer = alarmToModify.ObservationType as IExpressionObservation2;
            if (observer != null)
            {
                // The group object alarm is updated first; the node alarm and the listener only
                // follow if that succeeds.
                if (observer.DeriveExpression(stDetail))
                {
                    observer = _node.Alarm.ObservationType as IExpressionObservation2;
                    if (observer != null)
                    {
                        if (observer.DeriveExpression(stDetail))
                        {
                            // The listener gets the parsed parts, not the raw text, so the detail
                            // fields show exactly what the observation derived.
                            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
                            _alarmGroupObjectEditorModelListener.ObservedExpressionChanged(_node.Alarm.ObservationType.Type, ((IExpressionObservation)observer).Expression);
                            ISingleComparisonObservation singleComparisonObservation = observer as ISingleComparisonObservation;
                            if (singleComparisonObservation != null)
                            {
                                _alarmGroupObjectEditorModelListener.CompareExpressionChanged(_node.Alarm.ObservationType.Type, singleComparisonObservation.ExpressionToCompare);
                                _alarmGroupObjectEditorModelListener.CompareOperatorChanged(_node.Alarm.ObservationType.Type,OperatorAdapter.CreateInstance(singleComparisonObservation.Comparison));
                            }
                            IAreaObservation areaObservation = observer as IAreaObservation;
                            if (areaObservation != null)
                            {
                                _alarmGroupObjectEditorModelListener.LowerBoundExpressionChanged(_node.Alarm.ObservationType.Type, areaObservation.LowerBound);
                                _alarmGroupObjectEditorModelListener.LowerBoundOperatorChanged(_node.Alarm.ObservationType.Type, OperatorAdapter.CreateInstance(areaObservation.ComparisonLowerBound));
                                _alarmGroupObjectEditorModelListener.UpperBoundExpressionChanged(_node.Alarm.ObservationType.Type, areaObservation.UpperBound);
                                _alarmGroupObjectEditorModelListener.UpperBoundOperatorChanged(_node.Alarm.ObservationType.Type, OperatorAdapter.CreateInstance(areaObservation.ComparisonUpperBound));
                            }
                        }
                    }
                }
                else
                {
                    IExpressionObservation suitableInstance = null;
                    // Only the outer call may change the observation type, so the recursive call
                    // cannot search or switch a second time.
                    if (!bWithinRecursiveCall)
                    {
                        IExpression expression = null;
                        bool bOperatorExpression = false;
                        suitableInstance = FindSuitableInstance(stDetail, out expression, out bOperatorExpression);
                        // A parsed expression with no operator-specific match falls back to the
                        // digital observation by comparing it against TRUE.
                        if (suitableInstance == null && expression != null && 0 <= s_IndexDigitalObservation)
                        {
                            suitableInstance = s_possibleObservationTypes[s_IndexDigitalObservation] as IExpressionObservation;
                            if (bOperatorExpression)
                            {
                                // Operator expressions are wrapped in parentheses so that the
                                // added comparison applies to the whole expression, e.g. a AND b
                                // becomes (a AND b) = TRUE.
                                stDetail = string.Format("({0}) = TRUE", stDetail);
                            }
                            else
                            {
                                stDetail = stDetail + " = TRUE";
                            }
                        }
                        if (suitableInstance != null)
                        {
                            // Both old types are kept so that a failed retry can restore the group
                            // object alarm and the node to what they were.
                            IObservationType previousObservationType = alarmToModify.ObservationType;
                            IObservationType previousNodeObservationType = _node.Alarm.ObservationType;
                            SwitchObservationType(alarmToModify, suitableInstance.NewInstance, suitableInstance.NewInstance);
                            // The retry runs with the new observation type and cannot recurse
                            // further, so it either derives the expression or reports it as
                            // invalid.
                            EditorPosition editorPosition = ApplyDetails(stDetail, true, out bInvalidExpression);
                            if (bInvalidExpression)
                            {
                                SwitchObservationType(alarmToModify, previousObservationType, previousNodeObservationType);
                            }
                            return editorPosition;
                        }
                    }
                    // Reached when the text does not parse to a known observation, or when this is
                    // the recursive call; the user sees the error and nothing changes.
                    if (suitableInstance == null)
                    {
                        bInvalidExpression = true;
                        APEnvironment.MessageService.Error(Strings.InvalidExpression_Error, string.Empty);
                    }
                }
            }
            return EditorPosition;
        }

        /// <summary>
        /// The given instances are assigned as they are, so callers pass a separate object for the
        /// group object alarm and for the node alarm.
        /// </summary>
        private void SwitchObservationType(IAlarm alarm, IObservationType observationTypeAlarm, IObservationType observationTypeNode)
        {
            alarm.ObservationType = observationTypeAlarm;
            _node.Alarm.ObservationType = observationTypeNode;
            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            ChangeAlarmObservationTypeTreeTableNodeAction.HandleObservationTypeChanged(_node.Alarm.ObservationType, _alarmGroupObjectEditorModelListener);
        }

        /// <summary>
        /// Finds a suitable observation using the possible observations by checking the operator in the modified observation.
        /// </summary>
        /// <param name="stExpression">The expression for parsing.</param>
        /// <param name="expression">The resulting expression.</param>
        /// <param name="bOperatorExpression">Retursn true if the expression is an operator expression, otherwise false.</param>
        /// <returns>The fitting expression observation, may be null.</returns>
        private IExpressionObservation FindSuitableInstance(string stExpression, out IExpression expression, out bool bOperatorExpression)
        {
            IExpressionObservation suitableInstance = null;
            bOperatorExpression = false;
            // The scanner and parser come from the language model, so the detail text is read with
            // the controller language's expression syntax.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, false, false, false, false);
            IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            expression = parser.ParseExpression();
            bool bFound = false;
            int iIndex = 0;
            IOperatorExpression operatorExpression = expression as IOperatorExpression;
            // Only operator expressions are matched here; any other expression returns null, and
            // the caller may then pick the digital observation.
            if (operatorExpression != null)
            {
                bOperatorExpression = true;
                while (!bFound && iIndex < s_possibleObservationTypes.Length)
                {
                    IExpressionObservation2 observableInstance = s_possibleObservationTypes[iIndex] as IExpressionObservation2;
                    if (observableInstance != null )
                    {
                        try
                        {
                            // An unsupported operator shows up as an ArgumentException, which just
                            // moves the search on to the next type.
                            observableInstance.CheckSupportedOperator(operatorExpression.Code);
                            // Change observations are skipped even when they support the operator,
                            // so the caller's digital fallback can handle that case.
                            bFound = !(observableInstance is IChangeObservation); // digital observations will be determined later
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                    if (bFound)
                    {
                        suitableInstance = observableInstance;
                    }
                    else
                    {
                        iIndex++;
                    }
                }
            }
            return suitableInstance;
        }

        #endregion

        internal static IObservationType DigitalObservation
        {
            get
            {
                IObservationType result = null;
                // Null when no digital observation type is supported.
                if (0 <= s_IndexDigitalObservation)
                {
                    result = s_possibleObservationTypes[s_IndexDigitalObservation];
                }
                return result;
            }
        }
    }
}
