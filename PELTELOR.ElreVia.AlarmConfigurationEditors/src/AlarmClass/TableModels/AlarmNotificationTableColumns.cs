// Written for this build: part of 116's own code that was not shipped: the column lookup of the notification action table.
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels
{
    /// <summary>The notifiable, one column per transition of the state graph, the details and the deactivation.</summary>
    internal sealed class AlarmNotificationTableColumns : IAlarmNotificationActionColumnLookup
    {
        internal const int COLIDX_NOTIFIABLE = 0;
        int _nTransitionCount;

        public void Initialize(int nTransitionCount)
        {
            _nTransitionCount = nTransitionCount;
        }

        public int GetColumnIndex(AlarmNotificationActionProperty property)
        {
            switch (property)
            {
                case AlarmNotificationActionProperty.Notifiable: return COLIDX_NOTIFIABLE;
                case AlarmNotificationActionProperty.Transition: return _nTransitionCount > 0 ? 1 : -1;
                case AlarmNotificationActionProperty.Details: return 1 + _nTransitionCount;
                case AlarmNotificationActionProperty.Deactivation: return 2 + _nTransitionCount;
                default: return -1;
            }
        }

        public AlarmNotificationActionProperty GetProperty(int nColumnIndex)
        {
            if (nColumnIndex == COLIDX_NOTIFIABLE)
                return AlarmNotificationActionProperty.Notifiable;
            if (nColumnIndex >= 1 && nColumnIndex <= _nTransitionCount)
                return AlarmNotificationActionProperty.Transition;
            if (nColumnIndex == 1 + _nTransitionCount)
                return AlarmNotificationActionProperty.Details;
            if (nColumnIndex == 2 + _nTransitionCount)
                return AlarmNotificationActionProperty.Deactivation;
            return AlarmNotificationActionProperty.NullProperty;
        }
    }
}
