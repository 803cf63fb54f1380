// Written for this build: the older object driver's clipboard helper (not shipped with 266): the selected objects, as the
// first selected node's view writes them, go onto the clipboard.
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TMObjects
{
    static class ObjectUtils
    {
        public static void CopySelectedObjectsToClipBoard(IProject project)
        {
            if (project == null)
                throw new ArgumentNullException("project");
            ISVNode[] nodes = project.SelectedSVNodes;
            if (nodes == null || nodes.Length == 0)
                throw new InvalidOperationException(Strings.SelectedObjectsNecessary);
            using (MemoryStream stream = new MemoryStream())
            {
                nodes[0].StructuredView.CopyToStream(nodes, stream, true);
                System.Windows.Forms.Clipboard.SetDataObject(stream.ToArray());
            }
        }
    }
}
