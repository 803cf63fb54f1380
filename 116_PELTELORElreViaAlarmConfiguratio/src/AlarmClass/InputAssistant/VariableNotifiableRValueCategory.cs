using System;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
#pragma warning disable 1587
/// <summary>
/// Represents the PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.InputAssistant namespace and contains all related types.
/// </summary>
#pragma warning restore 1587
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.InputAssistant
{
	/// <summary>
	/// Represents the input assistant category containing the placeholders that can be used in <see cref="IVariableNotifiable.RValue"/>.
	/// </summary>
	internal sealed class VariableNotifiableRValueCategory : IInputAssistantCategory
	{
		/// <summary>
		/// Holds the alarm class object model.
		/// </summary>
		private IAlarmClassObjectModel _alarmClassObjectModel;

		/// <summary>
		/// Initializes a new instance of the <see cref="VariableNotifiableRValueCategory"/> class.
		/// </summary>
		/// <param name="alarmClassObjectModel">The alarm class object model.</param>
		internal VariableNotifiableRValueCategory(IAlarmClassObjectModel alarmClassObjectModel)
		{
			_alarmClassObjectModel = alarmClassObjectModel;
		}
		
		#region IInputAssistantCategory Members

		/// <summary>
		/// Gets or sets the name of the category.
		/// </summary>
		public string Name
		{
			get { return Strings.PlaceholderCategory_Name; }
			// The name is fixed; assignments are ignored.
			set { }
		}

		/// <summary>
		/// Gets a value indicating whether the structured view should be enabled.
		/// </summary>
		public bool EnableStructuredView
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the items of the category. Null if not cached.
		/// </summary>
		/// <param name="bStructuredView">Specifies whether these items will be used in a structured view.</param>
		/// <param name="nProjectHandle">A valid project handle.</param>
		/// <param name="objectGuid">The guid of the object this input assistant reacts to.</param>
		/// <returns>An array of items or null.</returns>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			IInputAssistantItem[] items = null;
			// Placeholders are only offered for a selected variable notifiable with a non-empty
			// left-hand side; otherwise null is returned.
			if(null != _alarmClassObjectModel.SelectedAlarmNotifiable)
			{
				IVariableNotifiable variable = _alarmClassObjectModel.SelectedAlarmNotifiable as IVariableNotifiable;
				if(null != variable && ! string.IsNullOrEmpty(variable.LValue))
				{
					items = new IInputAssistantItem[] {
						new PlaceholderInputAssistantItem("STATE", Strings.PlaceholderStateDocumentation_Text),
						new PlaceholderInputAssistantItem("ALARM", Strings.PlaceholderAlarmDocumentation_Text)
						};
				}
			}
			return items;
		}
		#endregion
	}
}
