using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription.Implementations
{
	/// <summary>
	/// Holds only the index of the alarm in the alarm list; instances never change after
	/// construction.
	/// </summary>
	internal class AlarmAssignmentDescription : IAlarmAssignmentDescription
	{
		private Int32 _iIndex;

		internal AlarmAssignmentDescription(Int32 iIndex)
		{
			_iIndex = iIndex;
		}

		public Int32 Index
		{
			get { return _iIndex; }
		}
	}
}
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription.Implementations
{
	/// <summary>
	/// Implementiert die Entwurfsmuster-Schnittstellen fuer NotificationActions und Alarm-Zustandsaenderungen
	/// </summary>
	internal sealed class AlarmStateTransitionAssignmentDescription : NotificationActionAssignmentDescription, IAlarmStateTransitionAssignmentDescription
	{
		#region member fields
		private AlarmConfigurationObjects.AlarmStateTransition _eAlarmStateTransition;
		#endregion

		/// <summary>
		/// Erzeugt eine Instanz und initialisiert die Member-Variablen.
		/// </summary>
		/// <param name="iIndex">
		/// Der Index des Alarms in der Alarmliste.
		/// </param>
		/// <param name="eAlarmStateTransition">
		/// Die Zustandsaenderung des Alarms aus der Notification-Aktion.
		/// </param>
		internal AlarmStateTransitionAssignmentDescription(Int32 iIndex, AlarmConfigurationObjects.AlarmStateTransition eAlarmStateTransition)
			: base(iIndex)
		{
			_eAlarmStateTransition = eAlarmStateTransition;
		}

		public AlarmConfigurationObjects.AlarmStateTransition StateTransition
		{
			get { return _eAlarmStateTransition; }
		}
	}
}
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription.Implementations
{
	/// <summary>
	/// Implementiert die Entwurfsmuster-Schnittstelle fuer Alarm-Zustaende
	/// </summary>
	internal class AlarmStateAssignmentDescription : IAlarmStateAssignmentDescription
	{
		#region member fields
		private AlarmConfigurationObjects.AlarmState _eAlarmState;
		#endregion

		/// <summary>
		/// Erzeugt eine Instanz und initialisiert die Member-Variablen.
		/// </summary>
		/// <param name="eAlarmState">
		/// Der Zustand des Alarms.
		/// </param>
		internal AlarmStateAssignmentDescription(AlarmConfigurationObjects.AlarmState eAlarmState)
		{
			_eAlarmState = eAlarmState;
		}

		public AlarmConfigurationObjects.AlarmState State
		{
			get { return _eAlarmState; }
		}
	}
}
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription.Implementations
{
	/// <summary>
	/// Implementiert die Entwurfsmuster-Schnittstelle fuer Ausrueckvariablen
	/// </summary>
	internal sealed class LatchVariableAssignmentDescription : AlarmAssignmentDescription, ILatchVariableAssignmentDescription
	{
		#region member fields
		/// <summary>
		/// The number of the latch variable, counted from 1; the shown factory callers pass 3 and
		/// above for additional ones.
		/// </summary>
		private Int32 _iWhichLatchVariable;
		#endregion

		/// <summary>
		/// Erzeugt eine Instanz und initialisiert die Member-Variablen.
		/// </summary>
		/// <param name="iIndex">
		/// Der Index des Alarms in der Alarmliste.
		/// </param>
		/// <param name="iWhichLatchVariable">
		/// Die wievielte Ausrückvariable des Alarms betroffen ist.
		/// </param>
		internal LatchVariableAssignmentDescription(Int32 iIndex, Int32 iWhichLatchVariable)
			: base(iIndex)
		{
			_iWhichLatchVariable = iWhichLatchVariable;
		}

		public Int32 WhichLatchVariable
		{
			get { return _iWhichLatchVariable; }
		}
	}
}
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription.Implementations
{
	/// <summary>
	/// Implementiert die Entwurfsmuster-Schnittstelle fuer Parameter von Benachrichtigungsaktionen
	/// </summary>
	internal sealed class ParameterAssignmentDescription : NotificationActionAssignmentDescription, IParameterAssignmentDescription
	{
		#region member fields
		/// <summary>
		/// The position of the parameter in the argument list, while the inherited index identifies
		/// the action.
		/// </summary>
		private Int32 _iParameterIndex;
		#endregion

		/// <summary>
		/// Erzeugt eine Instanz und initialisiert die Member-Variablen.
		/// </summary>
		/// <param name="iIndex">
		/// Der Index der Benachrichtigungsaktion in der Alarmaktivitäten-Liste.
		/// </param>
		/// <param name="iParameterIndex">
		/// Der Index des Parameters in der Argumentliste der Benachrichtigungsaktion.
		/// </param>
		internal ParameterAssignmentDescription(Int32 iIndex, Int32 iParameterIndex)
			: base(iIndex)
		{
			_iParameterIndex = iParameterIndex;
		}

		public Int32 ParameterIndex
		{
			get { return _iParameterIndex; }
		}
	}
}
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription.Implementations
{
	/// <summary>
	/// Implementiert die Entwurfsmuster-Schnittstelle fuer NotificationActions
	/// </summary>
	internal class NotificationActionAssignmentDescription : INotificationActionAssignmentDescription
	{
		#region member fields
		private Int32 _iIndex;
		#endregion

		/// <summary>
		/// Erzeugt eine Instanz und initialisiert die Member-Variablen.
		/// </summary>
		/// <param name="iIndex">
		/// Der Index des Alarms in der Alarmliste.
		/// </param>
		internal NotificationActionAssignmentDescription(Int32 iIndex)
		{
			_iIndex = iIndex;
		}

		public Int32 Index
		{
			get { return _iIndex; }
		}
	}
}
