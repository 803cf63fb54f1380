// Written for this build: part of 116's own code that was not shipped: the builders of the compare's nodes of an observation, a notifiable and a file limit.
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder
{
    /// <summary>The builder of the settings' nodes of an observation, a notifiable or a file limit; null for anything else.</summary>
    internal sealed class TreeBuilderFactory
    {
        internal static TreeBuilderFactory Instance { get; } = new TreeBuilderFactory();

        TreeBuilderFactory()
        {
        }

        internal ITreeBuilder CreateInstance(object obj)
        {
            if (obj is IObservationType)
                return new ObservationTreeBuilder((IObservationType)obj);
            if (obj is IAlarmNotifiable)
                return new NotifiableTreeBuilder((IAlarmNotifiable)obj);
            if (obj is IFileLimit)
                return new FileLimitTreeBuilder((IFileLimit)obj);
            return null;
        }

        /// <summary>A title with one value below it.</summary>
        static void AddValue(TitledDiffNode parent, string stTitle, EditableDiffNode value)
        {
            TitledDiffNode title = new TitledDiffNode(stTitle, null);
            parent.AddChild(title);
            title.AddChild(value);
        }

        sealed class ObservationTreeBuilder : ITreeBuilder
        {
            readonly IObservationType _observation;

            internal ObservationTreeBuilder(IObservationType observation)
            {
                _observation = observation;
            }

            static ConfigurationEntry Entry(ObservationType type, ConfigurationEntry digital, ConfigurationEntry upper, ConfigurationEntry lower, ConfigurationEntry area, ConfigurationEntry change)
            {
                switch (type)
                {
                    case ObservationType.Digital: return digital;
                    case ObservationType.UpperLimit: return upper;
                    case ObservationType.LowerLimit: return lower;
                    case ObservationType.OutOfArea:
                    case ObservationType.ForbiddenArea: return area;
                    case ObservationType.Change: return change;
                    default: return ConfigurationEntry.Undefined;
                }
            }

            public void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider)
            {
                ObservationType type = _observation.Type;
                IExpressionObservation expression = _observation as IExpressionObservation;
                if (expression != null)
                    AddValue(rootNode, Strings.CompareExpression_Text, new EditableDiffNode(expression.Expression, Entry(type, ConfigurationEntry.DigitalExpression, ConfigurationEntry.UpperLimitExpression, ConfigurationEntry.LowerLimitExpression, ConfigurationEntry.AreaExpression, ConfigurationEntry.ChangeExpression), assignmentDescription));
                ISingleComparisonObservation single = _observation as ISingleComparisonObservation;
                if (single != null)
                {
                    AddValue(rootNode, Strings.CompareOperator_Text, new OperatorEditableDiffNode(single.Comparison, Entry(type, ConfigurationEntry.DigitalComparison, ConfigurationEntry.UpperLimitComparison, ConfigurationEntry.LowerLimitComparison, ConfigurationEntry.Undefined, ConfigurationEntry.Undefined), assignmentDescription));
                    AddValue(rootNode, Strings.CompareCompareWith_Text, new EditableDiffNode(single.ExpressionToCompare, Entry(type, ConfigurationEntry.DigitalExpressionToCompareWith, ConfigurationEntry.UpperLimitExpressionToCompareWith, ConfigurationEntry.LowerLimitExpressionToCompareWith, ConfigurationEntry.Undefined, ConfigurationEntry.Undefined), assignmentDescription));
                }
                IAreaObservation area = _observation as IAreaObservation;
                if (area != null)
                {
                    AddValue(rootNode, Strings.CompareLowerBound_Text, new EditableDiffNode(area.LowerBound, ConfigurationEntry.AreaLowerBoundExpression, assignmentDescription));
                    AddValue(rootNode, Strings.CompareOperator_Text, new OperatorEditableDiffNode(area.ComparisonLowerBound, ConfigurationEntry.AreaLowerBoundOperator, assignmentDescription));
                    AddValue(rootNode, Strings.CompareOperator_Text, new OperatorEditableDiffNode(area.ComparisonUpperBound, ConfigurationEntry.AreaUpperBoundOperator, assignmentDescription));
                    AddValue(rootNode, Strings.CompareUpperBound_Text, new EditableDiffNode(area.UpperBound, ConfigurationEntry.AreaUpperBoundExpression, assignmentDescription));
                }
                IHysteresisSupportingObservation hysteresis = _observation as IHysteresisSupportingObservation;
                if (hysteresis != null)
                    AddValue(rootNode, Strings.CompareHysteresis_Text, new EditableDiffNode(hysteresis.Hysteresis, Entry(type, ConfigurationEntry.Undefined, ConfigurationEntry.UpperLimitHysteresis, ConfigurationEntry.LowerLimitHysteresis, ConfigurationEntry.AreaHysteresis, ConfigurationEntry.Undefined), assignmentDescription));
            }
        }

        sealed class NotifiableTreeBuilder : ITreeBuilder
        {
            readonly IAlarmNotifiable _notifiable;

            internal NotifiableTreeBuilder(IAlarmNotifiable notifiable)
            {
                _notifiable = notifiable;
            }

            public void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider)
            {
                INotificationActionAssignmentDescription action = assignmentDescription as INotificationActionAssignmentDescription;
                IMessageNotifiable message = _notifiable as IMessageNotifiable;
                if (message != null)
                    AddValue(rootNode, Strings.CompareMessage_Text, new EditableDiffNode(message.Message, ConfigurationEntry.MessageNotifiableMessage, assignmentDescription));
                IVariableNotifiable variable = _notifiable as IVariableNotifiable;
                if (variable != null)
                {
                    AddValue(rootNode, Strings.CompareVariable_Text, new EditableDiffNode(variable.LValue, ConfigurationEntry.VariableNotifiableLValue, assignmentDescription));
                    AddValue(rootNode, Strings.CompareValue_Text, new EditableDiffNode(variable.RValue, ConfigurationEntry.VariableNotifiableRValue, assignmentDescription));
                }
                IExecuteNotifiable execute = _notifiable as IExecuteNotifiable;
                if (execute != null)
                {
                    AddValue(rootNode, Strings.CompareExecutable_Text, new EditableDiffNode(execute.Executable, ConfigurationEntry.ExecuteNotifiableExecutable, assignmentDescription));
                    string[] parameters = execute.Parameters ?? new string[0];
                    for (int i = 0; i < parameters.Length; i++)
                        AddValue(rootNode, string.Format(Strings.CompareParameter_Text, i + 1), new EditableDiffNode(parameters[i], ConfigurationEntry.ExecuteNotifiableParameters, action == null ? assignmentDescription : AssignmentDescriptionFactory.Instance.CreateParameterAssignmentDescription(action.Index, i)));
                }
                ICallNotifiable call = _notifiable as ICallNotifiable;
                if (call != null)
                {
                    AddValue(rootNode, Strings.CompareFunctionblockInstance_Text, new EditableDiffNode(call.FunctionblockInstance, ConfigurationEntry.CallNotifiableFBInstance, assignmentDescription));
                    IStructureComponentAssignment[] components = call.StructureComponents ?? new IStructureComponentAssignment[0];
                    for (int i = 0; i < components.Length; i++)
                        AddValue(rootNode, components[i].LValue, new EditableDiffNode(components[i].RValue, ConfigurationEntry.CallNotifiableAdditionalParameterAssigment, action == null ? assignmentDescription : AssignmentDescriptionFactory.Instance.CreateParameterAssignmentDescription(action.Index, i)));
                }
            }
        }

        /// <summary>The kind, number and unit of the limit (taken over as a whole, with the root node).</summary>
        sealed class FileLimitTreeBuilder : ITreeBuilder
        {
            readonly IFileLimit _fileLimit;

            internal FileLimitTreeBuilder(IFileLimit fileLimit)
            {
                _fileLimit = fileLimit;
            }

            public void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider)
            {
                AddValue(rootNode, Strings.CompareLimitType_Text, new EditableDiffNode(_fileLimit.Type, ConfigurationEntry.Undefined));
                if (_fileLimit.Type == FileLimit.CountRecords)
                    AddValue(rootNode, Strings.CompareLimitValue_Text, new EditableDiffNode(_fileLimit.Value, ConfigurationEntry.MaxRowCount));
                if (_fileLimit.Type == FileLimit.MaximumStorage)
                {
                    AddValue(rootNode, Strings.CompareLimitValue_Text, new EditableDiffNode(_fileLimit.Value, ConfigurationEntry.MaxFileSize));
                    AddValue(rootNode, Strings.CompareLimitUnit_Text, new EditableDiffNode(_fileLimit.Unit, ConfigurationEntry.MaxFileSizeUnit));
                }
            }
        }
    }
}
