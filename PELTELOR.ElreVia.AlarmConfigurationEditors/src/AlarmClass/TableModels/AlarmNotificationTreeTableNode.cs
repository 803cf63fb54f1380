// Written for this build: part of 116's own code that was not shipped: a row of the notification action table.
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels
{
    /// <summary>
    /// A notification action: its notifiable, whether it runs on each transition, its details and deactivation. The
    /// row without an action (the last) adds one when a notifiable is chosen in it.
    /// </summary>
    internal sealed class AlarmNotificationTreeTableNode : AlarmObjectTreeTableNode, ITreeTableNode
    {
        readonly AlarmNotificationTreeTableModel _owningModel;
        IAlarmNotificationAction _action;

        internal AlarmNotificationTreeTableNode(IAlarmNotificationAction action, AlarmNotificationTreeTableModel owningModel)
        {
            _owningModel = owningModel;
            AlarmStateTransition[] transitions = owningModel.AlarmStateTransitions;
            AlarmStateTransitionWrappers = new AlarmStateTransitionWrapper[transitions.Length];
            for (int i = 0; i < transitions.Length; i++)
                AlarmStateTransitionWrappers[i] = new AlarmStateTransitionWrapper(transitions[i]);
            AlarmNotificationAction = action;
        }

        /// <summary>The action (null: the empty row); the wrappers show its relevant transitions.</summary>
        internal IAlarmNotificationAction AlarmNotificationAction
        {
            get { return _action; }
            set
            {
                _action = value;
                foreach (AlarmStateTransitionWrapper wrapper in AlarmStateTransitionWrappers)
                    wrapper.Selected = _action != null && _action.IsRelevantTransition(wrapper.AlarmStateTransition);
            }
        }

        internal AlarmStateTransitionWrapper[] AlarmStateTransitionWrappers { get; }

        internal bool IsEmpty
        {
            get { return _action == null; }
        }

        internal int ColDetails
        {
            get { return 1 + AlarmStateTransitionWrappers.Length; }
        }

        internal int ColDeactivation
        {
            get { return 2 + AlarmStateTransitionWrappers.Length; }
        }

        /// <summary>Whether the column is the one of that index.</summary>
        internal bool IsColumnIndex(int nColumn, int nIndex)
        {
            return nColumn == nIndex;
        }

        /// <summary>The transition of a transition column; -1 for another column.</summary>
        internal int TransitionIndex(int nColumn)
        {
            return nColumn >= 1 && nColumn <= AlarmStateTransitionWrappers.Length ? nColumn - 1 : -1;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _owningModel.Sentinel.GetIndex(node);
        }

        public object GetValue(int nColumnIndex)
        {
            if (_action == null)
                return nColumnIndex == 0 ? null : (object)string.Empty;
            if (nColumnIndex == 0)
                return _action.Executable;
            int nTransition = TransitionIndex(nColumnIndex);
            if (nTransition >= 0)
                return AlarmStateTransitionWrappers[nTransition].Selected;
            if (nColumnIndex == ColDetails)
            {
                try
                {
                    return _action.Executable == null ? string.Empty : _action.Executable.Details;
                }
                catch (IncompleteConfigurationException)
                {
                    return string.Empty;
                }
            }
            if (nColumnIndex == ColDeactivation)
                return _action.Deactivation ?? string.Empty;
            return string.Empty;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return _action != null || nColumnIndex == 0;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            int nIndex = GetIndex(this);
            if (IsEmpty)
                _owningModel.RaiseAlarmNotificationAdded(this, nIndex, nColumnIndex, value);
            else
                _owningModel.RaiseAlarmNotificationChanged(this, nIndex, nColumnIndex, value);
        }
    }
}
