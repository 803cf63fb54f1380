/*
 * Builds embedded diff viewers. From two project handles and object GUIDs it creates an XML-based
 * content provider, then returns a GenericDiffView initialized with that provider, the ignore
 * flags and the side labels.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [TypeGuidAttribute("{A09B03C2-B477-4f36-A580-B7A945440AB0}")]
    public class GenericDiffViewFactory : IEmbeddedDiffViewerFactory
    {
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Returns true for every object type and embedded type list, so this factory never
            // declines a request.
            return true;
        }

        public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
        {
            IDiffGenericContentProvider contentProvider = new XmlDiffContentProvider(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);

            GenericDiffView gdv = new GenericDiffView();
            gdv.Initialize(contentProvider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
            return gdv;
        }

    }
}
