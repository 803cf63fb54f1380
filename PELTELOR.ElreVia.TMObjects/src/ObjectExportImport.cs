// Written for this build: the older object driver's export and import of objects (not shipped with 266), through the
// structured view's copy and paste: an export file holds what CopyToStream writes, an import pastes it below a parent.
// The single-object export (ReplaceObject's configuration data) is that copy written as Base64 text; its reader puts the
// saved object in place of an existing object's content (ReplaceObject).
using System;
using System.IO;
using System.Linq;
using System.Text;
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

        /// <summary>
        /// Writes the node's object alone (without the objects below it) to the stream, as text: the view's copy in
        /// Base64 (the configurator keeps it in the test step as UTF-8 text, which raw copy bytes would not survive).
        /// </summary>
        public static void ExportObjectOnly(ISVNode node, Stream stream)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            MemoryStream copy = new MemoryStream();
            node.StructuredView.CopyToStream(new ISVNode[] { node }, copy, false);
            byte[] text = Encoding.ASCII.GetBytes(Convert.ToBase64String(copy.ToArray()));
            stream.Write(text, 0, text.Length);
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

        /// <summary>
        /// Puts the saved object in place of the node's object (its content; name, place and the objects below it stay).
        /// The data is what <see cref="ExportObjectOnly"/> writes, or a file <see cref="Export"/> saved (then its first
        /// object counts and the objects below it are left aside). The view reads the data: it is pasted next to the node,
        /// the pasted object is taken over by the node's object, and the pasted copy is removed again.
        /// </summary>
        public static void ImportObjectOnly(ISVNode node, Stream stream)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (stream == null)
                throw new ArgumentNullException("stream");
            IStructuredView2 view2 = node.StructuredView as IStructuredView2;
            if (view2 == null)
                throw new InvalidOperationException(Strings.StructuredView2Necessary);

            MemoryStream data = new MemoryStream();
            stream.CopyTo(data);
            byte[] bytes = data.ToArray();
            string stText = Encoding.ASCII.GetString(bytes).Trim();
            if (stText.Length > 0 && stText.All(c => char.IsLetterOrDigit(c) && c < 128 || c == '+' || c == '/' || c == '='))
                bytes = Convert.FromBase64String(stText);

            int nProjectHandle = node.ProjectHandle;
            Guid parentGuid = node.Parent == null ? Guid.Empty : node.Parent.ObjectGuid;
            var before = new System.Collections.Generic.HashSet<Guid>(APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle));
            view2.PasteFromStream(node.Parent, new MemoryStream(bytes, false), Guids.BinaryArchiveReader, null, null, null);
            Guid pasted = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle)
                .FirstOrDefault(g => !before.Contains(g) && APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g).ParentObjectGuid == parentGuid);
            if (pasted == Guid.Empty)
                throw new InvalidDataException("The data holds no object that can be read.");
            try
            {
                IObject saved = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, pasted).Object;
                IObject current = node.GetObjectToRead().Object;
                if (saved.GetType() != current.GetType())
                    throw new InvalidOperationException(string.Format("The saved object is a {0}; the object '{1}' is a {2}.", saved.GetType().Name, node.Name, current.GetType().Name));

                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, node.ObjectGuid);
                bool bStore = false;
                try
                {
                    IMetaObject2 metaObject2 = metaObject as IMetaObject2;
                    if (metaObject2 == null)
                        throw new NotSupportedException("The host can't put another object in place of an object.");
                    metaObject2.ReplaceObject(saved);
                    bStore = true;
                }
                finally
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, bStore, null);
                }
            }
            finally
            {
                APEnvironment.ObjectMgr.RemoveObject(nProjectHandle, pasted);
            }
        }
    }
}
