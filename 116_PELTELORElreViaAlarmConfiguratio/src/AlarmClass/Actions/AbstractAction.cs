using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions
{
	/// <summary>
	/// An abstract base class for actions.
	/// </summary>
	internal abstract class AbstractAction
	{
		/// <summary>
		/// A data model for an <see cref="PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass"/>.
		/// </summary>
		protected IAlarmClassObjectModel _alarmClassObjectModel;
		/// <summary>
		/// Listens to changes of the model.
		/// </summary>
		protected IAlarmClassObjectEditorModelListener _alarmClassObjectEditorModelListener;

		/// <summary>
		/// Creates an <see cref="PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions.AbstractAction"/>.
		/// </summary>
		/// <param name="alarmClassObjectModel">
		/// An data model for an <see cref="PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass"/>.
		/// </param>
		/// <param name="alarmClassObjectEditorModelListener">
		/// Listens to changes of the model.
		/// </param>
		protected AbstractAction(IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
			:
			base()
		{
			_alarmClassObjectModel = alarmClassObjectModel;
			_alarmClassObjectEditorModelListener = alarmClassObjectEditorModelListener;
		} // AbstractAction

		#region IUndoableAction Implementation
		/// <summary>
		/// We do not need to merge actions.
		/// </summary>
		/// <returns>
		/// <see langword="false"/>;
		/// </returns>
		public bool Merge(IUndoableAction action)
		{
			// Always false, so every edit stays a separate undo step and no two are combined.
			return false;
		}
		#endregion
	} // AbstractAction
}
