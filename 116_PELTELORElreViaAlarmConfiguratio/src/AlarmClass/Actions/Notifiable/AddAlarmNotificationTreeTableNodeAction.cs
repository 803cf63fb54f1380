using System.Linq;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Properties;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable
{
	/// <summary>
	/// An undoable action for adding an alarm notification tree table node action
	/// to an existing alarm notification tree table node.
	/// </summary>
	internal sealed class AddAlarmNotificationTreeTableNodeAction : AbstractAlarmNotificationTreeTableNodeAction, IUndoableAction
	{
		private IAlarmNotificationAction _newAlarmNotificationAction;

		#region Constructors
		/// <summary>
		/// Creates an <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.Notifiable.AddAlarmNotificationTreeTableNodeAction"/>.
		/// </summary>
		/// <param name="node">
		/// The associated <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.AlarmNotificationTreeTableNode"/>.
		/// </param>
		/// <param name="iRow">
		/// The selected row.
		/// </param>
		/// <param name="iCol">
		/// The selected column.
		/// </param>
		/// <param name="value">
		/// The value to be inserted in the editor.
		/// </param>
		/// <param name="alarmClassObjectModel">
		/// An data model for an <see cref="PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass"/>.
		/// </param>
		/// <param name="alarmClassObjectEditorModelListener">
		/// Listens to changes of the model.
		/// </param>
		internal AddAlarmNotificationTreeTableNodeAction(AlarmNotificationTreeTableNode node, int iRow, int iCol, object value,
			IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			:
			base(node, iRow, iCol, value, alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			// Only IAlarmNotifiable values create an action; for call or variable notifiables the
			// action stays inert.
			if (value is IAlarmNotifiable)
			{
				_newAlarmNotificationAction = APEnvironment.AlarmNotificationActionFactory.CreateInstance(
					alarmClassObjectModel.AlarmNotificationTreeTableModel.AcknowledgeMethod);
				_newAlarmNotificationAction.Executable = ((IAlarmNotifiable)value).NewInstance;
				// Every transition of the acknowledge method's state graph starts out relevant.
				// The node's wrappers are then all selected so the view matches.
				AlarmStateTransition[] transitions = _newAlarmNotificationAction.StateGraph.Transitions;
				for (int i = 0; i < transitions.Length; ++i)
				{
					_newAlarmNotificationAction.AddRelevantTransition(transitions[i]);
				}
				for (int i = 0; i < node.AlarmStateTransitionWrappers.Length; ++i)
				{
					node.AlarmStateTransitionWrappers[i].Selected = true;
				}
				_bUndoRedoPossible = true;
			}
		} // AddAlarmNotificationTreeTableNodeAction
		#endregion

		#region IUndoableAction Members
		/// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.IAlarmClassObjectModel.Description"/>
		public string Description
		{
			get { return Strings.AddAlarmNotificationTreeTableNodeAction_Description; }
		} // Description

		/// <summary>
		/// Inverses the alarm notification action of the node. I.e. removes it from the node.
		/// </summary>
		/// <returns>
		/// The affected position in the editor.
		/// </returns>
		public object Undo()
		{
			if (_bUndoRedoPossible)
			{
				_node.AlarmNotificationAction = null;
				// Deletes the row after the node, which is the empty row added by Redo, and
				// EnsureEmptyNode then recreates a single empty row.
				_alarmClassObjectModel.AlarmNotificationTreeTableModel.DeleteRow(_iRow + 1);
				_alarmClassObjectModel.AlarmNotificationTreeTableModel.EnsureEmptyNode();
				_alarmClassObjectModel.AlarmClassObjectToModify.RemoveNotificationAction(_newAlarmNotificationAction);
				_alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
			}
			return _editorPosition;
		} // Undo

		/// <summary>
		/// Ensures the new alarm notification action of the node. I.e. adds it to the node.
		/// </summary>
		/// <returns>
		/// The affected position in the editor.
		/// </returns>
		public object Redo()
		{
			if (_bUndoRedoPossible)
			{
				_node.AlarmNotificationAction = _newAlarmNotificationAction;
				// Gives the table an empty row to type into after the node is filled.
				_alarmClassObjectModel.AlarmNotificationTreeTableModel.EnsureEmptyNode();
				_alarmClassObjectModel.AlarmClassObjectToModify.AddNotificationAction(_newAlarmNotificationAction);
				_alarmClassObjectModel.AlarmNotificationTreeTableModel.RaiseChanged(_node);
			}
			return _editorPosition;
		} // Redo
		#endregion
	} // AddAlarmNotificationTreeTableNodeAction
}
