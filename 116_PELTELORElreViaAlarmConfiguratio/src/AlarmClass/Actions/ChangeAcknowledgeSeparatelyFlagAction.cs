using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Properties;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions
{
	/// <summary>
	/// An undoable action for changing the Acknowledge separately flag of an alarm class.
	/// </summary>
	internal sealed class ChangeAcknowledgeSeparatelyFlagAction : AbstractAction, IUndoableAction
	{
		private bool _bNewFlag;

		#region Constructors
		/// <summary>
		/// Creates a <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.ChangeAcknowledgeSeparatelyFlagAction"/>.
		/// </summary>
		/// <param name="bNewFlag">
		/// The new value of the Acknowledge separately flag.
		/// </param>
		/// <param name="alarmClassObjectModel">
		/// An data model for an <see cref="PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass"/>.
		/// </param>
		/// <param name="alarmClassObjectEditorModelListener">
		/// Listens to changes of the model.
		/// </param>
		internal ChangeAcknowledgeSeparatelyFlagAction(bool bNewFlag, IAlarmClassObjectModel alarmClassObjectModel,
			IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			:
			base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			_bNewFlag = bNewFlag;
		} // ChangeAcknowledgeSeparatelyFlagAction
		#endregion

		#region IUndoableAction implementation
		/// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.IAlarmClassObjectModel.Description"/>
		public string Description
		{
			// Formats with the new flag only, so the text is the same for Undo and Redo.
			get { return String.Format(Strings.ChangeAcknowledgeSeparatelyAction_Description, _bNewFlag); }
		} // Description

		/// <summary>
		/// Inverses the Acknowledge separately flag of the model.
		/// </summary>
		/// <returns>
		/// The affected position in the editor.
		/// </returns>
		public object Undo()
		{
			// Undo writes the negated new flag, which matches the prior state only if the action
			// was created for an actual change.
			_alarmClassObjectModel.AlarmClassObjectToModify.AcknowledgeSeparately = !_bNewFlag;
			_alarmClassObjectEditorModelListener.AcknowledgeSeparatelyChanged(!_bNewFlag);
			return EditorPosition.ADVANCED_CHECKBOX_ACK_SEPARATELY;
		} // Undo

		/// <summary>
		/// Ensures the new Acknowledge separately flag of the model.
		/// </summary>
		/// <returns>
		/// The affected position in the editor.
		/// </returns>
		public object Redo()
		{
			_alarmClassObjectModel.AlarmClassObjectToModify.AcknowledgeSeparately = _bNewFlag;
			_alarmClassObjectEditorModelListener.AcknowledgeSeparatelyChanged(_bNewFlag);
			return EditorPosition.ADVANCED_CHECKBOX_ACK_SEPARATELY;
		} // Redo
		#endregion
	} // ChangeAcknowledgeSeparatelyFlagAction
}
