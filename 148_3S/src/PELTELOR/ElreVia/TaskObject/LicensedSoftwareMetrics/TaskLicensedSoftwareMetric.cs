/*
 * Counts the tasks of one application by keeping a set of task GUIDs, and reports that count as
 * the license metric's size. Callers reset, add and remove GUIDs through the internal members, so
 * adding the same task twice still counts it once. Description is set from outside to the
 * application's name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.LicenseManagement;

namespace PELTELOR.ElreVia.TaskObject.LicensedSoftwareMetrics
{
    public class TaskLicensedSoftwareMetric : ILicensedSoftwareMetric
    {
        /// <summary>
        /// Size and TaskNumber both read this set's count, so three distinct GUIDs give 3.
        /// </summary>
        readonly HashSet<Guid> _hsTaskGuids = new HashSet<Guid>();

        #region ILicensedSoftwareMetric Members

        public string Description { get; set; } = string.Empty;

        public Icon Icon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskObject.Resources.ApplicationSmall.ico"); }
        }

        public ulong? Size
        {
            get { return (ulong)_hsTaskGuids.Count; }
        }

        internal int TaskNumber
        {
            get { return _hsTaskGuids.Count; }
        }

        public string Unit
        {
            get { return string.Empty; }
        }

        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        public IEnumerable<ILicensedSoftwareMetric> SubMetrics
        {
            get
            {
                // A new empty array is returned on each call, so this metric has no children.
                return new ILicensedSoftwareMetric[] { };
            }
        }

        #endregion

        internal void Reset()
        {
            _hsTaskGuids.Clear();
        }

        internal bool ContainsTask(Guid gdTask)
        {
            return _hsTaskGuids.Contains(gdTask);
        }

        internal void AddTask(Guid gdTask)
        {
            _hsTaskGuids.Add(gdTask);
        }

        internal void RemoveTask(Guid gdTask)
        {
            _hsTaskGuids.Remove(gdTask);
        }

    }
}
