// Stand-in of the host (IDE core) type TaskConfigWindow of the task editor: a plain replacement so the parts run; not the real host.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.TaskEditor.Configuration
{
    /// <summary>
    /// The task editor's configuration view of a task object: its caption is the task's name, and it holds the input
    /// of the task's interval. When its window goes, the interval entered is kept for the next view of the task.
    /// </summary>
    public class TaskConfigWindow : UserControl, IView
    {
        readonly IECTimeInput _iecInterval;

        public TaskConfigWindow(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            IMetaObject task = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
            Text = task.Name;
            _iecInterval = new IECTimeInput(this) { Dock = DockStyle.Top, Interval = IntervalOf(objectGuid) };
            Controls.Add(_iecInterval);
        }

        public int ProjectHandle { get; }

        /// <summary>The guid of the task object.</summary>
        public Guid ObjectGuid { get; }

        /// <summary>The intervals entered per task (the stand-in has no task object that keeps them).</summary>
        static readonly Dictionary<Guid, string> s_intervals = new Dictionary<Guid, string>();

        static string IntervalOf(Guid objectGuid)
        {
            lock (s_intervals)
                return s_intervals.TryGetValue(objectGuid, out string stInterval) ? stInterval : "T#10ms";
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (_iecInterval.Interval != null)
            {
                lock (s_intervals)
                    s_intervals[ObjectGuid] = _iecInterval.Interval;
            }
            base.OnHandleDestroyed(e);
        }
    }
}
