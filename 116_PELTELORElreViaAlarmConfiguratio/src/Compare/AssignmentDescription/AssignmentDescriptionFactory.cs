using System;
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	/// <summary>
	/// Erzeugt Instanzen für IAssignmentDescription
	/// </summary>
	internal sealed class AssignmentDescriptionFactory
	{
		#region static
		/// <summary>
		/// Created lazily on first access; there is no locking, so concurrent first calls may each
		/// create an instance.
		/// </summary>
		private static AssignmentDescriptionFactory s_Instance;

		internal static AssignmentDescriptionFactory Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new AssignmentDescriptionFactory();
				}
				return s_Instance;
			}
		}
		#endregion

		/// <summary>
		/// Private so instances come only from Instance.
		/// </summary>
		private AssignmentDescriptionFactory() { }

		/// <summary>
		/// iIndex is the alarm's position in the group's alarm array.
		/// </summary>
		internal IAlarmAssignmentDescription CreateAlarmAssignmentDescription(int iIndex)
		{
			return new Implementations.AlarmAssignmentDescription(iIndex);
		}

		/// <summary>
		/// Erzeugt eine Instanz, die angibt, daß es sich bei einer Assignment-Description um eine Ausrückvariable handelt.
		/// </summary>
		/// <param name="iIndex">
		/// Der Index des Alarms in der Alarmliste.
		/// </param>
		/// <param name="iWhichLatchVariable">
		/// Die wievielte Ausrückvariable des Alarms betroffen ist.
		/// </param>
		/// <returns>
		/// Die assoziierte Instanz.
		/// </returns>
		internal ILatchVariableAssignmentDescription CreateLatchVariableAssignmentDescription(int iIndex, int iWhichLatchVariable)
		{
			return new Implementations.LatchVariableAssignmentDescription(iIndex, iWhichLatchVariable);
		}

		/// <summary>
		/// Not bound to an alarm index; only the state is stored.
		/// </summary>
		internal IAlarmStateAssignmentDescription CreateAlarmStateAssignmentDescription(AlarmConfigurationObjects.AlarmState eAlarmState)
		{
			return new Implementations.AlarmStateAssignmentDescription(eAlarmState);
		}

		/// <summary>
		/// iIndex is passed on as the notification action index of the base class.
		/// </summary>
		internal IAlarmStateTransitionAssignmentDescription CreateAlarmStateTransitionAssignmentDescription(int iIndex, AlarmConfigurationObjects.AlarmStateTransition eAlarmStateTransition)
		{
			return new Implementations.AlarmStateTransitionAssignmentDescription(iIndex, eAlarmStateTransition);
		}

		internal INotificationActionAssignmentDescription CreateNotificationActionAssignmentDescription(int iIndex)
		{
			return new Implementations.NotificationActionAssignmentDescription(iIndex);
		}

		/// <summary>
		/// Erzeugt eine Instanz, die angibt, daß es sich bei einer Assignment-Description um eine Parameter-Variable handelt.
		/// </summary>
		/// <param name="iIndex">
		/// Der Index der Benachrichtigungsaktion in der Alarmaktivitäten-Liste.
		/// </param>
		/// <param name="iParameterIndex">
		/// Der Index des Parameters in der Argumentliste der Benachrichtigungsaktion.
		/// </param>
		/// <returns>
		/// Die assoziierte Instanz.
		/// </returns>
		internal IParameterAssignmentDescription CreateParameterAssignmentDescription(int iIndex, int iParameterIndex)
		{
			return new Implementations.ParameterAssignmentDescription(iIndex, iParameterIndex);
		}
	}
}
