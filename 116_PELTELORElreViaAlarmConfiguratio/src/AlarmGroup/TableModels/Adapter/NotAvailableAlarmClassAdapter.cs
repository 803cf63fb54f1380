using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Adapter
{
	/// <summary>
	/// Fallback alarm class adapter, indicating the alarm is not available/valid because the configuration is incomplete
	/// </summary>
	internal sealed class NotAvailableAlarmClassAdapter : IAlarmClassAdapter
	{
		/// <summary>
		/// <see cref="IAlarmClassAdapter.Name"/>
		/// </summary>
		public string Name
		{
			// Shown when the configuration is incomplete, so the cell names the reason instead of
			// staying blank.
			get { return Strings.NotAvailable_Text; }
		}

		/// <summary>
		/// <see cref="IAlarmClassAdapter.Available"/>
		/// </summary>
		public bool Available
		{
			// Always false, so the cell is flagged as a problem just like an unresolved class.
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
