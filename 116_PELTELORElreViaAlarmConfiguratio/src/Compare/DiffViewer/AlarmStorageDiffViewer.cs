/*
 * Plugs alarm-storage objects into the project compare view: AcceptsObjectType decides whether
 * this factory handles a type, and Create builds a generic diff view fed by an
 * AlarmStorageDiffContentProvider for the two project/object pairs.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.DiffViewer
{
    [TypeGuid("{3ED40009-1496-4699-AE49-323E430749B1}")]
    public class AlarmStorageDiffViewer : IEmbeddedDiffViewerFactory
    {
        #region IEmbeddedDiffViewerFactory Members

        /// <summary>
        /// Matches only plain alarm-storage objects: objectType must be non-null and implement
        /// IAlarmStorageObject, and there must be no embedded types (null or an empty array).
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return (objectType != null) && typeof(IAlarmStorageObject).IsAssignableFrom(objectType)
                                        && (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
        }

        public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments,
            bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
        {
            IDiffGenericViewer viewer = APEnvironment.CreateGenericDiffView();
            AlarmStorageDiffContentProvider provider = new AlarmStorageDiffContentProvider(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
            // The provider is created first because Initialize receives it together with the
            // ignore flags and side labels.
            viewer.Initialize(provider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
            return viewer;
        }
        #endregion
    }
}
