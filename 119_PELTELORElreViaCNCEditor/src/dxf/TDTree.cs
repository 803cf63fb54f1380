/*
 * Indexes a collection of elements by a 3D position taken from a caller-supplied function, so that
 * elements inside an axis-aligned box can be found without scanning them all. The constructor
 * computes the bounding box of all positions and builds the tree once; after that the collection
 * is read-only and every mutating ICollection member throws. Construction and both traversals use
 * explicit stacks instead of recursion. Inner nodes split their box at the midpoint of its longest
 * axis, and leaves hold the elements. GetElemsInCube descends only into sub-boxes that meet the
 * query box and then filters leaf elements by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CNCFBInstance;

namespace PELTELOR.ElreVia.CNCEditor.dxf
{
    /// <summary>
    /// Three dimensional K-D-tree
    /// </summary>
    public class TDTree<D> : ICollection<D>
    {
        /// <param name="elems">non-null</param>
        public TDTree(ICollection<D> elems,
                      Fun1<D, Vector3> getPos) {
            if (elems == null || getPos == null)
                throw new ArgumentNullException("TDTree");

            m_getPos = getPos;
            // m_getPos must be set before this call because ComputeBBox uses it, and the box must
            // exist before CreateTDTree because the root split is derived from it.
            m_bbox = ComputeBBox(elems);
            // The tree cannot change after this point, so the captured count stays equal to the
            // number of stored elements.
            m_iCount = elems.Count;
            m_head = CreateTDTree(m_bbox, elems);
        }

        /// <param name="bbQuery">non-null</param>
        /// <returns>non-null</returns>
        public IEnumerable<D> GetElemsInCube(BBox bbQuery) {
            // Nodes do not store their boxes. Each stack entry therefore pairs a node with the box
            // it covers, recomputed from the parent's box and split via SplitBBox.
            Stack<Pair<TDNode, BBox>> stack = new Stack<Pair<TDNode, BBox>>();
            // The iterator is lazy: nothing is traversed until enumeration starts, and results
            // arrive in no spatial order.
            stack.Push(Fun.Pair(m_head, m_bbox));
            while (stack.Count != 0) {
                Pair<TDNode, BBox> pCur = stack.Pop();
                TDNode ndCur = pCur.first;
                BBox bbCur = pCur.second;

                // Subtrees whose box misses the query are pruned. Touching counts as meeting, so
                // boxes [0,2] and [2,5] on every axis intersect and points on a shared face are
                // still reached.
                if (Intersects(bbCur, bbQuery)) {
                    if (ndCur is TDLeave) {
                        TDLeave ndl = (TDLeave)ndCur;
                        // A leaf's box can extend past the query, so each element is tested
                        // individually; IsInside is inclusive at both ends.
                        foreach (D d in Fun.Filter(IsInside(bbQuery), ndl.elems)) {
                            yield return d;
                        }
                    } else {
                        TDInnerNode ndi = (TDInnerNode)ndCur;
                        BBox bbLess, bbGreaterEq;
                        SplitBBox(bbCur, ndi.axis, ndi.dSplitPos, out bbLess,
                                  out bbGreaterEq);
                        stack.Push(Fun.Pair(ndi.ndLess, bbLess));
                        stack.Push(Fun.Pair(ndi.ndGEq, bbGreaterEq));
                    }
                }
            }
        }

        #region ICollection<D> Members

        public void Add(D item) {
            throw new InvalidOperationException("The tree is read-only");
        }

        public void Clear() {
            throw new InvalidOperationException("The tree is read-only");
        }

        public bool Contains(D item) {
            // Linear search over the full enumeration rather than the spatial index; a result of
            // -1 from FindFirstEqIdx means not found.
            return Fun.FindFirstEqIdx(item, this) != -1;
        }

        public void CopyTo(D[] array, int arrayIndex) {
            // Elements are written consecutively from arrayIndex in the order GetEnumerator yields
            // them.
            foreach (D x in this) {
                array[arrayIndex] = x;
                ++arrayIndex;
            }
        }

        public int Count {
            get {
                return m_iCount;
            }
        }

        public bool IsReadOnly {
            get {
                return true;
            }
        }

        public bool Remove(D item) {
            throw new InvalidOperationException("The tree is read-only");
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator<D> GetEnumerator() {
            Stack<TDNode> stack = new Stack<TDNode>();
            // Depth-first walk over all leaves; ndGEq is pushed last, so the greater-or-equal half
            // of each split is visited first.
            stack.Push(m_head);
            while (stack.Count != 0) {
                TDNode ndCur = stack.Pop();
                if (ndCur is TDLeave) {
                    foreach (D d in ((TDLeave)ndCur).elems) {
                        yield return d;
                    }
                } else {
                    TDInnerNode ndi = (TDInnerNode)ndCur;
                    stack.Push(ndi.ndLess);
                    stack.Push(ndi.ndGEq);
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Tags the two kinds of work item on the construction stack so CreateTDTree can tell them
        /// apart before casting.
        /// </summary>
        private enum ESElemType {
            Node, Data
        }

        private interface IStackElem {
            ESElemType NodeType {
                get;
            }
        }

        /// <summary>
        /// Work item that means: pop two finished subtrees from the answers stack and join them
        /// under an inner node with this axis and split position.
        /// </summary>
        private class StackElemNode : IStackElem {
            private ESplitAxis m_axis;
            private double m_dSplitPos;

            public StackElemNode(ESplitAxis axis,
                                 double dSplitPos) {
                m_axis = axis;
                m_dSplitPos = dSplitPos;
            }

            public ESElemType NodeType {
                get {
                    return ESElemType.Node;
                }
            }

            public ESplitAxis Axis {
                get {
                    return m_axis;
                }
            }

            public double SplitPos {
                get {
                    return m_dSplitPos;
                }
            }
        }

        /// <summary>
        /// Work item holding a box and the elements in it that still have to become a subtree.
        /// </summary>
        private class StackElemData : IStackElem {
            private BBox m_bbox;
            private ICollection<D> m_elems;

            public StackElemData(BBox bbox, ICollection<D> elems) {
                m_bbox = bbox;
                m_elems = elems;
            }

            public ESElemType NodeType {
                get {
                    return ESElemType.Data;
                }
            }

            public BBox BBox {
                get {
                    return m_bbox;
                }
            }

            public ICollection<D> Elems {
                get {
                    return m_elems;
                }
            }
        }

        /// <summary>
        /// A set of at most this many elements always becomes a leaf; larger sets are split unless
        /// StoreInLeaf finds their box degenerate.
        /// </summary>
        private const int ELEMS_IN_LEAVE = 10;

        private Fun1<D, Vector3> m_getPos;

        private BBox m_bbox;

        private int m_iCount;

        /// <summary>
        /// Root node; it is a single leaf when there are ten or fewer elements, including an empty
        /// leaf for an empty input.
        /// </summary>
        private TDNode m_head;

        private class TDNode {
            public TDNode() {}
        }

        /// <summary>
        /// Elements whose coordinate on axis is below dSplitPos are under ndLess; all others,
        /// including those exactly on the split, are under ndGEq.
        /// </summary>
        private class TDInnerNode : TDNode {
            public TDInnerNode(ESplitAxis ax, double dSplitP, TDNode ndLess_,
                               TDNode ndGEq_) {
                axis = ax;
                dSplitPos = dSplitP;
                ndLess = ndLess_;
                ndGEq = ndGEq_;
            }

            public ESplitAxis axis;
            public double dSplitPos;
            public TDNode ndLess;
            public TDNode ndGEq;
        }

        private class TDLeave : TDNode {
            public TDLeave(IEnumerable<D> es) {
                // The leaf copies the elements into its own list rather than keeping the partition
                // list it was given.
                elems = new List<D>(es);
            }

            public List<D> elems;
        }

        private enum ESplitAxis {
            X,
            Y,
            Z
        }

        #region Tree construction

        private TDNode CreateTDTree(BBox bb, ICollection<D> elems) {
            // stk holds pending work and answers holds finished subtrees, which replaces recursion
            // during the build.
            Stack<IStackElem> stk = new Stack<IStackElem>();
            Stack<TDNode> answers = new Stack<TDNode>();

            stk.Push(new StackElemData(bb, elems));
            while (stk.Count != 0) {
                IStackElem nd = stk.Pop();
                if (nd.NodeType == ESElemType.Data) {
                    StackElemData ndd = (StackElemData)nd;
                    if (StoreInLeaf(ndd.BBox, ndd.Elems)) {
                        answers.Push(new TDLeave(ndd.Elems));
                    } else {
                        BBox bb1, bb2;
                        ICollection<D> elems1, elems2;
                        ESplitAxis axis;
                        double dSplitPos;
                        Partition(ndd.BBox, ndd.Elems, out bb1, out elems1, out bb2,
                                  out elems2, out axis, out dSplitPos);
                        // The marker goes below both halves, so it is popped only after both
                        // subtrees are complete. bb2 is pushed last, so its whole subtree is
                        // finished first and the less subtree ends up on top of answers.
                        stk.Push(new StackElemNode(axis, dSplitPos));
                        stk.Push(new StackElemData(bb1, elems1));
                        stk.Push(new StackElemData(bb2, elems2));
                    }
                } else {
                    StackElemNode ndn = (StackElemNode)nd;
                    // The first pop is the less subtree because it was completed last; swapping
                    // these two pops would mirror every split.
                    TDNode ndLess = answers.Pop();
                    TDNode ndGEq = answers.Pop();
                    answers.Push(new TDInnerNode(ndn.Axis, ndn.SplitPos, ndLess,
                                                 ndGEq));
                }
            }

            // Once all work is done, exactly one subtree remains on answers: the root.
            TDNode tdHead = answers.Pop();

            return tdHead;
        }

        /// <summary>
        /// Splitting stops at ten or fewer elements, or when the box is negligible next to the size
        /// of its coordinates. Example: eleven elements all at (5,5,5) give an extent of 0 and d =
        /// 5, a ratio of 0 &lt; 1e-13, so they stay in one leaf. Otherwise each midpoint split at 5
        /// would send all of them to greater_eq again, forever.
        /// </summary>
        private static bool StoreInLeaf(BBox bb, ICollection<D> elems) {
            if (elems.Count <= ELEMS_IN_LEAVE) {
                return true;
            }
            Vector3 v = bb.Max - bb.Min;
            double d = Math.Max(MaxNorm(bb.Min), MaxNorm(bb.Max));
            // The d == 0 test covers boxes whose corners both lie at the origin, where the ratio
            // would be 0/0.
            return d == 0 || MaxNorm(v) / d < 1.0E-13;
        }

        private static double MaxNorm(Vector3 v) {
            return Math.Max(Math.Abs(v.X), Math.Max(Math.Abs(v.Y), Math.Abs(v.Z)));
        }

        /// <summary>
        /// Halves the box at the midpoint of its longest side, with ties favouring X and then Y.
        /// Example: box (0,0,0)-(4,2,1) splits on X at 2; an element at x = 1.5 goes to less and
        /// one at x = 2 to greater_eq. Either half may end up empty when elements cluster on one
        /// side.
        /// </summary>
        private void Partition(BBox bb, ICollection<D> elems,
                               out BBox bb1, out ICollection<D> elems1,
                               out BBox bb2, out ICollection<D> elems2,
                               out ESplitAxis axis, out double dSplitPos) {
            Vector3 vDim = bb.Max - bb.Min;    // dimension of bb
            double dHalfDim; // half of the longest dimension of bb

            if (vDim.X >= vDim.Y && vDim.X >= vDim.Z) {
                axis = ESplitAxis.X;

                dHalfDim = vDim.X / 2;
                dSplitPos = bb.Min.x + dHalfDim;
            } else if (vDim.Y >= vDim.X && vDim.Y >= vDim.Z) {
                axis = ESplitAxis.Y;

                dHalfDim = vDim.Y / 2;
                dSplitPos = bb.Min.y + dHalfDim;
            } else {
                axis = ESplitAxis.Z;

                dHalfDim = vDim.Z / 2;
                dSplitPos = bb.Min.z + dHalfDim;
            }

            List<D> less = new List<D>(elems.Count / 2),
                    greater_eq = new List<D>(elems.Count / 2);

            Fun1<D, bool> isLess = IsLess(axis, dSplitPos);
            foreach (D x in elems) {
                if (isLess(x)) {
                    less.Add(x);
                } else {
                    greater_eq.Add(x);
                }
            }

            // Both output boxes share the split plane, consistent with the strict less-than test
            // above.
            SplitBBox(bb, axis, dSplitPos, out bb1, out bb2);

            elems1 = less;
            elems2 = greater_eq;
        }

        private Fun1<D, bool> IsLess(ESplitAxis axis, double dPos) {
            return LiftCoordPred(axis, delegate(double d) { return d < dPos; });
        }

        /// <param name="pred">non-null</param>
        private Fun1<D, bool> LiftCoordPred(ESplitAxis axis, Fun1<double, bool> pred) {
            // Turns a test on one coordinate into a test on an element by reading that coordinate
            // through m_getPos.
            switch (axis) {
            case ESplitAxis.X:
                return delegate(D d) {
                    return pred(m_getPos(d).x);
                };
            case ESplitAxis.Y:
                return delegate(D d) {
                    return pred(m_getPos(d).y);
                };
            case ESplitAxis.Z:
                return delegate(D d) {
                    return pred(m_getPos(d).z);
                };
            default:
                return null;
            }
        }

        /// <summary>
        /// Folds each element's position, as a single-point box, into the accumulator with BBox's +
        /// operator, starting from a default BBox.
        /// </summary>
        private BBox ComputeBBox(IEnumerable<D> elems) {
            return Fun.Foldl(elems,
                             delegate(BBox bb, D d) {
                                 Vector3 v = m_getPos(d);
                                 return bb + new BBox(v, v);
                             },
                             new BBox());
        }

        #endregion

        #region Query support

        private static bool Intersects(BBox bb1, BBox bb2) {
            Vector3 bb1Min = bb1.Min, bb2Min = bb2.Min,
                    bb1Max = bb1.Max, bb2Max = bb2.Max;

            bool x = Intersects1D(bb1Min.x, bb1Max.x, bb2Min.x, bb2Max.x);
            bool y = Intersects1D(bb1Min.y, bb1Max.y, bb2Min.y, bb2Max.y);
            bool z = Intersects1D(bb1Min.z, bb1Max.z, bb2Min.z, bb2Max.z);
            return x && y && z;
        }

        /// <summary>
        /// Closed-interval overlap: [p1,q1] and [p2,q2] meet unless one lies wholly beyond the
        /// other, and equal endpoints count as meeting.
        /// </summary>
        private static bool Intersects1D(double p1, double q1, double p2,
                                         double q2) {
            return q2 >= p1 && p2 <= q1;
        }

        /// <summary>
        /// Containment is inclusive: a position equal to Min or Max on any axis counts as inside.
        /// </summary>
        private Fun1<D, bool> IsInside(BBox bb) {
            return delegate(D d) {
                return CmpGEq(m_getPos(d), bb.Min) && CmpGEq(bb.Max, m_getPos(d));
            };
        }

        private bool CmpGEq(Vector3 lhs, Vector3 rhs) {
            return lhs.x >= rhs.x && lhs.y >= rhs.y && lhs.z >= rhs.z;
        }

        /// <summary>
        /// On the split axis, the less half takes dSplitPos as its max and the other half takes it
        /// as its min. Example: (0,0,0)-(4,2,1) split on X at 2 gives (0,0,0)-(2,2,1) and
        /// (2,0,0)-(4,2,1).
        /// </summary>
        private static void SplitBBox(BBox bb, ESplitAxis axis, double dSplitPos,
                                      out BBox bbLess, out BBox bbGEq) {
            switch (axis) {
            case ESplitAxis.X:
                bbLess = new BBox(bb.Min, Ux(bb.Max, dSplitPos));
                bbGEq = new BBox(Ux(bb.Min, dSplitPos), bb.Max);
                break;
            case ESplitAxis.Y:
                bbLess = new BBox(bb.Min, Uy(bb.Max, dSplitPos));
                bbGEq = new BBox(Uy(bb.Min, dSplitPos), bb.Max);
                break;
            case ESplitAxis.Z:
                bbLess = new BBox(bb.Min, Uz(bb.Max, dSplitPos));
                bbGEq = new BBox(Uz(bb.Min, dSplitPos), bb.Max);
                break;
            default:
                bbLess = null;
                bbGEq = null;
                break;
            }
        }

        private static Vector3 V3(double a, double b, double c) {
            return new Vector3(a, b, c);
        }

        /// <summary>
        /// Ux, Uy and Uz return v with one coordinate replaced.
        /// </summary>
        private static Vector3 Ux(Vector3 v, double x) {
            return V3(x, v.y, v.z);
        }

        private static Vector3 Uy(Vector3 v, double y) {
            return V3(v.x, y, v.z);
        }

        private static Vector3 Uz(Vector3 v, double z) {
            return V3(v.x, v.y, z);
        }

        #endregion
    }
}
