using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Properties;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions
{
	/// <summary>
	/// An undoable action for changing the priority of an alarm class.
	/// </summary>
	internal sealed class ChangePriorityAction : AbstractAction, IUndoableAction
	{
		/// <summary>
		/// Both values are stored, unlike the flag actions, so Undo restores the exact former
		/// priority.
		/// </summary>
		private byte _byOldPriority;
		private byte _byNewPriority;

		#region Constructors
		/// <summary>
		/// Creates a <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.ChangePriorityAction"/>.
		/// </summary>
		/// <param name="byOldPriority">
		/// The former priority.
		/// </param>
		/// <param name="byNewPriority">
		/// The latter priority.
		/// </param>
		/// <param name="alarmClassObjectModel">
		/// An data model for an <see cref="PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass"/>.
		/// </param>
		/// <param name="alarmClassObjectEditorModelListener">
		/// Listens to changes of the model.
		/// </param>
		internal ChangePriorityAction(byte byOldPriority, byte byNewPriority, IAlarmClassObjectModel alarmClassObjectModel,
			IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			:
			base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			_byOldPriority = byOldPriority;
			_byNewPriority = byNewPriority;
		} // ChangePriorityAction
		#endregion

		#region IUndoableAction implementation
		/// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.IAlarmClassObjectModel.Description"/>
		public string Description
		{
			get { return String.Format(Strings.ChangePriorityAction_Description, _byOldPriority, _byNewPriority); }
		} // Description

		/// <summary>
		/// Changes the model's priority to the former value.
		/// </summary>
		/// <returns>
		/// The affected position in the editor.
		/// </returns>
		public object Undo()
		{
			// The model is written before the listener is notified, so the editor reads the
			// updated priority.
			_alarmClassObjectModel.AlarmClassObjectToModify.Priority = _byOldPriority;
			_alarmClassObjectEditorModelListener.PriorityChanged(_byOldPriority);
			return EditorPosition.BASIC_TEXT_PRIORITY;
		} // Undo

		/// <summary>
		/// Changes the model's priority to the new value.
		/// </summary>
		/// <returns>
		/// The affected position in the editor.
		/// </returns>
		public object Redo()
		{
			_alarmClassObjectModel.AlarmClassObjectToModify.Priority = _byNewPriority;
			_alarmClassObjectEditorModelListener.PriorityChanged(_byNewPriority);
			return EditorPosition.BASIC_TEXT_PRIORITY;
		} // Redo
		#endregion
	} // ChangePriorityAction
}
