// Written for this build: part of 116's own code that was not shipped: the table of an alarm class's notification actions.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.InputAssistant;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;
using InputAssistantHelper = PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.InputAssistant.InputAssistantHelper;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels
{
    /// <summary>
    /// One row per notification action of the class and an empty row at the end; the columns: the notifiable, one
    /// check box per transition of the acknowledge method's state graph, the details and the deactivation.
    /// </summary>
    public sealed class AlarmNotificationTreeTableModel : AbstractTreeTableModel
    {
        internal delegate void AlarmNotificationEventHandler(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value);

        internal event AlarmNotificationEventHandler AlarmNotificationAdded;

        internal event AlarmNotificationEventHandler AlarmNotificationChanged;

        static readonly Dictionary<Type, string> s_iconNames = new Dictionary<Type, string>
        {
            { typeof(IMessageNotifiable), "MessageNotifiableSmall" },
            { typeof(IVariableNotifiable), "VariableNotifiableSmall" },
            { typeof(IExecuteNotifiable), "ExecuteNotifiableSmall" },
            { typeof(ICallNotifiable), "CallNotifiableSmall" }
        };

        internal AlarmNotificationTreeTableModel(IAlarmClassObjectEditorModelListener listener, IAlarmNotifiable[] possibleNotifiables, AcknowledgeMethod acknowledgeMethod, IAlarmNotificationAction[] notificationActions, int nProjectHandle, Guid applObjectGuid, IInputAssistantCategory[] deactivationCategories, IInputAssistantCategory[] deactivationIntelliSenseCategories, IInputAssistantCategory[] detailsCategories, IInputAssistantCategory[] detailsIntelliSenseCategories, InputAssistantHelper inputAssistantHelper)
        {
            AcknowledgeMethod = acknowledgeMethod;
            AlarmStateTransitions = APEnvironment.AlarmStateGraphFactory.CreateInstance(acknowledgeMethod).Transitions;

            var items = new List<IconComboBoxItem>();
            foreach (IAlarmNotifiable notifiable in possibleNotifiables ?? new IAlarmNotifiable[0])
                items.Add(new IconComboBoxItem(notifiable.Name, DetermineIcon(notifiable), notifiable));
            UnderlyingModel.AddColumn(Strings.NotificationTableNotifiable_Title, HorizontalAlignment.Left, new AlarmNotifiableTreeTableViewRenderer(120), new IconComboBoxTreeTableViewEditor(items), true);
            foreach (AlarmStateTransition transition in AlarmStateTransitions)
                UnderlyingModel.AddColumn(Utils.GetAlarmStateTransitionName(transition), HorizontalAlignment.Center, new CheckBoxTreeTableViewRenderer(), new CheckBoxTreeTableViewEditor(), true);
            UnderlyingModel.AddColumn(Strings.NotificationTableDetails_Title, HorizontalAlignment.Left, new SingleLineIECTextEditorControlTreeTableViewEditor(nProjectHandle, applObjectGuid, detailsCategories, detailsIntelliSenseCategories, 150, null, listener, this), new SingleLineIECTextEditorControlTreeTableViewEditor(nProjectHandle, applObjectGuid, detailsCategories, detailsIntelliSenseCategories, 150, null, listener, this), true);
            var deactivationEditor = new SingleLineIECTextEditorControlTreeTableViewEditor(nProjectHandle, applObjectGuid, deactivationCategories, deactivationIntelliSenseCategories, 100, null, listener, this);
            UnderlyingModel.AddColumn(Strings.NotificationTableDeactivation_Title, HorizontalAlignment.Left, deactivationEditor, deactivationEditor, true);

            foreach (IAlarmNotificationAction action in notificationActions ?? new IAlarmNotificationAction[0])
                UnderlyingModel.AddRootNode(new AlarmNotificationTreeTableNode(action, this));
            EnsureEmptyNode();
        }

        internal AcknowledgeMethod AcknowledgeMethod { get; }

        internal AlarmStateTransition[] AlarmStateTransitions { get; }

        internal int RowCount
        {
            get { return Sentinel.ChildCount; }
        }

        internal AlarmNotificationTreeTableNode[] Nodes
        {
            get
            {
                var nodes = new AlarmNotificationTreeTableNode[Sentinel.ChildCount];
                for (int i = 0; i < nodes.Length; i++)
                    nodes[i] = (AlarmNotificationTreeTableNode)Sentinel.GetChild(i);
                return nodes;
            }
        }

        /// <summary>The icon of the notifiable's kind; null when the part has none.</summary>
        internal static Icon DetermineIcon(IAlarmNotifiable notifiable)
        {
            foreach (KeyValuePair<Type, string> entry in s_iconNames)
                if (notifiable != null && entry.Key.IsAssignableFrom(notifiable.GetType()))
                    return Utils.GetIcon(entry.Value);
            return null;
        }

        /// <summary>An empty row at the end (when the last row has an action, or there is none).</summary>
        internal void EnsureEmptyNode()
        {
            int nCount = Sentinel.ChildCount;
            if (nCount == 0 || !((AlarmNotificationTreeTableNode)Sentinel.GetChild(nCount - 1)).IsEmpty)
                UnderlyingModel.AddRootNode(new AlarmNotificationTreeTableNode(null, this));
        }

        internal void DeleteRow(int nIndex)
        {
            if (nIndex >= 0 && nIndex < Sentinel.ChildCount)
                UnderlyingModel.RemoveRootNode(nIndex);
        }

        internal void InsertRow(AlarmNotificationTreeTableNode node, int nIndex)
        {
            if (nIndex >= 0 && nIndex < Sentinel.ChildCount)
                UnderlyingModel.InsertRootNode(nIndex, node);
            else
                UnderlyingModel.AddRootNode(node);
        }

        /// <summary>
        /// The actions of the other model (of another acknowledge method) as new actions of this one: the same
        /// notifiable, deactivation and the relevant transitions this state graph has too.
        /// </summary>
        internal void Merge(AlarmNotificationTreeTableModel other)
        {
            int nInsert = Math.Max(0, Sentinel.ChildCount - 1);
            foreach (AlarmNotificationTreeTableNode otherNode in other.Nodes)
            {
                IAlarmNotificationAction otherAction = otherNode.AlarmNotificationAction;
                if (otherAction == null)
                    continue;
                IAlarmNotificationAction action = APEnvironment.AlarmNotificationActionFactory.CreateInstance(AcknowledgeMethod);
                action.Executable = otherAction.Executable;
                action.Deactivation = otherAction.Deactivation;
                foreach (AlarmStateTransition transition in AlarmStateTransitions)
                    if (otherAction.IsRelevantTransition(transition))
                        action.AddRelevantTransition(transition);
                InsertRow(new AlarmNotificationTreeTableNode(action, this), nInsert++);
            }
        }

        internal void RaiseChanged(AlarmNotificationTreeTableNode node)
        {
            base.RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
        }

        internal void RaiseAlarmNotificationAdded(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value)
        {
            if (AlarmNotificationAdded != null)
                AlarmNotificationAdded(node, iRow, iCol, value);
            EnsureEmptyNode();
        }

        internal void RaiseAlarmNotificationChanged(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value)
        {
            if (AlarmNotificationChanged != null)
                AlarmNotificationChanged(node, iRow, iCol, value);
        }
    }
}
