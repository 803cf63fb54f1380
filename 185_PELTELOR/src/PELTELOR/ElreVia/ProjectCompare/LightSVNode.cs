using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Lightweight node of one project's object tree, used to pair objects between two projects.
    /// Children are indexed three ways: by key (name, type, GUID), by GUID, and by index for
    /// children with a non-negative index.
    /// </summary>
    class LightSVNode : 
        IEnumerable<LightSVNode>,
        IEnumerable,
        IComparable<LightSVNode>,
        IObjectMatchCandidate
    {
        readonly IMetaObjectStub _mos;
        readonly Guid _objectGuid;
        readonly int _index;
        readonly string _stName;
        readonly string _stLocalizedName;

        LDictionary<LightSVNode, LightSVNode> _children;
        LDictionary<Guid, LightSVNode> _childrenByGuid;
        LDictionary<int, LightSVNode> _orderedChildren;

        readonly ElreviaObjectComparerKey _typeId;
        readonly int                        _cachedHash;
        readonly IList<Type>                _embeddedObjectTypes;

        /// <summary>
        /// Empty root node with no stub. Its type key and hash stay default, so it can only act as
        /// a parent for added children.
        /// </summary>
        internal LightSVNode()
        {
            _objectGuid = Guid.Empty;
            _stName = String.Empty;
        }

        internal LightSVNode(int nProjectHandle, Guid objectGuid)
        {
            // The stub must exist for this project and GUID. Later lines read its members without
            // a null check.
            _mos             = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            Debug.Assert(!(_mos == null));

            _objectGuid      = objectGuid;

            _stName          = _mos.Name;
            _typeId          = new ElreviaObjectComparerKey(_mos.ObjectType, _mos.EmbeddedObjectTypes);
            // The hash combines the type key, the name and the GUID. It is computed once because
            // the name and type are readonly, and it is used by SVNodeByKeyComparer.
            _cachedHash      = _typeId.GetHashCode() * 13 * 13 + _stName.GetHashCode() * 13 + _objectGuid.GetHashCode();
            _index           = _mos.Index;
            // A non-empty array is wrapped read-only so callers of EmbeddedObjectTypes cannot
            // change the stub's types. An empty array is handed out as is.
            if (_mos.EmbeddedObjectTypes.Length == 0)
            {
                _embeddedObjectTypes = _mos.EmbeddedObjectTypes;
            }
            else
            {
                _embeddedObjectTypes = new ReadOnlyCollection<Type>(_mos.EmbeddedObjectTypes);
            }

            // Some nodes have localized display names, which off course must not
            // be used for object comparison!
            // But the nodes may nevertheless have identical _localized_ names,
            // which in turn makes sense if they have different original names and the
            // localized names are varying only by location or culture.
            // This can only be used when trying to map _CHANGED_ objects onto each other,
            // e.g. a device changed in its name and should therefore not have the same full path anymore.
            // AND there are no identical nodes which still have an identical non-localized object name.
            if (typeof(IHasLocalizedDisplayName).IsAssignableFrom(_mos.ObjectType))
            {
                // The localized name stays null unless the object type implements
                // IHasLocalizedDisplayName. GetChildWeakMatch skips localized matching when it is
                // null.
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
                IHasLocalizedDisplayName lo = (IHasLocalizedDisplayName)mo.Object;
                _stLocalizedName = lo.LocalizedDisplayName;
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
        }

        /// <summary>
        /// The GUID map is overwritten on a duplicate GUID. The index and key maps use Add, so they
        /// throw on a duplicate index or key.
        /// </summary>
        internal void AddChild(LightSVNode node)
        {
            if (_childrenByGuid == null)
            {
                _childrenByGuid = new LDictionary<Guid, LightSVNode>();
            }
            _childrenByGuid[node._objectGuid] = node;

            // A negative index means the node is unordered and is kept out of _orderedChildren.
            if (node._index >= 0)
            {
                if (_orderedChildren == null)
                {
                    _orderedChildren = new LDictionary<int, LightSVNode>();
                }
                _orderedChildren.Add(node._index, node);
            }

            if (_children == null)
            {
                _children = new LDictionary<LightSVNode, LightSVNode>(SVNodeByKeyComparer.INSTANCE);
            }
            _children.Add(node, node);
        }
        /// <summary>
        /// Orders and compares nodes by name, then type key, then GUID. Equals checks the cached
        /// hash first as a quick reject.
        /// </summary>
        sealed class SVNodeByKeyComparer : IComparer<LightSVNode>, IEqualityComparer<LightSVNode>
        {
            internal static readonly SVNodeByKeyComparer INSTANCE = new SVNodeByKeyComparer();

            public int Compare(LightSVNode x, LightSVNode y)
            {
                if (Object.ReferenceEquals(x, y)) return 0;
                if (x == null) return -1;
                if (y == null) return 1;

                int iCompareVal = x._stName.CompareTo(y._stName);
                if (iCompareVal == 0)
                {
                    // Names identical, compare objecttype
                    iCompareVal = x._typeId.CompareTo(y._typeId);
                }
                if (iCompareVal == 0)
                {
                    // Objecttype identical, compare GUID
                    iCompareVal = x.ObjectGuid.CompareTo(y.ObjectGuid);
                }
                return iCompareVal;
            }

            public bool Equals(LightSVNode x, LightSVNode y)
            {
                if (Object.ReferenceEquals(x, y)) return true;
                if (x == null || y == null) return false;
                if (x._cachedHash != y._cachedHash) return false;
                if (x._stName != y._stName) return false;
                if (x._typeId.Equals(y._typeId) == false) return false;
                if (x._objectGuid != y._objectGuid) return false;
                return true;
            }

            public int GetHashCode(LightSVNode obj)
            {
                return obj._cachedHash;
            }
        }

        /// <summary>
        /// Tries three steps in order: an exact key match (name, type and GUID), then the same
        /// index with the same type, then the same GUID with the same type. Renames are accepted in
        /// the last two steps only when bCollapseRename is set. Every step must also pass
        /// MatchIsAllowed.
        /// </summary>
        internal LightSVNode GetChildStrongMatch(LightSVNode node, bool bCollapseRename)
        {
            // All three child maps are created together with the first child, so a null GUID map
            // means there are no children.
            if (_childrenByGuid == null)
            {
                return null;
            }

            LightSVNode child;
            if ((_children.TryGetValue(node, out child)) && MatchIsAllowed(node, child))
            {
                return child;
            }

            if ((node._index >= 0) && (_orderedChildren != null) && (_orderedChildren.TryGetValue(node._index, out child)))
            {
                ElreviaObjectComparerKey typeId = child._typeId;
                if (typeId.Equals(node._typeId) == true)
                {
                    if (bCollapseRename || (node._stName == child._stName))
                    {
                        if (MatchIsAllowed(node, child))
                        {
                            return child;
                        }
                    }
                }
            }
            if (_childrenByGuid.TryGetValue(node.ObjectGuid, out child))
            {
                // only match if the abbreviations are identical
                if (child._typeId.Equals(node._typeId) == true)
                {
                    // should not have renaming, but renaming could be allowed
                    if (bCollapseRename || (node._stName == child._stName))
                    {
                        if (MatchIsAllowed(node, child))
                        {
                            return child;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Do any matching NOT using guid checks...
        /// Run through all candidates.
        /// </summary>
        internal LightSVNode GetChildWeakMatch(LightSVNode node, HashSet<LightSVNode> usedNodes)
        {
            if (_childrenByGuid == null)
            {
                return null;
            }

            foreach (LightSVNode child in _children.Values)
            {
                if (!usedNodes.Contains(child))
                {
                    // if localized name matches
                    if (node._stLocalizedName != null && child._stLocalizedName == node._stLocalizedName)
                    {
                        // only match if the abbreviations are identical
                        ElreviaObjectComparerKey typeId = child._typeId;
                        if (typeId.Equals(node._typeId) == true)
                        {
                            // candidates must have identical subforms and subclasses
                            if (MatchIsAllowed(node, child))
                            {
                                return child;
                            }
                        }
                    }
                    // if original names match
                    if (child._stName == node._stName)
                    {
                        // only match if the abbreviations are identical
                        if (child._typeId.Equals(node._typeId) == true)
                        {
                            // candidates must have identical subforms and subclasses
                            if (MatchIsAllowed(node, child))
                            {
                                return child;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Every registered matcher can veto a pair. With no matchers registered, every pair is
        /// allowed.
        /// </summary>
        private static bool MatchIsAllowed(LightSVNode left, LightSVNode right)
        {
            foreach (IObjectMatcher matcher in APEnvironment.ObjectMatchers)
            {
                if (matcher.IsMatchAllowed(left, right) == false)
                {
                    return false;
                }
            }
            return true;
        }

        static IList<LightSVNode> EMPTY = new LightSVNode[0];
        public IEnumerator<LightSVNode> GetEnumerator()
        {
            if (_children == null)
            {
                return EMPTY.GetEnumerator();
            }
            // Children are enumerated sorted by CompareTo: indexed nodes first by index, then
            // name, type and GUID. A new set is built on every call.
            return new SortedSet<LightSVNode>(_children.Values).GetEnumerator();
        }

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Implements IComparable<see cref="IComparable"/> 
        /// </summary>
        /// <param name="other"></param>
        /// <remarks>Renames are not ignored!</remarks>
        public int CompareTo(LightSVNode other)
        {
            int iCompareVal;
            if ((_index >= 0) && (other._index >= 0))
            {
                iCompareVal = _index.CompareTo(other._index);
            }
            else if (_index >= 0)
            {
                iCompareVal = -1;
            }
            else if (other._index >= 0)
            {
                iCompareVal = 1;
            }
            else
            {
                iCompareVal = 0;
            }
            if (iCompareVal == 0)
            {
                iCompareVal = _stName.CompareTo(other._stName);
            }
            if (iCompareVal == 0)
            {
                iCompareVal = _typeId.CompareTo(other._typeId);
            }
            if (iCompareVal == 0)
            {
                iCompareVal = _objectGuid.CompareTo(other.ObjectGuid);
            }
            return iCompareVal;
        }

        /// <summary>
        /// Each diff node is resolved first through its left GUID under leftParent, then through
        /// its right GUID under rightParent. If either cannot be resolved, the hash codes decide,
        /// so the order stays deterministic but arbitrary.
        /// </summary>
        internal static int CompareByLightNodes(ProjectDiffViewNode a, ProjectDiffViewNode b, LightSVNode leftParent, LightSVNode rightParent)
        {
            LightSVNode lightA, lightB;
            if (!leftParent.TryGetChild(a.LeftObjectGuid, out lightA) && !rightParent.TryGetChild(a.RightObjectGuid, out lightA))
            {
                // can happen if nodes have same objectguid
                return a.GetHashCode().CompareTo(b.GetHashCode());
            }
            if (!leftParent.TryGetChild(b.LeftObjectGuid, out lightB) && !rightParent.TryGetChild(b.RightObjectGuid, out lightB))
            {
                return a.GetHashCode().CompareTo(b.GetHashCode()); ;
            }
            return lightA.CompareTo(lightB);
        }

        bool TryGetChild(Guid guid, out LightSVNode value)
        {
            // Guid.Empty never resolves, because it marks a side without an object.
            if ((_childrenByGuid == null) || guid == Guid.Empty)
            {
                value = null;
                return false;
            }
            return _childrenByGuid.TryGetValue(guid, out value);
        }

        #region IObjectMatchCandidate Members

        public int ProjectHandle
        {
            get 
            {
                return _mos.ProjectHandle;
            }
        }

        public Type ObjectType
        {
            get
            {
                return _mos.ObjectType;
            }
        }

        /// <summary>
        /// Embedded object types of the nodes defines all contained embedded objects. For example the children of a device
        /// are the embedded PLC-Browser objects. They define their kind of the embedded object types simply by their inheritance.
        /// If a child candidate has children of an unknown interface/class type, that device doesn't implement, it doesn't match.
        /// </summary>
        public IList<Type> EmbeddedObjectTypes
        {
            get 
            {
                return _embeddedObjectTypes;
            }
        }

        public int Index
        {
            get
            {
                return _index;
            }
        }

        #endregion

        public IMetaObjectStub MetaObjectStub
        {
            get { return _mos; }
        }

        #region IObjectMatchCandidateList Members

        public LightSVNode this[Guid guid]
        {
            // The indexer throws KeyNotFoundException on an unknown GUID. It also throws
            // NullReferenceException when there are no children, because the map was never
            // created.
            get { return _childrenByGuid[guid]; }
        }

        public bool TryGetValue(Guid guid, out LightSVNode candidate)
        {
            candidate = null;
            return _childrenByGuid != null && _childrenByGuid.TryGetValue(guid, out candidate);
        }

        public LightSVNode this[int index]
        {
            // _orderedChildren stays null until a child with a non-negative index is added. The
            // indexer, CandidatesWithIndices and IndexedCount then throw; TryGetValue returns false.
            get { return _orderedChildren[index]; }
        }

        public bool TryGetValue(int index, out LightSVNode candidate)
        {
            candidate = null;
            return _orderedChildren != null && _orderedChildren.TryGetValue(index, out candidate);
        }

        public IEnumerable<LightSVNode> CandidatesWithIndices
        {
            get { return _orderedChildren.Values; }
        }

        public int Count
        {
            get { return _childrenByGuid == null ? 0 : _childrenByGuid.Count; }
        }

        public int IndexedCount
        {
            get { return _orderedChildren.Count; }
        }

        #endregion

    }
}
