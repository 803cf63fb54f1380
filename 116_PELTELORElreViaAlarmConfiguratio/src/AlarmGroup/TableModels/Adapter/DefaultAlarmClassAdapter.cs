using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Adapter
{
	/// <summary>
	/// Default implementation of the <see cref="IAlarmClassAdapter"/> interface
	/// </summary>
	internal sealed class DefaultAlarmClassAdapter : IAlarmClassAdapter
	{
		private IAlarmClassObject _alarmClass;

		private IAlarm _alarm;

		private int _iProjectHandle;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="alarmClass">The alarm class</param>
		/// <param name="alarm">The alarm</param>
		/// <param name="iProjectHandle">The project handle of the current project</param>
		internal DefaultAlarmClassAdapter(IAlarmClassObject alarmClass, IAlarm alarm, int iProjectHandle)
		{
			// Every member dereferences this field without a null check, so a null class would
			// throw on first use.
			Debug.Assert(alarmClass != null, "DefaultAlarmClassAdapter needs a valid IAlarmClassObject instance");
			this._alarmClass = alarmClass;
			this._alarm = alarm;
			this._iProjectHandle = iProjectHandle;
		}

		/// <summary>
		/// Reloads the alarm class <see cref="IAlarmClassObject"/> instance from the current Alarm <see cref="IAlarm"/> instance
		/// </summary>
		void ReloadAlarmClassIfNecessary()
		{
			// A missing MetaObject means the stored class could not be resolved, so it is looked
			// up again through the alarm.
			if (this._alarmClass.MetaObject == null)
			{
				try
				{
					this._alarmClass = this._alarm.GetAlarmClass(this._iProjectHandle);
				}
				catch (PELTELOR.ElreVia.Core.Objects.InvalidObjectGuidException)
				{
					// If we get an exception when reloading the alarm class
					// we simply ignore it and continue
				}
			}
		}

		/// <summary>
		/// <see cref="IAlarmClassAdapter.Name"/>
		/// </summary>
		public string Name
		{
			get
			{
				this.ReloadAlarmClassIfNecessary();

				// Checked again because the reload may have failed or also returned an unresolved
				// class.
				if (this._alarmClass.MetaObject == null)
				{
					return Strings.NoFound_Text;
				}

				return this._alarmClass.MetaObject.Name;
			}
		}

		/// <summary>
		/// <see cref="IAlarmClassAdapter.Available"/>
		/// </summary>
		public bool Available
		{
			get
			{
				// Reloads first so availability matches what Name reports for the same cell.
				this.ReloadAlarmClassIfNecessary();
				return this._alarmClass.MetaObject != null;
			}
		}

		/// <summary>
		/// <see cref="IAlarmClassAdapter.Icon"/>
		/// </summary>
		public Icon Icon
		{
			get
			{
				// Does not reload, so the icon reflects the instance held at this moment.
				return AlarmTreeTableModel.DetermineIcon(this._alarmClass);
			}
		}
	}
}
