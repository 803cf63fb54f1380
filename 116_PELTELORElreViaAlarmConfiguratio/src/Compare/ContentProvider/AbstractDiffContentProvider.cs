/*
 * Holds the project handle and object guid of each side and builds one diff tree per side through
 * the subclass's GetTree. Accepted changes are collected in a modifications table that is created
 * once in the constructor. CanAcceptSingle decides whether a selected left/right node pair may be
 * taken over. AcceptSingle records that pair as a list insertion, a list deletion, a child
 * replacement or a value change. Finish then writes everything collected into the left project's
 * object. Parent lookups go through ParentViewer, so the viewer must be set before either accept
 * method runs.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider
{
    /// <summary>
    /// Diese Basisklasse implementiert die gemeinsame Funktionalität aller Unterklassen.
    /// </summary>
    internal abstract class AbstractDiffContentProvider : IDiffGenericContentProvider
    {
        #region member fields

        /// <summary>
        /// Die Projekthandles der beiden Projekte, in denen die diffbaren Objekte stecken.
        /// </summary>
        protected readonly int _nLeftProjectHandle;
        private readonly int _nRightProjectHandle;

        /// <summary>
        /// Die Guids der Objekte, die gevergleicht werden sollen.
        /// </summary>
        protected readonly Guid _leftObjectGuid;
        private readonly Guid _rightObjectGuid;

        /// <summary>
        /// Stays null until the viewer assigns ParentViewer. GetParentNode asserts that it has been
        /// set.
        /// </summary>
        private IDiffGenericViewer _parentViewer;

        /// <summary>
        /// One table per provider, shared by every accept call. It accumulates changes until Finish
        /// applies them, and IsDirty reads its state.
        /// </summary>
        protected readonly IDiffGenericModificationsTable _modifications;
        #endregion

        /// <summary>
        /// Subclasses build the diff tree for one side. GetLeftTree calls this with the left handle
        /// and guid, GetRightTree with the right ones.
        /// </summary>
        protected abstract PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode GetTree(int projectHandle, Guid objectGuid);

        #region Konstruktoren
        /// <summary>
        /// Erzeugt einen neuen Diff-Contentprovider und initialisiert die Member-Variablen.
        /// </summary>
        /// <param name="nLeftProjectHandle">
        /// Das Projekthandle des "linken" Projektes
        /// </param>
        /// <param name="leftObjectGuid">
        /// Die Guid des Objektes aus dem "linken" Projekt, welches verglichen werden soll.
        /// </param>
        /// <param name="nRightProjectHandle">
        /// Das Projekthandle des "rechten" Projektes
        /// </param>
        /// <param name="rightObjectGuid">
        /// Die Guid des Objektes aus dem "rechten" Projekt, das verglichen werden soll.
        /// </param>
        internal AbstractDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
        {
            _nLeftProjectHandle = nLeftProjectHandle;
            _leftObjectGuid = leftObjectGuid;
            _nRightProjectHandle = nRightProjectHandle;
            _rightObjectGuid = rightObjectGuid;
            _modifications = APEnvironment.CreateDiffModificationsTable();
        }
        #endregion

        #region helper methods
        /// <summary>
        /// Returns whichever side of the pair exists, preferring the left. When both sides are null
        /// the result is null.
        /// </summary>
        protected IDiffGenericNode GetFirstNode(IDiffGenericNodePair selection)
        {
            if (selection.Left == null)
            {
                return selection.Right;
            }
            else
            {
                return selection.Left;
            }
        }
        #endregion

        #region IDiffGenericContentProviderBase Members
        public IDiffGenericViewer ParentViewer
        {
            get
            {
                return _parentViewer;
            }
            set
            {
                // Rejecting null keeps GetParentNode usable, and both CanAcceptSingle and
                // AcceptSingle depend on it.
                if (value == null)
                {
                    throw new ArgumentNullException("ContainingViewer");
                }
                _parentViewer = value;
            }
        }
        #endregion

        #region entry: IDiffGenericContentProvider Members

        public IDiffGenericNode GetLeftTree()
        {
            return GetTree(_nLeftProjectHandle, _leftObjectGuid);
        }

        public IDiffGenericNode GetRightTree()
        {
            return GetTree(_nRightProjectHandle, _rightObjectGuid);
        }

        public virtual void Finish(bool commit)
        {
            // Nothing is written unless the session is committed and the table holds changes. Past
            // this check commit is always true.
            if (!commit || !IsDirty())
            {
                return;
            }

            Core.Objects.IMetaObject metaObject = null;
            try
            {
                // The left object is fetched for modification and receives all recorded changes.
                // The right project is only ever read.
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);
                _modifications.AssignModifications(metaObject.Object);
            }
            finally
            {
                // The finally block hands the object back through SetObject even if applying the
                // changes throws. The null check covers a failed fetch.
                if (metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, commit, this);
                }
            }
        }

        public virtual bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            // A pair with one side missing is an insert or delete. It is accepted only when the
            // present node carries the insert-or-delete attribute.
            if (selection.Left == null && selection.Right == null)
            {
                return false;
            }
            GetFirstNode(selection);
            if (selection.Left == null)
            {
                IDiffGenericNodeWithAttribute temp = selection.Right as IDiffGenericNodeWithAttribute;
                return temp != null && temp.HasAttribute(NodeUtilities.ATTRIBUTE_SUPPORTS_INSERT_OR_DELETE);
            }
            else if (selection.Right == null)
            {
                IDiffGenericNodeWithAttribute temp = selection.Left as IDiffGenericNodeWithAttribute;
                return temp != null && temp.HasAttribute(NodeUtilities.ATTRIBUTE_SUPPORTS_INSERT_OR_DELETE);
            }
            else
            {
                // A pair with both sides is refused for a NonEditableDiffNode. It is accepted when
                // the left parent has replaceable children. Otherwise it goes to the nearest
                // accept-single checker above the left node, and it defaults to true when there is
                // none.
                if (selection.Left is NonEditableDiffNode)
                {
                    return false;
                }
                IDiffGenericNodePair parentNode = GetParentNode(selection.Left);
                if (parentNode != null && parentNode.Left is IDiffGenericNodeWithReplacableChildren)
                {
                    return true;
                }
                IAcceptSingleChecker acceptSingleCheckerParent = NodeUtilities.GetAcceptSingleCheckerParent(selection.Left, ParentViewer, true);
                if (acceptSingleCheckerParent != null)
                {
                    return acceptSingleCheckerParent.CanAcceptSingle(ParentViewer, selection.Left, selection.Right);
                }
                else
                {
                    return true;
                }
            }
        }

        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection.Left == null && selection.Right == null)
            {
                return false;
            }
            else if (selection.Left == null && selection.Right != null)
            {
                IDiffGenericListNode parentNode = GetParentNode(selection.Right).Right as IDiffGenericListNode;
                IDiffGenericListMemberNode memberNode = selection.Right as IDiffGenericListMemberNode;
                if (parentNode != null && memberNode != null)
                {
                    _modifications.AcceptInsertionToList(parentNode, memberNode);
                    return true;
                }
            }
            else if (selection.Left != null && selection.Right == null)
            {
                IDiffGenericListNode parentNode = GetParentNode(selection.Left).Left as IDiffGenericListNode;
                IDiffGenericListMemberNode memberNode = selection.Left as IDiffGenericListMemberNode;
                if (parentNode != null && memberNode != null)
                {
                    _modifications.AcceptDeletionFromList(parentNode, memberNode);
                    return true;
                }
            }
            else
            {
                // When the left parent has replaceable children, the children are replaced from
                // the right parent of the pair instead of copying the single value.
                IDiffGenericNodePair parentNodePair = GetParentNode(selection.Left);
                if (parentNodePair != null && parentNodePair.Left is IDiffGenericNodeWithReplacableChildren)
                {
                    IDiffGenericNodeWithReplacableChildren parentNode = (IDiffGenericNodeWithReplacableChildren)parentNodePair.Left;
                    _modifications.AcceptChildReplacements(parentNode, 0, parentNodePair.Right);
                    return true;
                }
                else
                {
                    _modifications.AcceptValueModification(selection);
                }
            }
            // Also reached when a one-sided selection's parent is not a list node, or when the
            // node is not a list member node.
            return false;
        }

        /// <summary>
        /// Reflects only what the modifications table has recorded. Finish skips writing when this
        /// is false.
        /// </summary>
        public virtual bool IsDirty()
        {
            return _modifications.IsDirty();
        }

        #endregion

        #region internal helper methods
        /// <summary>
        /// Callers pass the left node for two-sided pairs and the present node for one-sided pairs.
        /// </summary>
        private IDiffGenericNodePair GetParentNode(IDiffGenericNode node)
        {
            System.Diagnostics.Debug.Assert(node != null, "node != null");
            System.Diagnostics.Debug.Assert(ParentViewer != null, "ParentViewer != null");
            return ParentViewer.GetParentNode(node);
        }
        #endregion
    }
}
