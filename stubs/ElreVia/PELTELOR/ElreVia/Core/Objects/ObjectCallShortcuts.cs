// Stand-in of the host (IDE core) type ObjectCallShortcuts: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// The short overloads of object calls as the parts make them, as extension members (the interfaces have implementers
    /// without them): each passes on to the full call.
    /// </summary>
    public static class ObjectCallShortcuts
    {
        extension(IObjectManager objectManager)
        {
            /// <summary>Releases the object taken for modification and stores it.</summary>
            public void SetObject(IMetaObject metaObject)
            {
                objectManager.SetObject(metaObject, true, null);
            }

            /// <summary>The object of the meta object, taken for modification.</summary>
            public IMetaObject GetObjectToModify(IMetaObject metaObject)
            {
                return objectManager.GetObjectToModify(metaObject.ProjectHandle, metaObject.ObjectGuid);
            }
        }

        extension(IPSNode node)
        {
            /// <summary>The object of the node, to read.</summary>
            public IObject GetObject()
            {
                return node.GetObject(false);
            }
        }

        extension(IEditorManager editorManager)
        {
            /// <summary>The editors open on the object.</summary>
            public IEditor[] GetEditors(IMetaObject metaObject)
            {
                return metaObject == null ? new IEditor[0] : editorManager.GetEditors(metaObject.ProjectHandle, metaObject.ObjectGuid);
            }
        }
    }
}
