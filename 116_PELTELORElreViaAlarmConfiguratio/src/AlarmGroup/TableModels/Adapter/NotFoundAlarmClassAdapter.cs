using System.Drawing;

using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Adapter
{
	/// <summary>
	/// Fallback alarm class adapter indicating the alarm class is not found
	/// </summary>
	internal sealed class NotFoundAlarmClassAdapter : IAlarmClassAdapter
	{
		/// <summary>
		/// <see cref="IAlarmClassAdapter.Name"/>
		/// </summary>
		public string Name
		{
			// Shown in place of a class name when the referenced alarm class cannot be resolved,
			// so the cell still has readable text.
			get { return Strings.NoFound_Text; }
		}

		/// <summary>
		/// <see cref="IAlarmClassAdapter.Available"/>
		/// </summary>
		public bool Available
		{
			// Always false, so the alarm class renderer marks the cell as a problem and draws no
			// icon.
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
