using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// A static class to help to verify the number of points.
    /// </summary>
    public static class PointsVerifier
    {
        private static Dictionary<Guid, List<Point>> _pointsTable;
        private static int _projectHandle;

        /// <summary>
        /// Initializes static members of the <see cref="PointsVerifier"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This constructor is used to attach events.")]
        static PointsVerifier()
        {
            // Static events keep this class subscribed for the whole process; the table is
            // project-wide state.
            _pointsTable = new Dictionary<Guid, List<Point>>();
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            SystemInstances.ObjectMgr.ObjectRemoved += OnObjectRemoved;
        }

        /// <summary>
        /// Gets the number of points inside the list of points by using the Size property.
        /// </summary>
        /// <returns>The number of points.</returns>
        public static int GetNumberOfPoints()
        {
            var total = 0;
            // Sums Size across every object, so the result is in the units of Size, not a count of
            // points.
            foreach (var value in _pointsTable.Values)
            {
                total += value.Sum(p => p.Size);
            }

            return total;
        }

        internal static void AddPoint(Guid objectGuid, Point point)
        {
            List<Point> points;
            if (!_pointsTable.ContainsKey(objectGuid))
            {
                // First class of this GUID
                points = new List<Point>();
                points.Add(point);
                _pointsTable.Add(objectGuid, points);
            }
            else
            {
                // There are points on the guid, so we will compare
                // if the index and the binding type are the same in the point
                points = _pointsTable[objectGuid];

                // Replaces an existing point with the same Index and binding type. If none is
                // found, Remove(null) does nothing and the point is just appended.
                var equalItem = _pointsTable[objectGuid]
                    .FirstOrDefault(p => p.Index == point.Index && p.BindingType == point.BindingType);

                points.Remove(equalItem);
                points.Add(point);
            }
        }

        internal static void ClearPoints(Guid objectGuid, Type bindingType)
        {
            if (_pointsTable.ContainsKey(objectGuid))
            {
                // Removes only points of the given binding type; the object's entry stays even
                // when its list ends up empty.
                _pointsTable[objectGuid].RemoveAll(p => p.BindingType == bindingType);
            }
        }

        private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // The table is reset only when a new project becomes primary; closing to no project
            // keeps the old points.
            if (newProject != null)
            {
                _pointsTable = new Dictionary<Guid, List<Point>>();
                _projectHandle = newProject.Handle;
            }
        }

        private static void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // Drops all points for a deleted object so they no longer count toward the total.
            if (_pointsTable.ContainsKey(e.MetaObject.ObjectGuid))
            {
                _pointsTable.Remove(e.MetaObject.ObjectGuid);
            }
        }
    }
}
