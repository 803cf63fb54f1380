using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Adapter
{
	/// <summary>
	/// Fallback adapter used for showing the fact that an alarm class has to be selected.
	/// </summary>
	internal sealed class NotSelectedAlarmClassAdapter : IAlarmClassAdapter
	{
		/// <summary>
		/// <see cref="IAlarmClassAdapter.Name"/>
		/// </summary>
		public string Name
		{
			// Shown while no alarm class has been chosen yet, prompting the user to pick one.
			get { return Strings.PleaseSelect_Text; }
		}

		/// <summary>
		/// <see cref="IAlarmClassAdapter.Available"/>
		/// </summary>
		public bool Available
		{
			// Always false, so an unselected class is flagged as a problem until one is picked.
			get { return false; }
		}

		/// <summary>
		/// <see cref="IAlarmClassAdapter.Icon"/>
		/// </summary>
		public Icon Icon
		{
			get { return null; }
		}
	}
}
