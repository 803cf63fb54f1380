/*
 * Represents one row of a tree table of clone scan results: either a grouping row with an optional
 * mass, or a row that wraps a single Clone. Rows are linked into a tree by AddChildNode, which
 * also sets the child's Parent. GetValue turns the four column indices into cell contents. For the
 * object and position columns it uses the clone. For the position it looks up the clone's
 * containing object in the primary project through the object manager. Every cell is read-only.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.CloneDetection.ResultView.TableModel;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Linq;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.CloneDetection.ResultView.Nodes
{
    /// <summary>
    /// This node represents an element of the result view
    /// </summary>
    internal sealed class ResultNode : ITreeTableNode
    {
        #region Constants

        /// <summary>
        /// Column indices that GetValue switches on; any other index falls through to a
        /// placeholder.
        /// </summary>
        internal const int COLIDX_DESCRIPTION = 0;
        internal const int COLIDX_SUBNODESPERCLONE = 1;
        internal const int COLIDX_OBJECT = 2;
        internal const int COLIDX_POSITION = 3;

        #endregion

        #region Fields

        /// <summary>
        /// Created on the first AddChildNode call; while it is null, ChildCount reports zero and
        /// GetChild returns null.
        /// </summary>
        private List<ResultNode> _lstChildren;
        private ResultTableModel _owningTableModel;
        private string _stDescription;

        /// <summary>
        /// Set only by the mass constructor; when it is null, the mass column shows an empty
        /// string.
        /// </summary>
        private int? _iMass;
        /// <summary>
        /// Set only by the clone constructor; a node built with a mass keeps it null.
        /// </summary>
        private Clone _clone;

        #endregion

        #region Construction

        internal ResultNode(ResultTableModel model, string stDescription, int? iMass)
        {
            _owningTableModel = model;
            _stDescription = stDescription;
            _iMass = iMass;
        }

        internal ResultNode(ResultTableModel model, string stDescription, Clone clone)
        {
            _owningTableModel = model;
            _stDescription = stDescription;
            _clone = clone;
        }

        /// <summary>
        /// Children keep the order in which they were added, and adding the same node twice lists
        /// it twice.
        /// </summary>
        internal void AddChildNode(ResultNode childNode)
        {
            if (_lstChildren == null)
            {
                _lstChildren = new List<ResultNode>();
            }
            _lstChildren.Add(childNode);
            // Parent has a private setter, so this is the only place it is assigned.
            childNode.Parent = this;
        }

        #endregion

        #region Public Properties

        internal Clone Clone
        {
            get
            {
                return _clone;
            }
        }

        internal System.Drawing.Brush Background { get; set; }

        #endregion

        #region Private Properties

        /// <summary>
        /// Null when the node has no clone or when the containing object no longer exists in the
        /// primary project.
        /// </summary>
        private IMetaObject CloneContainingObject
        {
            get
            {
                IMetaObject result = null;
                if (_clone != null)
                {
                    result = GetMetaObject(_clone.ContainingPOU.ObjectGuid);
                }
                return result;
            }
        }

        #endregion

        #region Search

        private IMetaObject GetMetaObject(Guid gdObject)
        {
            IMetaObject result = null;
            // Checks existence first, so a missing object gives null rather than a read.
            if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdObject))
            {
                result = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdObject);
            }
            return result;
        }

        #endregion

        #region Implements ITreeTableNode

        public bool HasChildren
        {
            get
            {
                return (0 < ChildCount);
            }
        }

        public int ChildCount
        {
            get
            {
                if (_lstChildren == null)
                {
                    return 0;
                }
                return _lstChildren.Count;
            }
        }

        /// <summary>
        /// Left empty, so children always stay in the order they were added.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // no swapping possible
        }

        public ITreeTableNode Parent
        {
            get;
            private set;
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Ignores the node argument and asks the owning model's Sentinel for this node's
            // index.
            var result = _owningTableModel.Sentinel.GetIndex(this);
            return result;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            if (_lstChildren == null)
            {
                return null;
            }
            // Indices outside the list, negative ones included, return null rather than throwing.
            if (0 <= nIndex && nIndex < _lstChildren.Count)
            {
                return _lstChildren[nIndex];
            }
            return null;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_DESCRIPTION:
                    return _stDescription;
                case COLIDX_SUBNODESPERCLONE:
                    // For example, a node built with mass 12 shows 12, while a clone node shows an
                    // empty string.
                    if (_iMass.HasValue)
                    {
                        return _iMass.Value;
                    }
                    return String.Empty;
                case COLIDX_OBJECT:
                    return _clone.GetObjectNameIncludingParent();
                case COLIDX_POSITION:
                    var result = String.Empty;
                    var containingObject = CloneContainingObject;
                    if (containingObject != null)
                    {
                        // Turns the clone's sequence position into position text defined by the
                        // containing object. The result stays empty when that object cannot be
                        // found.
                        long lPosition = CloneScanReporter.GetSequencePosition(_clone);
                        result = containingObject.Object.GetPositionText(lPosition);
                    }
                    return result;
                default:
                    // Any other column index returns this placeholder text.
                    return "??";
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Writes always throw; IsEditable returns false for every column, so cells are never
            // edited.
            throw new InvalidOperationException();
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }
        #endregion
    }
}
