/*
 * Clipboard payload holding an array of alarm notification actions for copy and paste. The
 * internal constructor wraps an existing array, while the public parameterless constructor leaves
 * it null until the setter of the private AlarmNotificationActionsToStore property fills it. That
 * property converts between the typed array and an object array stored under the KEYWORD tag.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
	using System;

	using PELTELOR.ElreVia.AlarmConfigurationObjects;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

	[TypeGuid("{427D62A5-53A5-4564-A612-22229BD81784}")]
	[StorageVersion("3.4.3.0")]
    public class AlarmNotificationActionClipboardData : GenericObject2, IClipboardData, IArchivable
	{
		#region constants

		/// <summary>
		/// Serves both as the serialization key and as the clipboard format string returned by
		/// Format.
		/// </summary>
		public const string KEYWORD = "AlarmNotificationActions";

		#endregion

		#region private fields
		
		private IAlarmNotificationAction[] _alarmNotificationActions;

		#endregion

		#region construction and destruction

		public AlarmNotificationActionClipboardData():
			base()
		{
		}

		internal AlarmNotificationActionClipboardData(
			IAlarmNotificationAction[] alarmNotificationActions):
			base()
		{
			_alarmNotificationActions = alarmNotificationActions;
		}
		#endregion

		#region internal properties

		internal IAlarmNotificationAction[] AlarmNotificationActions
		{
			get { return _alarmNotificationActions;	}
		}

		#endregion
		#region private storage property

		[DefaultSerialization(KEYWORD)]
		[StorageVersion("3.4.3.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private object[] AlarmNotificationActionsToStore
		{
			get
			{
				// The getter needs the array to be set: on an instance made with the parameterless
				// constructor and not yet filled, reading Length throws NullReferenceException.
				object[] objectList = new object[this._alarmNotificationActions.Length];

				Array.Copy(this._alarmNotificationActions,
					objectList, this._alarmNotificationActions.Length);

				return objectList;
			}
			set 
			{
				this._alarmNotificationActions = new IAlarmNotificationAction[value.Length];
				Array.Copy(value, this._alarmNotificationActions, value.Length);
			}
		}

		#endregion

		#region IClipboardData Members

		public string Format
		{
			get { return KEYWORD; }
		}
		#endregion
	}
}
