// Written for this build: the older object driver's export and import of objects (not shipped with 266), through the
// structured view's copy and paste: an export file holds what CopyToStream writes, an import pastes it below a parent.
// The import of one object's content into an existing object (ReplaceObject) has no counterpart in the views of this
// build's host and is refused.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TMObjects
{
    static class ObjectExportImport
    {
        /// <summary>Writes the node's object and the objects below it to the file.</summary>
        public static void Export(ISVNode node, string stFilePath)
        {
            using (FileStream file = new FileStream(stFilePath, FileMode.Create, FileAccess.Write))
                Export(node, file);
        }

        /// <summary>Writes the node's object and the objects below it to the stream.</summary>
        public static void Export(ISVNode node, Stream stream)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            node.StructuredView.CopyToStream(new ISVNode[] { node }, stream, true);
        }

        /// <summary>Writes the node's object alone (without the objects below it) to the stream.</summary>
        public static void ExportObjectOnly(ISVNode node, Stream stream)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            node.StructuredView.CopyToStream(new ISVNode[] { node }, stream, false);
        }

        /// <summary>Pastes the exported objects below the parent (null: at the top); conflicts and skipped objects go to the helper.</summary>
        public static void Import(ISVNode optParent, int nProjectHandle, Stream stream, PasteCallbackHelper callbackHelper)
        {
            IStructuredView view = optParent != null ? optParent.StructuredView : Utilities.GetStructuredView(nProjectHandle, false);
            IStructuredView2 view2 = view as IStructuredView2;
            if (view2 == null)
                throw new InvalidOperationException(Strings.StructuredView2Necessary);
            view2.PasteFromStream(optParent, stream, Guids.BinaryArchiveReader, null,
                callbackHelper.StructuredViewPasteConflictEventHandler, callbackHelper.StructuredViewPasteSkipEventHandler);
        }

        public static void ImportObjectOnly(ISVNode node, Stream stream)
        {
            throw new NotSupportedException("Replacing an object's content from an export is not available in this build.");
        }
    }
}
