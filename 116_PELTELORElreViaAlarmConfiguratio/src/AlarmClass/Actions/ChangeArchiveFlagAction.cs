using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Properties;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions
{
	/// <summary>
	/// An undoable action for changing the Archiving flag of an alarm class.
	/// </summary>
	internal sealed class ChangeArchiveFlagAction : AbstractAction, IUndoableAction
	{
		private bool _bNewFlag;

		#region Constructors
		/// <summary>
		/// Creates a <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.ChangeArchiveFlagAction"/>.
		/// </summary>
		/// <param name="bNewFlag">
		/// The new value of the Archiving flag.
		/// </param>
		/// <param name="alarmClassObjectModel">
		/// An data model for an <see cref="PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass"/>.
		/// </param>
		/// <param name="alarmClassObjectEditorModelListener">
		/// Listens to changes of the model.
		/// </param>
		internal ChangeArchiveFlagAction(bool bNewFlag, IAlarmClassObjectModel alarmClassObjectModel,
			IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			:
			base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			_bNewFlag = bNewFlag;
		} // ChangeArchiveFlagAction
		#endregion

		#region IUndoableAction implementation
		/// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.IAlarmClassObjectModel.Description"/>
		public string Description
		{
			get { return String.Format(Strings.ChangeArchiveFlagAction_Description, _bNewFlag); }
		} // Description

		/// <summary>
		/// Inverses the Archiving flag of the model.
		/// </summary>
		/// <returns>
		/// The affected position in the editor.
		/// </returns>
		public object Undo()
		{
			// Undo writes the inverse of the new flag rather than a stored old value, so it
			// restores the state only if the flag really changed when the action was made.
			_alarmClassObjectModel.AlarmClassObjectToModify.Archiving = !_bNewFlag;
			// The listener is told after the model is set, so the editor shows the value already
			// stored.
			_alarmClassObjectEditorModelListener.ArchivingChanged(!_bNewFlag);
			return EditorPosition.BASIC_CHECKBOX_ARCHIVE;
		} // Undo

		/// <summary>
		/// Ensures the new Archiving flag of the model.
		/// </summary>
		/// <returns>
		/// The affected position in the editor.
		/// </returns>
		public object Redo()
		{
			_alarmClassObjectModel.AlarmClassObjectToModify.Archiving = _bNewFlag;
			_alarmClassObjectEditorModelListener.ArchivingChanged(_bNewFlag);
			return EditorPosition.BASIC_CHECKBOX_ARCHIVE;
		} // Redo
		#endregion
	} // ChangeArchiveFlagAction
}
