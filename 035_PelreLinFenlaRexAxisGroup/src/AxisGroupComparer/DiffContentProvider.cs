/*
 * Supplies a generic diff viewer with two comparison trees for an axis group object and applies
 * the changes a user accepts. GetLeftTree and GetRightTree each read one side's object and build
 * an untitled root whose children come from every kinematic comparer that matches that project and
 * object. CanAcceptSingle and AcceptSingle sort a selected node pair into a simple value change, a
 * list member change, an insertion or a deletion, and record it in the shared modifications table.
 * Finish then copies the recorded modifications into a modifiable instance of the left object.
 */
namespace PelreLin.FenlaRex.AxisGroup.AxisGroupComparer
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PelreLin.FenlaRex.AxisGroup.Itf;

    internal class DiffContentProvider : IDiffGenericContentProvider
    {
        #region | Field |

        /// <summary>
        /// Project handle and object guid of the left side; Finish writes accepted changes only
        /// into this object.
        /// </summary>
        private readonly int _nProjLeft;
        private readonly Guid _gdObjLeft;
        private readonly int _nProjRight;
        private readonly Guid _gdObjRight;
        /// <summary>
        /// Taken once from the environment at construction; AcceptSingle records into it, and
        /// IsDirty and Finish read it back.
        /// </summary>
        private readonly IDiffGenericModificationsTable _modifications;
        /// <summary>
        /// Assigned by the viewer; GetParent calls through it, so it must be set before a list
        /// insertion or deletion is accepted.
        /// </summary>
        private IDiffGenericViewer _parentViewer;
        #endregion

        #region | Constructor |

        public DiffContentProvider(int nProjLeft, Guid gdObjLeft, int nProjRight, Guid gdObjRight)
        {
            _nProjLeft = nProjLeft;
            _gdObjLeft = gdObjLeft;
            _nProjRight = nProjRight;
            _gdObjRight = gdObjRight;

            _modifications = APEnvironment.DiffModificationsTable;
        }

        #endregion

        #region | IDiffGenericContentProvider |

        public IDiffGenericViewer ParentViewer
        {
            get { return _parentViewer; }
            set { _parentViewer = value; }
        }

        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException(nameof(selection));
            }

            var listLeft = selection.Left as IDiffGenericListMemberNode;
            var listRight = selection.Right as IDiffGenericListMemberNode;

            if (IsSimpleValueModification(selection))
            {
                _modifications.AcceptValueModification(selection);
            }
            else if (listLeft != null && listRight != null)
            {
                // Both sides are list members, so the entry exists on each side and is accepted as
                // a value change.
                _modifications.AcceptValueModification(selection);
            }
            else
            {
                // Only the left side is a list member, so the entry is removed. The list it
                // belongs to is the Left node of the selection's parent pair, and the insertion
                // case below looks it up the same way.
                if (listLeft != null)
                {
                    IDiffGenericListNode listLeftNode = GetParentListNode(selection);
                    _modifications.AcceptDeletionFromList(listLeftNode, listLeft);
                    return true;
                }
                else if (listRight != null)
                {
                    IDiffGenericListNode ListRightNode = GetParentListNode(selection);
                    _modifications.AcceptInsertionToList(ListRightNode, listRight);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Follows the same cases as AcceptSingle. It is true for two simple values, for a list
        /// member only on the left with no right node (deletion), only on the right with no left
        /// node (insertion), or for list members on both sides.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException(nameof(selection));
            }

            var result = IsSimpleValueModification(selection);

            if (result)
            {
                return result;
            }

            result = (selection.Left is IDiffGenericListMemberNode && selection.Right == null);

            if (result)
            {
                return result;
            }

            result = (selection.Right is IDiffGenericListMemberNode && selection.Left == null);

            if (result)
            {
                return result;
            }

            return selection.Left is IDiffGenericListMemberNode && selection.Right is IDiffGenericListMemberNode;
        }

        /// <summary>
        /// Writes nothing unless commit is true and the table holds modifications.
        /// </summary>
        public void Finish(bool commit)
        {
            if (commit && IsDirty())
            {
                IObject left = null;

                try
                {
                    left = GetLeftToModify();
                    _modifications.AssignModifications(left);
                }
                finally
                {
                    // Runs even when AssignModifications throws, so the object fetched for
                    // modification is handed back to the object manager. If GetObjectToModify
                    // itself throws, left stays null and nothing is handed back.
                    if (left != null)
                    {
                        APEnvironment.ObjectMgr.SetObject(left.MetaObject, commit, this);
                    }
                }
            }
        }

        public IDiffGenericNode GetLeftTree()
        {
            return GetTree(_nProjLeft, _gdObjLeft);
        }

        public IDiffGenericNode GetRightTree()
        {
            return GetTree(_nProjRight, _gdObjRight);
        }

        public bool IsDirty()
        {
            return _modifications.IsDirty();
        }

        #endregion

        #region | Method |

        private bool IsSimpleValueModification(IDiffGenericNodePair selection)
        {
            return selection.Left is IDiffGenericNodeWithSimpleValue && selection.Right is IDiffGenericNodeWithSimpleValue;
        }

        private IDiffGenericListNode GetParentListNode(IDiffGenericNodePair selection)
        {
            return GetParent(selection).Left as IDiffGenericListNode;
        }

        private IDiffGenericNodePair GetParent(IDiffGenericNodePair selection)
        {
            return ParentViewer.GetParentNode(selection);
        }

        private IObject GetLeftToModify()
        {
            return APEnvironment.ObjectMgr.GetObjectToModify(_nProjLeft, _gdObjLeft).Object;
        }

        /// <summary>
        /// Casts the read object to IDiaAxisGroupObject, so an object of another type throws
        /// InvalidCastException. Without a kinematic, the root stays childless.
        /// </summary>
        private IDiffGenericNode GetTree(int nProj, Guid gdObj)
        {
            IDiaAxisGroupObject dataPoint = (IDiaAxisGroupObject)APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdObj).Object;
            var root = new DiffNodeTitle(string.Empty);

            if (dataPoint.Kinematic != null)
            {
                foreach (var m in KinematicComparers)
                {
                    // Each matching comparer adds its own child, so zero, one or several comparers
                    // can contribute to the same tree.
                    if (m.Match(nProj, gdObj))
                    {
                        root.AddChild(m.CreateKinematicContents(dataPoint));
                    }
                }
            }

            return root;
        }

        protected IEnumerable<IDiaKinematicComparer> KinematicComparers
        {
            get
            {
                return APEnvironment.KinematicComparers;
            }
        }
        #endregion
    }
}
