/*
 * Lets the compare framework open alarm group objects in the generic diff view. AcceptsObjectType
 * limits this factory to alarm group types without embedded types. Create builds the generic
 * viewer and initializes it with an AlarmGroupDiffContentProvider for both sides.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.DiffViewer
{
	[TypeGuidAttribute("{7CF6668D-9079-4399-9105-0EAFD20D4886}")]
	public class AlarmGroupDiffViewer : IEmbeddedDiffViewerFactory
	{
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// A null type is refused, and so is any call that lists one or more embedded types.
			return objectType != null &&
				typeof(IAlarmGroupObject).IsAssignableFrom(objectType) &&
				(embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
		}

		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid,
			int nRightProjectHandle, Guid rightObjectGuid,
			bool bIgnoreWhitespace, bool bIgnoreComments,
			bool bIgnoreProperties, string stLeftLabel,
			string stRightLabel)
		{
			// The ignore flags and labels go to the viewer unchanged; the content provider gets
			// only handles and guids.
			IDiffGenericViewer viewer = APEnvironment.CreateGenericDiffView();
			AlarmGroupDiffContentProvider cp = new AlarmGroupDiffContentProvider(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
			viewer.Initialize(cp, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
			return viewer;
		}
	}
}
