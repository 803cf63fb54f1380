/*
 * Pairs an alarm state transition with a selection flag, so the flag can be toggled without
 * touching the transition itself.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass
{
	using System;

	using PELTELOR.ElreVia.AlarmConfigurationObjects;

    internal sealed class AlarmStateTransitionWrapper : ICloneable
	{
        private AlarmStateTransition _alarmStateTransition;
        private Boolean _bSelected;

        private AlarmStateTransitionWrapper()
        {
        }

        internal AlarmStateTransitionWrapper(AlarmStateTransition alarmStateTransition)
		{
			_alarmStateTransition = alarmStateTransition;
		}

		internal AlarmStateTransition AlarmStateTransition
		{
			get { return _alarmStateTransition; }
			set { _alarmStateTransition = value; }
		}

		internal Boolean Selected
		{
			get { return _bSelected; }
			set { _bSelected = value; }
		}

		#region ICloneable Members

		/// <summary>
		/// Clone is shallow: the copy gets its own Selected flag but shares the same
		/// AlarmStateTransition reference, and the private constructor exists so this initializer
		/// can set both fields.
		/// </summary>
		public object Clone()
		{
			return new AlarmStateTransitionWrapper()
			{
				_alarmStateTransition = _alarmStateTransition,
				_bSelected = _bSelected
			};
		}
		#endregion
	}

}
