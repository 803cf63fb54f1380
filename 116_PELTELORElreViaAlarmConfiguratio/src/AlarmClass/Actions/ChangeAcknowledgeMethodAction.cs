using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Properties;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions
{
	/// <summary>
	/// An undoable action for changing the acknowledge method of an alarm class.
	/// In dealing with the method it takes the table models, a list of notification actions, 
	/// the display options and the old acknowledge method into account.
	/// </summary>
	internal sealed class ChangeAcknowledgeMethodAction : AbstractAction, IUndoableAction
	{
		private AcknowledgeMethod _oldAcknowledgeMethod;
		private AcknowledgeMethod _newAcknowledgeMethod;

		private AlarmNotificationTreeTableModel _oldAlarmNotificationTableModel;
		private AlarmNotificationTreeTableModel _newAlarmNotificationTableModel;
		private IAlarmNotificationAction[] _oldAlarmNotificationActions;
		private IAlarmNotificationAction[] _newAlarmNotificationActions;
		private DisplayOptionsTreeTableModel _oldDisplayOptionsTableModel;
		private DisplayOptionsTreeTableModel _newDisplayOptionsTableModel;
		/// <summary>
		/// Display options per alarm state, captured at construction; the state sets come from the
		/// state graphs of the old and new acknowledge methods.
		/// </summary>
		private Dictionary<AlarmState, IDisplayOptions> _oldDisplayOptions = new Dictionary<AlarmState, IDisplayOptions>();
		private Dictionary<AlarmState, IDisplayOptions> _newDisplayOptions = new Dictionary<AlarmState, IDisplayOptions>();

		#region Constructors
		/// <summary>
		/// Creates a <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.ChangeAcknowledgeMethodAction"/>.
		/// </summary>
		/// <param name="oldAcknowledgeMethod">
		/// The old acknowledge method.
		/// </param>
		/// <param name="newAcknowledgeMethod">
		/// The new acknowledge method.
		/// </param>
		/// <param name="oldAlarmNotificationTableModel">
		/// The old alarm notification tree table model.
		/// </param>
		/// <param name="newAlarmNotificationTableModel">
		/// The new alarm notification tree table model.
		/// </param>
		/// <param name="oldDisplayOptionsTableModel">
		/// The old display options tree table model.
		/// </param>
		/// <param name="newDisplayOptionsTableModel">
		/// The new display options tree table model.
		/// </param>
		/// <param name="alarmClassObjectModel">
		/// A data model for an <see cref="PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass"/>.
		/// </param>
		/// <param name="alarmClassObjectEditorModelListener">
		/// Listens to changes of the model.
		/// </param>
		internal ChangeAcknowledgeMethodAction(AcknowledgeMethod oldAcknowledgeMethod, AcknowledgeMethod newAcknowledgeMethod,
			AlarmNotificationTreeTableModel oldAlarmNotificationTableModel, AlarmNotificationTreeTableModel newAlarmNotificationTableModel,
			DisplayOptionsTreeTableModel oldDisplayOptionsTableModel, DisplayOptionsTreeTableModel newDisplayOptionsTableModel,
			IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			:
			base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			_oldAcknowledgeMethod = oldAcknowledgeMethod;
			_newAcknowledgeMethod = newAcknowledgeMethod;
			_oldAlarmNotificationTableModel = oldAlarmNotificationTableModel;
			_newAlarmNotificationTableModel = newAlarmNotificationTableModel;
			_oldDisplayOptionsTableModel = oldDisplayOptionsTableModel;
			_newDisplayOptionsTableModel = newDisplayOptionsTableModel;
			// The following line is necessary, because only in the new table model we have the information,
			// whether an alarm notification action is relevant or not. But this info is necessary for the undo
			// method to restore also the relevant transitions of the old alarmm notification action.
			_newDisplayOptionsTableModel.Merge(_oldDisplayOptionsTableModel);
			// The constructor merges into the new table models, so it changes the passed-in new
			// models as a side effect.
			_newAlarmNotificationTableModel.Merge(_oldAlarmNotificationTableModel);
			// get old and new display options
			AlarmState[] alarmStates = APEnvironment.AlarmStateGraphFactory.CreateInstance(
				oldAcknowledgeMethod).States;
			for (int i = 0; i < alarmStates.Length; i++)
			{
				_oldDisplayOptions.Add(alarmStates[i], alarmClassObjectModel.AlarmClassObjectToModify.GetDisplayOptions(alarmStates[i]));
			}
			alarmStates = APEnvironment.AlarmStateGraphFactory.CreateInstance(newAcknowledgeMethod).States;
			for (int i = 0; i < alarmStates.Length; i++)
			{
				IDisplayOptions oldDisplayOptions = null;
				// Only states that exist in both the old and new state graphs carry their display
				// options over. States unique to the new method get no entry and so are left
				// without display options after Redo.
				if (_oldDisplayOptions.TryGetValue(alarmStates[i], out oldDisplayOptions))
				{
					_newDisplayOptions.Add(alarmStates[i], oldDisplayOptions);
				}
			}
			// get old alarm notification actions
			_oldAlarmNotificationActions = alarmClassObjectModel.AlarmClassObjectToModify.NotificationActions;
			// get new alarm notification actions
			AlarmNotificationTreeTableNode[] nodes = _newAlarmNotificationTableModel.Nodes;
			List<IAlarmNotificationAction> lNewAlarmNotificationActions = new List<IAlarmNotificationAction>();
			if (nodes != null)
			{
				for (int i = 0; i < nodes.Length; ++i)
				{
					// Nodes without an action, such as an empty trailing row, are skipped.
					if (nodes[i].AlarmNotificationAction != null)
					{
						lNewAlarmNotificationActions.Add(nodes[i].AlarmNotificationAction);
					}
				}
			}
			_newAlarmNotificationActions = lNewAlarmNotificationActions.ToArray();
		} // ChangeAcknowledgeMethodAction
		#endregion

		#region IUndoableAction Members
		/// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.IAlarmClassObjectModel.Description"/>
		public string Description
		{
			get { return String.Format(Strings.ChangeAcknowledgeMethodAction_Description, _oldAcknowledgeMethod, _newAcknowledgeMethod); }
		} // Description

		/// <summary>
		/// Inverses the acknowledge method of the model. I.e. it changes the acknowledge method of the 
		/// model <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.IAlarmClassObjectModel"/> to the old 
		/// acknowledge method.
		/// </summary>
		/// <returns>
		/// The affected position in the editor.
		/// </returns>
		public object Undo()
		{
			_alarmClassObjectModel.AlarmClassObjectToModify.AcknowledgeMethod = _oldAcknowledgeMethod;
			_alarmClassObjectEditorModelListener.AcknowledgeMethodChanged(_oldAcknowledgeMethod);
			// The listener and the object model are switched to the same pair of table models, so
			// the view and the model stay consistent.
			_alarmClassObjectEditorModelListener.SetTableModel(_oldAlarmNotificationTableModel);
			_alarmClassObjectEditorModelListener.SetTableModel(_oldDisplayOptionsTableModel);
			_alarmClassObjectModel.SetTableModels(_oldAlarmNotificationTableModel, _oldDisplayOptionsTableModel);
			// remove display options
			foreach (AlarmState alarmState in _newDisplayOptions.Keys)
			{
				_alarmClassObjectModel.AlarmClassObjectToModify.RemoveDisplayOptions(alarmState);
			}
			foreach (KeyValuePair<AlarmState, IDisplayOptions> kvp in _oldDisplayOptions)
			{
				_alarmClassObjectModel.AlarmClassObjectToModify.SetDisplayOptions(kvp.Key, kvp.Value);
			}
			// remove alarm notification actions
			if (_newAlarmNotificationActions != null)
			{
				int iLen = _newAlarmNotificationActions.Length;
				if (0 < iLen)
				{
					// Removes by index from the back, one call per new action, on the assumption
					// that the class holds exactly those actions. Removing from the front would
					// shift indices.
					for (int i = iLen - 1; i >= 0; --i)
					{
						_alarmClassObjectModel.AlarmClassObjectToModify.RemoveNotificationActionAt(i);
					}
				}
			}
			if (_oldAlarmNotificationActions != null)
			{
				int iLen = _oldAlarmNotificationActions.Length;
				if (0 < iLen)
				{
					// Re-added in the original order so the restored list matches the one captured
					// at construction.
					for (int i = 0; i < iLen; ++i)
					{
						_alarmClassObjectModel.AlarmClassObjectToModify.AddNotificationAction(_oldAlarmNotificationActions[i]);
					}
				}
			}
			return EditorPosition.ADVANCED_TABLE_NOTIFIABLE;
		} // Undo

		/// <summary>
		/// Ensures the new acknowledge method of the model. I.e. it changes the acknowledge method of the 
		/// model <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.IAlarmClassObjectModel"/> to the new 
		/// acknowledge method.
		/// </summary>
		/// <returns>
		/// The affected position in the editor.
		/// </returns>
		public object Redo()
		{
			_alarmClassObjectModel.AlarmClassObjectToModify.AcknowledgeMethod = _newAcknowledgeMethod;
			_alarmClassObjectEditorModelListener.AcknowledgeMethodChanged(_newAcknowledgeMethod);
			_alarmClassObjectEditorModelListener.SetTableModel(_newAlarmNotificationTableModel);
			_alarmClassObjectEditorModelListener.SetTableModel(_newDisplayOptionsTableModel);
			_alarmClassObjectModel.SetTableModels(_newAlarmNotificationTableModel, _newDisplayOptionsTableModel);
			// remove display options
			foreach (AlarmState alarmState in _oldDisplayOptions.Keys)
			{
				_alarmClassObjectModel.AlarmClassObjectToModify.RemoveDisplayOptions(alarmState);
			}
			foreach (KeyValuePair<AlarmState, IDisplayOptions> kvp in _newDisplayOptions)
			{
				_alarmClassObjectModel.AlarmClassObjectToModify.SetDisplayOptions(kvp.Key, kvp.Value);
			}
			// remove alarm notification actions
			if (_oldAlarmNotificationActions != null)
			{
				int iLen = _oldAlarmNotificationActions.Length;
				if (0 < iLen)
				{
					for (int i = iLen - 1; i >= 0; --i)
					{
						_alarmClassObjectModel.AlarmClassObjectToModify.RemoveNotificationActionAt(i);
					}
				}
			}
			if (_newAlarmNotificationActions != null)
			{
				int iLen = _newAlarmNotificationActions.Length;
				if (0 < iLen)
				{
					for (int i = 0; i < iLen; ++i)
					{
						_alarmClassObjectModel.AlarmClassObjectToModify.AddNotificationAction(_newAlarmNotificationActions[i]);
					}
				}
			}
			return EditorPosition.ADVANCED_TABLE_NOTIFIABLE;
		} // Redo
		#endregion
	} // ChangeAcknowledgeMethodAction
}
