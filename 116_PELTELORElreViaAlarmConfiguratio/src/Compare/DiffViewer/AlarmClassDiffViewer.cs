/*
 * Lets the compare framework open alarm class objects in the generic diff view. AcceptsObjectType
 * limits this factory to alarm class types without embedded types. Create builds the generic
 * viewer and initializes it with an AlarmClassDiffContentProvider for both sides.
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
	[TypeGuidAttribute("{B1A8A09D-5E41-45D6-9600-A15F2EF76963}")]
	public class AlarmClassDiffViewer : IEmbeddedDiffViewerFactory
	{
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// A null type is refused, and so is any call that lists one or more embedded types.
			return objectType != null &&
				typeof(IAlarmClassObject).IsAssignableFrom(objectType) &&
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
			AlarmClassDiffContentProvider cp = new AlarmClassDiffContentProvider(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
			viewer.Initialize(cp, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
			return viewer;
		}
	}
}
