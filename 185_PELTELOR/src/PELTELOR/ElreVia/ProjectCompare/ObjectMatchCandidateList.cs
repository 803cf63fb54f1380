/*
 * Presents the children of one LightSVNode as match candidates, hiding every child already in a
 * shared set of used nodes. Each lookup and enumeration goes to the parent first, then drops used
 * nodes through NodeIsStillAvailable. Nothing is cached, so each query reflects the set's contents
 * at that moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ProjectCompare
{
    class ObjectMatchCandidateList :
        IObjectMatchCandidateList<LightSVNode>,
        IEnumerable<LightSVNode>,
        IEnumerable
    {
        readonly LightSVNode                  _parent;
        /// <summary>
        /// Only the reference to the caller's set is stored, so nodes the caller adds to it after
        /// construction vanish from later queries.
        /// </summary>
        readonly HashSet<LightSVNode>         _usedDataNodes;
        public ObjectMatchCandidateList(LightSVNode parent, HashSet<LightSVNode> usedDataNodes)
        {
            _parent         = parent;
            _usedDataNodes = usedDataNodes;
        }

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        bool NodeIsStillAvailable(LightSVNode node)
        {
            if (_usedDataNodes.Contains(node))
            {
                return false;
            }
            return true;
        }

        #region IEnumerable<LightSVNode> Members

        public IEnumerator<LightSVNode> GetEnumerator()
        {
            // Order follows LightSVNode.CompareTo: children with an index come first by index,
            // then ties go to name, type key and GUID; the parent builds a new sorted set on each
            // call.
            return _parent.Where(NodeIsStillAvailable).GetEnumerator();
        }

        #endregion

        #region IObjectMatchCandidateList<LightSVNode> Members

        LightSVNode IObjectMatchCandidateList<LightSVNode>.this[Guid guid]
        {
            get
            {
                LightSVNode node = _parent[guid];

                if (node != null && NodeIsStillAvailable(node))
                {
                    return node;
                }
                // A used node raises the same exception as a missing one; callers that need to
                // tell them apart or avoid exceptions use TryGetValue.
                throw new KeyNotFoundException("Node is already taken!");
            }
        }

        public bool TryGetValue(Guid guid, out LightSVNode candidate)
        {
            if (_parent.TryGetValue(guid, out candidate))
            {
                if (NodeIsStillAvailable(candidate))
                {
                    return true;
                }
            }
            // Cleared so a child that exists but is already used is not passed back through the
            // out parameter.
            candidate = null;
            return false;
        }

        LightSVNode IObjectMatchCandidateList<LightSVNode>.this[int index]
        {
            get
            {
                LightSVNode node = _parent[index];

                if (node != null && NodeIsStillAvailable(node))
                {
                    return node;
                }
                throw new KeyNotFoundException("Node is already taken!");
            }
        }

        public bool TryGetValue(int index, out LightSVNode candidate)
        {
            if (_parent.TryGetValue(index, out candidate))
            {
                if (NodeIsStillAvailable(candidate))
                {
                    return true;
                }
            }
            candidate = null;
            return false;
        }

        public IEnumerable<LightSVNode> CandidatesWithIndices
        {
            get { return _parent.CandidatesWithIndices.Where(NodeIsStillAvailable); }
        }

        public int Count
        {
           get {
                   // Enumerates and sorts all children on every call; a parent with no children
                   // yields 0.
                   return _parent.Where(NodeIsStillAvailable).Count();
               }
        }

        public int IndexedCount
        {
            get
            {
                // Unlike Count, this reads the parent's ordered map directly, so it throws while
                // the parent has no child with a non-negative index.
                return _parent.CandidatesWithIndices.Where(NodeIsStillAvailable).Count();
            }
        }

        #endregion
    }
}
