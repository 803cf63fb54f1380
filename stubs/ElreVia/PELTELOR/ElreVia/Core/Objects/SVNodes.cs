// Stand-in of the host (IDE core) type SVNodes: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Members of the host's ISVNode that the stand-in's interface leaves out (parts implement it): they work through the object manager.</summary>
    public static class SVNodes
    {
        extension(ISVNode node)
        {
            /// <summary>The node's object is a folder.</summary>
            public bool IsFolder
            {
                get { return typeof(IFolderObject).IsAssignableFrom(node.ObjectType); }
            }

            public int ChildCount
            {
                get { return node.Children.Length; }
            }

            /// <summary>The node's place among the children of its parent (of the view's top nodes at the top).</summary>
            public int Index
            {
                get
                {
                    ISVNode[] siblings = node.Parent != null ? node.Parent.Children
                        : Manager().GetStructuredView(node.ProjectHandle, Guid.Empty).Children;
                    return Array.FindIndex(siblings, n => n.ObjectGuid == node.ObjectGuid);
                }
            }

            public ISVNode GetChild(int nIndex)
            {
                return node.Children[nIndex];
            }

            /// <summary>Moves the node's object below the new parent (null: to the top) at the index (-1: at the end).</summary>
            public void MoveObject(ISVNode newParent, int nIndex)
            {
                Manager().MoveObject(node.ProjectHandle, node.ObjectGuid, newParent == null ? Guid.Empty : newParent.ObjectGuid, nIndex);
            }

            /// <summary>Adds the object below the node's object at the index (-1: at the end); returns its node. A folder gets its folders property.</summary>
            public ISVNode AddObject(Guid objectGuid, IObject obj, string stName, int nIndex)
            {
                Guid guid = Manager().AddObject(node.ProjectHandle, node.ObjectGuid, objectGuid, obj, stName, nIndex);
                if (obj is IFolderObject)
                    Manager().GetObjectToRead(node.ProjectHandle, guid).AddProperty(new PELTELOR.ElreVia.StandIn.SVFoldersProperty(node.ObjectGuid));
                return Manager().GetStructuredView(node.ProjectHandle, Guid.Empty).GetNode(guid);
            }
        }

        static PELTELOR.ElreVia.StandIn.ObjectManager Manager()
        {
            return (PELTELOR.ElreVia.StandIn.ObjectManager)SystemInstances.ObjectMgr;
        }
    }
}
