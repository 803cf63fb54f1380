/*
 * Defines two small data types for the input assistant: VariableInfo pairs a variable with the
 * name it is inherited from, and SVNode is a lightweight ISVNode that stores only a name, an
 * object GUID and a parent. SVNode answers the other members of the interface with fixed values
 * (null, -1, false, an empty GUID or no action), so only Name, ObjectGuid, Parent, GetFullName and
 * equality carry data. Equality and hash code both depend on the GUID alone, so two nodes with
 * different names or parents still count as the same key.
 */
using System;

using PELTELOR.ElreVia.Core.LanguageModel ;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Immutable after construction: both fields are readonly and set only in the constructor.
    /// </summary>
    internal class VariableInfo
    {
        #region Fields

        public readonly IVariable Variable ;
        /// <summary>
        /// Stored as given; the constructor does not check it for null or empty.
        /// </summary>
        public readonly string    InheritedFrom ;

        #endregion


        #region Methods

        internal VariableInfo ( IVariable variable, string stInheritedFrom )
        {
            this.Variable      = variable;
            this.InheritedFrom = stInheritedFrom ;
        }

        #endregion
    }

    /// <summary>
    /// Parent links run upward only; no children are stored, so a node cannot be walked downward.
    /// </summary>
    public class SVNode : ISVNode, IComparable
    {
        private string _stName = string.Empty ;
        private Guid _objectGuid;
        private SVNode _parent;

        /// <summary>
        /// No argument is validated; a null name is kept as null and replaces the empty-string
        /// default.
        /// </summary>
        public SVNode ( string stName, Guid objectGuid, SVNode svNodeParent )
        {
            _stName = stName;
            _objectGuid = objectGuid;
            _parent = svNodeParent;
        }

        public void AddChild ( SVNode svNode )
        {
        }

        public ISVNode[] Children
        {
            get
            {
                return null;
            }
        }

        public int ChildCount
        {
            get
            {
                return -1;
            }
        }

        public ISVNode GetChild ( int nIndex )
        {
            return null;
        }

        public int CompareTo ( object obj )
        {
            return 0;
        }

        /// <summary>
        /// Two nodes are equal when they carry the same GUID, matching the hash code.
        /// </summary>
        public override bool Equals ( object obj )
        {
            SVNode other = obj as SVNode;
            return other != null && other._objectGuid == _objectGuid;
        }

        public override int GetHashCode ()
        {
            return _objectGuid.GetHashCode() ;
        }

        public IStructuredView StructuredView
        {
            get
            {
                return null;
            }
        }

        public int ProjectHandle
        {
            get
            {
                return -1;
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
        }

        public ISVNode Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// Replaces the parent after construction; equality is unaffected, since it depends only on
        /// the GUID.
        /// </summary>
        public void SetParent ( SVNode parent )
        {
            _parent = parent;
        }

        public string Name
        {
            get
            {
                return _stName;
            }
        }

        public Type ObjectType
        {
            get
            {
                return null;
            }
        }

        public bool IsFolder
        {
            get
            {
                return false;
            }
        }

        public void AddObject ( Guid objectGuid, IObject obj, string stName, int nIndex )
        {
        }

        public void AddObject ( Guid objectGuid, IObject obj, string stName, int nIndex, out Guid resultObjectGuid )
        {
            resultObjectGuid = Guid.Empty;
        }

        public int Index
        {
            get
            {
                return -1;
            }
        }

        public bool OrderedSubObjects
        {
            get
            {
                return false;
            }
        }

        public void ExportObject ( out byte[] metaObjectData, out byte[] objectData )
        {
            metaObjectData = null;
            objectData = null;
        }

        public void Remove()
        {
        }

        public void Rename ( string stNewName )
        {
        }

        public IMetaObjectStub GetMetaObjectStub()
        {
            return null;
        }

        public IMetaObject GetObjectToRead()
        {
            return null ;
        }

        public IMetaObject GetObjectToModify()
        {
            return null;
        }

        public void MoveObject ( ISVNode newParentNode, int nNewIndex )
        {
        }

        public void RenameObject ( string stNewName )
        {
        }

        /// <summary>
        /// Returns only the node's own name, not a path built from its parents.
        /// </summary>
        public string GetFullName()
        {
            return _stName;
        }

        public void CopyToStream ( System.IO.Stream stream )
        {
        }

        public bool CanPasteFromStream ( System.IO.Stream stream )
        {
            return false;
        }

        public void PasteFromStream ( System.IO.Stream stream )
        {
        }
    }
}
