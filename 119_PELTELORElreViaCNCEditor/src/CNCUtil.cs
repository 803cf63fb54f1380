/*
 * Numeric and geometric helpers for the CNC editor: finite differences over number sequences,
 * Simpson integration, bounded 2D lines, 3D lines, 3x3 matrices, quaternions, affine transforms,
 * lazily built lists and resource loading. MathU.EPS is the shared tolerance that Line2 and Line3
 * use to reject zero-length directions. CSTransform and the MathU rotation builders rest on
 * Matrix3, and every product relies on its row-major storage. ListL and ListLH produce list tails
 * on demand through Thunk, so walking a list drives its source one element at a time. MiscHelpers
 * resolves icons, cursors and texts through the engine's resource manager, which the toolbox items
 * call.
 */
using System;using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

using System.Collections;

using PELTELOR.ElreVia.CNCFBInstance;   //IVector3

using PELTELOR.ElreVia.ToolBox;          // toolbox item

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// Both methods only wrap the sequence. Nothing is computed until enumeration, and each
    /// enumeration enumerates the source again.
    /// </summary>
    static class Diff
    {
        public static IEnumerable<double> Central(IEnumerable<double> e, double h)
        {
            return (new CentralDiffE(e, h));
        }
        public static IEnumerable<double> Backward(IEnumerable<double> e, double h)
        {
            return (new BackwardDiffE(e, h));
        }
    }

    /// <summary>
    /// Yields exactly as many values as the source, and the first value is always 0. Trace with [1,
    /// 4, 9] and h = 1: it yields 0, then (4-1) = 3, then (9-4) = 5.
    /// </summary>
    class BackwardDiffE : IEnumerable<double>
    {
        IEnumerable<double> m_src;
        double m_h;
        public BackwardDiffE(IEnumerable<double> src, double h)
        {
            // A null source or a non-positive step is rejected at construction, not at first
            // enumeration.
            if (src == null || h <= 0.0)
                throw (new ArgumentException("BackwardDiffE"));
            this.m_src = src;
            this.m_h = h;
        }
        public IEnumerator<double> GetEnumerator()
        {
            IEnumerator<double> enu = this.m_src.GetEnumerator();
            // An empty source yields nothing. A single value yields one 0, from the final yield
            // with prev == next.
            if (enu.MoveNext())
            {
                double prev = enu.Current;
                double next = prev;
                while (enu.MoveNext())
                {
                    yield return ((next - prev) / m_h);
                    prev = next;
                    next = enu.Current;
                }
                yield return ((next - prev) / m_h);
            }
        }
        IEnumerator IEnumerable.GetEnumerator() { return (GetEnumerator()); }
    }

    /// <summary>
    /// Yields one value per source value. Trace with [1, 4, 9] and h = 1: (4-1)/2 = 1.5, (9-1)/2 =
    /// 4, (9-4)/2 = 2.5. Interior values span two steps; the last value spans one step, still
    /// divided by 2h.
    /// </summary>
    class CentralDiffE : IEnumerable<double>
    {
        IEnumerable<double> m_src;
        double m_h;
        public CentralDiffE(IEnumerable<double> src, double h)
        {
            if (src == null || h <= 0.0)
                throw (new ArgumentException("CentralDiffE"));
            this.m_src = src;
            this.m_h = h;
        }
        public IEnumerator<double> GetEnumerator()
        {
            IEnumerator<double> enu = this.m_src.GetEnumerator();
            if (enu.MoveNext())
            {
                double prev = enu.Current;
                double next = prev;
                while (enu.MoveNext())
                {
                    // Here enu.Current is the value after next, and prev is the value before it,
                    // so interior results are a[i+1] - a[i-1].
                    yield return ((enu.Current - prev) / (2.0 * m_h));
                    prev = next;
                    next = enu.Current;
                }
                yield return ((next - prev) / (2.0 * m_h));
            }
        }
        IEnumerator IEnumerable.GetEnumerator() { return (GetEnumerator()); }
    }

    public static class Integrate
    {
        /// <summary>
        /// The range is split into 2N intervals of width h = (b-a)/(2N). Trace with f(x) = x², a =
        /// 0, b = 2, N = 2: h = 0.5, erg goes -2, -1.5, -0.5, 4, 8, and the result 2·8·0.5/3 = 8/3
        /// is exact.
        /// </summary>
        public static double Simpson(Fun1<double, double> f, double a, double b, int N)         // 2N intervals
        {
            System.Diagnostics.Trace.Assert((N > 1));
            double h = (b - a) / (2 * N);
            // f(b) is subtracted here because the last loop step adds f at acs ≈ b with weight 1.
            // That leaves f(a) and f(b) both weighted 1/2, so erg is half the usual Simpson
            // bracket, which the final 2h/3 accounts for.
            double erg = (f.Invoke(a) - f.Invoke(b)) / 2.0;
            double acs = a;
            for (int i = 0; i != N; ++i)
            {
                acs += h;
                erg += 2.0 * f.Invoke(acs);
                acs += h;
                erg += f.Invoke(acs);
            }
            return (2.0 * erg * h / 3.0);
        }
    }

    /// <summary>
    /// Points are p + t·m with unit m. Because m is unit, t is the distance from p along the line,
    /// and limiting t to [_t1, _t2] turns the line into a ray or a segment.
    /// </summary>
    public struct Line2
    {
        Vector2 _p;         // supporting vector
        Vector2 _m;         // magnitude (length) & direction (normalized to 1.0)
        /// <summary>
        /// _t1 is 0 or negative infinity; _t2 is the segment length or positive infinity.
        /// </summary>
        double _t1;
        double _t2;
        // even though its more efficent to calculate with non normalized _m, we want to ensure
        // functionality, which would be not always ensured probably with high accumulated inaccuracy
        public Line2(Vector2 p1, Vector2 p2, bool bLimit1, bool bLimit2)            // normalized _m, because we often use the distance to the line
        {
            this._p = new Vector2(p1);
            this._m = p2 - p1;
            if (this._m.Length() < MathU.EPS)
                throw (new System.ArgumentException(Strings.Geo_PointsAreIdentical));
            this._t1 = (bLimit1 ? 0.0 : double.NegativeInfinity);
            // _t2 is taken before Norm, so it holds the length. For example, (0,0) to (3,4) with
            // both limits gives _t2 = 5 and m = (0.6, 0.8).
            this._t2 = (bLimit2 ? this._m.Length() : double.PositiveInfinity);
            this._m.Norm();
        }
        public Vector2 p { get { return (_p); } set { _p = value; } }
        public Vector2 m { get { return (_m); } set { if (value.Length() < MathU.EPS) throw (new System.ArgumentException(Strings.Geo_MagnitudeDirTooSmall)); _m = value; _m.Norm(); } }
        /// <summary>
        /// Limits count here because DistanceTo measures to the nearest end point when the foot of
        /// the perpendicular lies outside the segment.
        /// </summary>
        public bool PointOnLine(Vector2 v, double dEps)
        {
            return (DistanceTo(v) < dEps);
        }
        /// <summary>
        /// dir is unit and orthogonal to m, so d1 is the signed perpendicular distance and pDist is
        /// the foot point. Trace for the segment (0,0) to (4,0) with v = (5,3): d1 = -3, pDist =
        /// (5,0), t = 5 &gt; 4, so the result is the distance to (4,0), √10 ≈ 3.162.
        /// </summary>
        public double DistanceTo(Vector2 v)
        {
            Vector2 dir = new Vector2(-_m.y, _m.x);      // orth direction of _m
            double c = dir.ScalProd(_p);
            double d1 = c - dir.ScalProd(v);
            Vector2 pDist = new Vector2(dir);                 // nearest point from v on line
            pDist.Mult(d1);
            pDist.Add(v);
            // t is recovered through the larger component of m. For a unit m that component is at
            // least √0.5, so this never divides by a value near zero.
            double t;
            // which difference:
            if (Math.Abs(_m.x) >= Math.Abs(_m.y))               // wenn x-Richtung dominiert
                t = (pDist.x - _p.x) / _m.x;
            else                                                // wenn y-Richtung dominiert
                t = (pDist.y - _p.y) / _m.y;
            // _t1 is either 0 or negative infinity, so falling below it always means the nearest
            // point is p itself.
            if (t < _t1)
                return Vector2.Dist(v, _p);
            // Beyond the end, the nearest point is p + _t2·m.
            if (t > _t2)
            {
                Vector2 p = new Vector2(_m);
                p.Mult(_t2);
                p.Add(_p);
                return (Vector2.Dist(v, p));
            }
            return (Math.Abs(d1));
        }
        /// <summary>
        /// Solves this.p + s·this.m = l.p + u·l.m for u by eliminating s through this line's larger
        /// direction component. It returns a point only if it lies, within 1e-10, on both lines
        /// including their limits.
        /// </summary>
        Vector2? IntersectionWithLine(Line2 l)
        {
            double factLrhs = 0.0;
            Vector2 interSection;
            if (Math.Abs(this.m.x) > Math.Abs(this.m.y))
            {
                Vector2 p = l.p;
                factLrhs = (p.y - this.p.y - this.m.y / this.m.x * (l.p.x - this.p.x))
                                / (this.m.y / this.m.x * l.m.x - l.m.y);
            }
            else
            {
                Vector2 m = this.m;
                // This branch is reached only when |m.x| <= |m.y|, so m.y == 0 here means the
                // direction is the zero vector.
                if (m.y != 0.0)
                {
                    Vector2 p = l.p;
                    factLrhs = (p.x - this.p.x - this.m.x / this.m.y * (l.p.y - this.p.y))
                                    / (this.m.x / this.m.y * l.m.y - l.m.x);
                }
                else
                    return (null);
            }
            // The candidate is built on l's parameterization. The two PointOnLine checks then
            // reject a crossing that lies outside either line's t range.
            interSection = new Vector2(l.p);
            interSection.MultiplyAdd(l.m, factLrhs);
            if (this.PointOnLine(interSection, 1e-10) && l.PointOnLine(interSection, 1e-10))
                return (new Vector2?(interSection));
            return (null);
        }
        /// <summary>
        /// Borders are tested in the order top, right, bottom, left, and the first hit is returned,
        /// which need not be the one nearest to p. A rectangle with zero width or height gives a
        /// border with identical corners, so the Line2 constructor throws.
        /// </summary>
        public Vector2? IntersectionWithRectangle(Vector2 vUpperLeft, Vector2 vLowerRight)
        {
            Vector2 pUpperRight = new Vector2(vLowerRight.x, vUpperLeft.y);
            Vector2 pLowerLeft = new Vector2(vUpperLeft.x, vLowerRight.y);
            Line2 lBorderLine = new Line2(vUpperLeft, pUpperRight, true, true);
            Vector2? interSection = null;
            interSection = IntersectionWithLine(lBorderLine);
            if (interSection.HasValue)
                return (interSection);
            lBorderLine = new Line2(pUpperRight, vLowerRight, true, true);
            interSection = IntersectionWithLine(lBorderLine);
            if (interSection.HasValue)
                return (interSection);
            lBorderLine = new Line2(vLowerRight, pLowerLeft, true, true);
            interSection = IntersectionWithLine(lBorderLine);
            if (interSection.HasValue)
                return (interSection);
            lBorderLine = new Line2(pLowerLeft, vUpperLeft, true, true);
            interSection = IntersectionWithLine(lBorderLine);
            if (interSection.HasValue)
                return (interSection);
            return (null);
        }
        /// <summary>
        /// Returns null for points closer than EPS. Example: (0,0) and (2,0) give midpoint (1,0),
        /// orth (0,-2) shifted to (1,-2), and an unlimited line through (1,0) with direction
        /// (0,-1).
        /// </summary>
        public static Line2? PerpendicularBisector(Vector2 v1, Vector2 v2)
        {
            Vector2 diff = v2 - v1;
            if (diff.Length() < MathU.EPS)
                return (null);
            // get middle between vectors
            Vector2 p = new Vector2(v1.x + diff.x / 2.0, v1.y + diff.y / 2.0);
            // get orth direction
            Vector2 orth = new Vector2(diff.y, -diff.x);
            orth.Add(p);
            return (new Line2(p, orth, false, false));              // direction will be normalized anyway
        }
    }

    /// <summary>
    /// Unlimited 3D line with a unit direction. The default instance passes through the origin
    /// along the x axis.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("({_p.x},{_p.y},{_p.z}) + t*({_m.x},{_m.y},{_m.z})")]
    public class Line3
    {
        Vector3 _p;
        Vector3 _m;
        public Line3()
        {
            this._p = new Vector3();
            this._m = new Vector3(1.0, 0.0, 0.0);
        }
        public Line3(Vector3 p1, Vector3 p2)                // normalized _m, because we often use the distance to the line
        {
            this._p = p1;
            this._m = p2 - (IVector3)p1;
            if (this._m.Length() < MathU.EPS)
                throw (new System.ArgumentException(Strings.Geo_PointsAreIdentical));
            this._m.Norm();
        }
        public Vector3 p { get { return (_p); } set { _p = value; } }
        public Vector3 m { get { return (_m); } set { if (value.Length() < MathU.EPS) throw (new System.ArgumentException(Strings.Geo_MagnitudeDirTooSmall)); _m = value; _m.Norm(); } }
    }

    /// <summary>
    /// Lazy value computed at most once on success. comp must be non-null, and Eval runs it only on
    /// its first call.
    /// </summary>
    public class Thunk<T>
    {
        Fun0<T> m_comp;
        T m_memory;
        public Thunk(Fun0<T> comp)
        {
            Trace.Assert(comp != null);
            this.m_comp = comp;
            this.m_memory = default(T);
        }
        public T Eval()
        {
            // A null m_comp marks the value as computed, and dropping the delegate releases
            // whatever it captured. If comp throws, m_comp stays set and the next Eval runs it
            // again.
            if (m_comp != null)
            {
                m_memory = m_comp();
                m_comp = null;
            }
            return (m_memory);
        }
        /// <summary>
        /// Never forces evaluation: it shows ".,." while pending and "null" for a computed null.
        /// </summary>
        public override string ToString()
        {
            if (m_comp == null)
            {
                if (m_memory == null)
                    return ("null");
                return (m_memory.ToString());
            }
            return (".,.");
        }
    }

    /// <summary>
    /// Terminator of the lazy lists. Empty is always true, and Head and Tail throw
    /// InvalidOperationException.
    /// </summary>
    public class ListLEmpty<T> : IListL<T>
    {
        public ListLEmpty() { }
        public bool Empty { get { return (true); } }
        /// <summary>
        /// One enumerator is shared per T. It holds no state, since MoveNext is always false and
        /// Reset does nothing, so every caller sees the same behaviour.
        /// </summary>
        static EmptyEnum s_empty = new EmptyEnum();         // no allocation per list instance, equals/other funcs not allowed for enumerator !!
        private class EmptyEnum : IEnumerator<T>
        {
            public T Current { get { throw new InvalidOperationException("Empty enumerator."); } }
            public void Dispose() { }
            object IEnumerator.Current { get { return (Current); } }
            public bool MoveNext() { return (false); }
            public void Reset() { }
        }
        public IEnumerator<T> GetEnumerator() { return (ListLEmpty<T>.s_empty); }
        IEnumerator IEnumerable.GetEnumerator() { return (GetEnumerator()); }
        public T Head { get { throw new InvalidOperationException("Empty list"); } }
        public IListL<T> Tail { get { throw new InvalidOperationException("Empty list"); } }
        public override string ToString() { return ("[]"); }
    }

    /// <summary>
    /// Non-empty lazy list node. The head is stored directly; the tail is produced by a Thunk on
    /// first access and then reused.
    /// </summary>
    public class ListL<T> : IListL<T>
    {
        T m_head;
        Thunk<IListL<T>> m_tail;
        public ListL(T t)
        {
            this.m_head = t;
            // A one-element list: its tail becomes a new empty list when first requested.
            this.m_tail = new Thunk<IListL<T>>(() => { return (new ListLEmpty<T>()); });
        }
        public ListL(T t, Fun0<IListL<T>> c)
        {
            this.m_head = t;
            this.m_tail = new Thunk<IListL<T>>(c);
        }
        public bool Empty { get { return (false); } }
        public T Head { get { return (m_head); } }
        /// <summary>
        /// The first access runs the tail computation; later accesses return the same object.
        /// </summary>
        public IListL<T> Tail { get { return (m_tail.Eval()); } }
        /// <summary>
        /// Walks Head and Tail, so enumerating to the end forces every tail of the list.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            IListL<T> coll = this;
            while (!coll.Empty)
            {
                yield return (coll.Head);
                coll = coll.Tail;
            }
        }
        IEnumerator IEnumerable.GetEnumerator() { return (GetEnumerator()); }
        /// <summary>
        /// Only the head is printed, so ToString does not force the tail.
        /// </summary>
        public override string ToString()
        {
            return (String.Format("[{0}, ...]", this.Head));
        }
    }

    public static class ListLH
    {
        /// <summary>
        /// Turns an enumerator into a lazy list that now owns it. Each tail computation calls
        /// MoveNext once, so the caller must not move the enumerator afterwards. An empty source
        /// gives a ListLEmpty.
        /// </summary>
        public static IListL<T> FromEnum<T>(IEnumerator<T> enu)     // same type -> no contravariance
        {
            if (enu.MoveNext())
            {
                Fun0<IListL<T>> comp = null;
                // comp refers to itself, so every new node receives the same closure as its tail
                // computation. Thunk memoizes each node's tail, so the enumerator advances exactly
                // once per node, in order.
                comp = () =>                                    // good to have a name for object, and to stop recursion
                {
                    if (enu.MoveNext())
                        return new ListL<T>(enu.Current, comp);
                    return (new ListLEmpty<T>());
                };
                return new ListL<T>(enu.Current, comp);
            }
            return (new ListLEmpty<T>());
        }
        public static IListL<T> FromEnum<T>(IEnumerable<T> coll)
        {
            return (FromEnum(coll.GetEnumerator()));
        }
        /// <summary>
        /// Lazy concatenation. SumE is an iterator, but FromEnum calls MoveNext at once, so the
        /// null assertion runs when Sum is called.
        /// </summary>
        public static IListL<T> Sum<T>(IListL<T> lhs, IListL<T> rhs)
        {
            return (FromEnum(SumE(lhs, rhs)));
        }
        public static IEnumerator<T> SumE<T>(IListL<T> lhs, IListL<T> rhs)      // same type -> no contravariance
        {
            Trace.Assert(lhs != null && rhs != null);
            while (!lhs.Empty)
            {
                yield return (lhs.Head);
                lhs = lhs.Tail;
            }
            while (!rhs.Empty)
            {
                yield return (rhs.Head);
                rhs = rhs.Tail;
            }
        }
    }

    /// <summary>
    /// Affine map v → A·v + T on 3D points.
    /// </summary>
    public class CSTransform
    {
        private Matrix3 m_A;
        private Vector3 m_vT;
        public CSTransform() : this(Matrix3.Identity(), new Vector3(0.0, 0.0, 0.0))
        {
        }
        public CSTransform(Vector3 vT) : this(Matrix3.Identity(), vT)
        {
        }
        public CSTransform(Matrix3 A) : this(A, new Vector3(0.0, 0.0, 0.0))
        {
        }
        public CSTransform(Matrix3 A, Vector3 vT)
        {
            this.m_A = A;
            this.m_vT = vT;
        }
        public Vector3 Apply(Vector3 v) { return (m_A * v + m_vT); }
        public Vector3 Apply(double x, double y, double z) { return (m_A.Times(x, y, z) + m_vT); }
        /// <summary>
        /// Composition applies rhs first: lhs(rhs(v)) = A_l·A_r·v + A_l·T_r + T_l, which is exactly
        /// the stored pair.
        /// </summary>
        public static CSTransform operator *(CSTransform lhs, CSTransform rhs)
        {
            return (new CSTransform(lhs.m_A * rhs.m_A, lhs.m_A * rhs.m_vT + lhs.m_vT));
        }
        /// <summary>
        /// The matrix acts first, before lhs's linear part; lhs's translation is kept.
        /// </summary>
        public static CSTransform operator *(CSTransform lhs, Matrix3 rhs)
        {
            return (new CSTransform(lhs.m_A * rhs, lhs.m_vT));
        }
        /// <summary>
        /// Translates by rhs first and then applies lhs, so the new translation is A·rhs + T.
        /// </summary>
        public static CSTransform operator *(CSTransform lhs, Vector3 rhs)
        {
            return (new CSTransform(lhs.m_A, lhs.m_A * rhs + lhs.m_vT));
        }
        /// <summary>
        /// Lengths of the images of the unit axes, which are the column lengths of A.
        /// </summary>
        public Vector3 Scale
        {
            get
            {
                Vector3 t = this.XAxis;
                return (new Vector3(t.Length(), YAxis.Length(), ZAxis.Length()));
            }
        }
        /// <summary>
        /// Uses an absolute tolerance of 1e-10, not a relative one.
        /// </summary>
        public bool UniformScale
        {
            get
            {
                Vector3 s = this.Scale;
                return (Math.Abs(s.x - s.y) <= 1e-10 && Math.Abs(s.y - s.z) <= 1e-10);
            }
        }
        public Vector3 XAxis { get { return (m_A.Times(1.0, 0.0, 0.0)); } }
        public Vector3 YAxis { get { return (m_A.Times(0.0, 1.0, 0.0)); } }
        public Vector3 ZAxis { get { return (m_A.Times(0.0, 0.0, 1.0)); } }
        public Matrix3 Matrix { get { return (m_A); } }

    }

    public static class MathU
    {
        /// <summary>
        /// Tolerance below which Line2 and Line3 treat a direction as zero length.
        /// </summary>
        public const double EPS = 1e-7;
        /// <summary>
        /// Builds a right-handed basis with vZ as the third column. The helper axis switches from
        /// world Z to world Y when vZ lies within 1/64 of the Z axis. Example: vZ = (0,0,1) gives
        /// vX = (1,0,0), vY = (0,1,0), the identity.
        /// </summary>
        public static Matrix3 ArbitraryAxis(Vector3 vZ)
        {
            bool bXsmall = (Math.Abs(vZ.x) < (1.0 / 64.0));
            bool bYsmall = (Math.Abs(vZ.y) < (1.0 / 64.0));
            Vector3 vX, vY;
            if (bXsmall && bYsmall)
                vX = V3(0.0, 1.0, 0.0).CrossProd(vZ);
            else
                vX = V3(0.0, 0.0, 1.0).CrossProd(vZ);
            vX.Norm();
            // vX is unit and orthogonal to vZ, so |vY| = |vZ|. vY is unit only when the caller
            // passes a unit vZ.
            vY = vZ.CrossProd(vX);
            return (new Matrix3(vX, vY, vZ));
        }
        /// <summary>
        /// Only an exactly zero length maps to (1,0,0); tiny vectors are still divided by their
        /// length.
        /// </summary>
        public static Vector3 NormalizedA(Vector3 v)                 // a special normalized, for replaces that return 0,0,0
        {
            double l = v.Length();
            if (l == 0.0)
                return (V3(1.0, 0.0, 0.0));
            return (v / l);
        }
        public static Vector3 Col(Matrix3 m, int i)
        {
            Trace.Assert(0 <= i && i <= 2);
            return (V3(m.Get(0, i), m.Get(1, i), m.Get(2, i)));
        }
        public static Vector3 Row(Matrix3 m, int i)
        {
            Trace.Assert(0 <= i && i <= 2);
            return (V3(m.Get(i, 0), m.Get(i, 1), m.Get(i, 2)));
        }
        /// <summary>
        /// Rotation matrix about the normalized axis, counterclockwise for positive angles.
        /// Example: π/2 about z gives rows (0,-1,0), (1,0,0), (0,0,1), which maps (1,0,0) to
        /// (0,1,0).
        /// </summary>
        public static Matrix3 Rotation(Vector3 vAxis, double angle_rad)
        {
            Trace.Assert(vAxis.Length() != 0.0);
            Vector3 vAxisN = vAxis.Normalized();
            double cos = Math.Cos(angle_rad);
            double sin = Math.Sin(angle_rad);
            // 1 - cos is computed as 2·sin²(θ/2) to avoid cancellation when the angle is small.
            double mcos = 2.0 * Sq(Math.Sin(angle_rad / 2.0));       // 1.0-cos: good for angle=0.0
            double x = vAxisN.x;
            double y = vAxisN.y;
            double z = vAxisN.z;
            return (M3(cos + x * x * mcos, x * y * mcos - z * sin, x * z * mcos + y * sin,
                     x * y * mcos + z * sin, cos + y * y * mcos, y * z * mcos - x * sin,
                     x * z * mcos - y * sin, y * z * mcos + x * sin, cos + z * z * mcos)
                );
        }

        /// <summary>
        /// Unit quaternion (cos θ/2, sin θ/2 · axis) for the same rotation that Rotation builds as
        /// a matrix.
        /// </summary>
        public static Quaternion RotationQ(Vector3 vAxis, double angle_rad)
        {
            Trace.Assert(vAxis.Length() != 0.0);
            Vector3 vAxisN = vAxis.Normalized();
            double cos = Math.Cos(angle_rad / 2.0);
            double sin = Math.Sin(angle_rad / 2.0);
            return (new Quaternion(cos, sin * vAxisN.x, sin * vAxisN.y, sin * vAxisN.z));
        }
        /// <summary>
        /// Computes q·u·q* and returns its vector part. This is a pure rotation only when q is a
        /// unit quaternion.
        /// </summary>
        public static Vector3 Rotate(Quaternion q, Vector3 u)
        {
            Quaternion qU = new Quaternion(0.0, u.x, u.y, u.z);
            Quaternion qPhi = q * qU * q.Conj();
            return (V3(qPhi.B, qPhi.C, qPhi.D));
        }
        public static Vector3 Rotate(Quaternion q, double x, double y, double z)
        {
            Quaternion qU = new Quaternion(0.0, x, y, z);
            Quaternion qPhi = q * qU * q.Conj();
            return (V3(qPhi.B, qPhi.C, qPhi.D));
        }
        /// <summary>
        /// The transpose has vX, vY and vZ = vX × vY as rows. vX and vY must be orthonormal for the
        /// result to describe a rotation.
        /// </summary>
        public static Quaternion QuatFromXY(Vector3 vX, Vector3 vY)
        {
            Vector3 vZ = vX.CrossProd(vY);
            Matrix3 m = new Matrix3(vX, vY, vZ);
            m.Transpone();
            return (QuatFromMatrix(m));
        }
        /// <summary>
        /// Each qNs equals 4·qN² for a rotation matrix. The largest one is used as the divisor to
        /// keep the division well conditioned. Example: the identity gives q0s = 4 and the others
        /// 0, so the result is (1,0,0,0).
        /// </summary>
        public static Quaternion QuatFromMatrix(Matrix3 m)
        {
            double q0s = 1.0 + m.Get(0, 0) + m.Get(1, 1) + m.Get(2, 2);
            double q1s = 1.0 + m.Get(0, 0) - m.Get(1, 1) - m.Get(2, 2);
            double q2s = 1.0 - m.Get(0, 0) + m.Get(1, 1) - m.Get(2, 2);
            double q3s = 1.0 - m.Get(0, 0) - m.Get(1, 1) + m.Get(2, 2);
            double q0;
            double q1;
            double q2;
            double q3;
            double qMax = Math.Max(q0s, Math.Max(q1s, Math.Max(q2s, q3s)));

            // The chosen component is taken as the positive square root, which fixes the sign of
            // the whole quaternion.
            if (q0s == qMax)		// get max as denom of terms
            {                       // q0>0.5
                q0 = Math.Sqrt(q0s) / 2.0;
                q1 = (m.Get(2, 1) - m.Get(1, 2)) / (4.0 * q0);
                q2 = (m.Get(0, 2) - m.Get(2, 0)) / (4.0 * q0);
                q3 = (m.Get(1, 0) - m.Get(0, 1)) / (4.0 * q0);
            }
            else if (q1s == qMax)
            {                    // q1>0.5
                q1 = Math.Sqrt(q1s) / 2.0;
                q0 = (m.Get(2, 1) - m.Get(1, 2)) / (4.0 * q1);
                q2 = (m.Get(1, 0) + m.Get(0, 1)) / (4.0 * q1);
                q3 = (m.Get(0, 2) + m.Get(2, 0)) / (4.0 * q1);
            }
            else if (q2s == qMax)
            {                    // q2>0.5
                q2 = Math.Sqrt(q2s) / 2.0;
                q0 = (m.Get(0, 2) - m.Get(2, 0)) / (4.0 * q2);
                q1 = (m.Get(1, 0) + m.Get(0, 1)) / (4.0 * q2);
                q3 = (m.Get(2, 1) + m.Get(1, 2)) / (4.0 * q2);
            }
            else
            {                         // q3>0.5
                q3 = Math.Sqrt(q3s) / 2.0;
                q0 = (m.Get(1, 0) - m.Get(0, 1)) / (4.0 * q3);
                q1 = (m.Get(0, 2) + m.Get(2, 0)) / (4.0 * q3);
                q2 = (m.Get(2, 1) + m.Get(1, 2)) / (4.0 * q3);
            }
            return (new Quaternion(q0, q1, q2, q3));
        }
        /// <summary>
        /// Standard quaternion-to-matrix form. For a non-unit q, the result is the rotation scaled
        /// by |q|².
        /// </summary>
        public static Matrix3 MatrixFromQuat(Quaternion q)
        {
            double q0 = q.A;
            double q1 = q.B;
            double q2 = q.C;
            double q3 = q.D;
            return (new Matrix3(q0 * q0 + q1 * q1 - q2 * q2 - q3 * q3, 2.0 * (q1 * q2 - q0 * q3), 2.0 * (q1 * q3 + q0 * q2),
                                2.0 * (q2 * q1 + q0 * q3), q0 * q0 - q1 * q1 + q2 * q2 - q3 * q3, 2.0 * (q2 * q3 - q0 * q1),
                                2.0 * (q3 * q1 - q0 * q2), 2.0 * (q3 * q2 + q0 * q1), q0 * q0 - q1 * q1 - q2 * q2 + q3 * q3));
        }
        public static CSTransform RotationT(Vector3 vAxis, double angle_rad)
        {
            return (new CSTransform(Rotation(vAxis, angle_rad)));
        }
        /// <summary>
        /// Diagonal scaling matrix; zero factors are rejected by assertion.
        /// </summary>
        public static Matrix3 Scale(Vector3 vScale)
        {
            Trace.Assert(vScale.x != 0.0 && vScale.y != 0.0 && vScale.z != 0.0);
            return (M3(vScale.x, 0.0, 0.0, 0.0, vScale.y, 0.0, 0.0, 0.0, vScale.z));
        }
        /// <summary>
        /// Closeness relative to the longer vector. Two zero vectors count as close; a zero and a
        /// non-zero vector count as close only if epsRel &gt;= 1.
        /// </summary>
        public static bool RelClose(Vector3 v1, Vector3 v2, double epsRel)
        {
            Trace.Assert(epsRel >= 0.0);
            double l1 = v1.Length();
            double l2 = v2.Length();
            double ldiff = (v2 - v1).Length();
            return (ldiff <= (Math.Max(l1, l2) * epsRel));
        }
        /// <summary>
        /// As with the vector form, 0 and 0 are close, while 0 and b ≠ 0 need epsRel &gt;= 1.
        /// </summary>
        public static bool RelClose(double a, double b, double epsRel)
        {
            Trace.Assert(epsRel >= 0.0);
            return (Math.Abs(a - b) <= epsRel * Math.Max(Math.Abs(a), Math.Abs(b)));
        }
        public static double Sq(double a)	// Quadrat bei Verwendung von Variablen stets effektiver
        {
            return (a * a);
        }
        public static Vector3 V3(double x, double y, double z) { return (new Vector3(x, y, z)); }
        public static Vector2 Pr2(Vector3 v) { return (new Vector2(v.X, v.Y)); }
        public static Matrix3 M3(double d00, double d01, double d02, double d10, double d11, double d12, double d20, double d21, double d22)
        {
            return (new Matrix3(d00, d01, d02, d10, d11, d12, d20, d21, d22));
        }
        public static Vector2 Orth(Vector2 v)
        {
            return (new Vector2(-v.y, v.x));
        }
        /// <summary>
        /// For m &gt; 0 the result lies in [0, m), unlike %, which keeps the sign of x. Example:
        /// fmod(-1, 360) = -1 - (-1)·360 = 359.
        /// </summary>
        public static double fmod(double x, double m)
        {
            Trace.Assert(m != 0.0);
            double frac = x - Math.Floor(x / m) * m;
            // For a tiny negative x, for example -1e-20 with m = 360, the sum rounds to exactly m,
            // so it is folded to 0.
            if (frac == m)
                frac = 0.0;
            return (frac);
        }
        /// <summary>
        /// Newton iteration x -= f(x)/f'(x). fx0 must equal f(x0), because the caller supplies it
        /// to save one evaluation. The last x is returned without any flag saying whether it
        /// converged.
        /// </summary>
        public static double Newton(Fun1<double, double> f, Fun1<double, double> f1, double x0, double fx0 /*=f(x0)*/, double dEpsF, double dEpsX, int iMaxIterations)
        {
            Trace.Assert(dEpsF >= 0.0 && dEpsX >= 0.0 && iMaxIterations > 0);
            double x = x0;
            double fx = fx0;
            double d = double.PositiveInfinity;
            // d starts at infinity so the step test cannot stop the first iteration. If |fx0| <=
            // dEpsF, x0 is returned without calling f or f1.
            for (int i = 0; i != iMaxIterations && Math.Abs(fx) > dEpsF && Math.Abs(d) > dEpsX; ++i)
            {
                double f1x = f1.Invoke(x);
                if (f1x == 0.0)        // avoid division by zero
                    break;
                d = fx / f1x;
                x -= d;
                fx = f.Invoke(x);
            }
            return (x);
        }
    }
    /// <summary>
    /// 3x3 matrix stored row-major in nine doubles: element (r, c) is _p[r·3 + c].
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("({_p[0]},{_p[1]},{_p[2]};{_p[3]},{_p[4]},{_p[5]};{_p[6]},{_p[7]},{_p[8]})")]
    public class Matrix3
    {
        double[] _p;
        public Matrix3()
        {
            this._p = new double[9];
        }
        public Matrix3(double p00, double p01, double p02,
                double p10, double p11, double p12,
                double p20, double p21, double p22)
        {
            this._p = new double[9];
            SetValues(p00, p01, p02, p10, p11, p12, p20, p21, p22);
        }
        public Matrix3(Matrix3 m)
        {
            this._p = new double[9];
            for (int i = 9; --i >= 0; )
                _p[i] = m._p[i];
        }
        /// <summary>
        /// The three vectors become the columns.
        /// </summary>
        public Matrix3(IVector3 vx, IVector3 vy, IVector3 vz)
        {
            this._p = new double[9];
            SetValues(vx.X, vy.X, vz.X, vx.Y, vy.Y, vz.Y, vx.Z, vy.Z, vz.Z);
        }
        public delegate double InitValues(int r, int c);
        public Matrix3(InitValues ivs)
        {
            this._p = new double[9];
            for (int r = 0; r != 3; ++r)
                for (int c = 0; c != 3; ++c)
                    this._p[r * 3 + c] = ivs(r, c);
        }
        void SetValues(double p00, double p01, double p02,
                    double p10, double p11, double p12,
                    double p20, double p21, double p22)
        {
            _p[0] = p00;
            _p[1] = p01;
            _p[2] = p02;
            _p[3] = p10;
            _p[4] = p11;
            _p[5] = p12;
            _p[6] = p20;
            _p[7] = p21;
            _p[8] = p22;
        }
        /// <summary>
        /// Subscripts outside 0..2 throw ArgumentException rather than reading a wrong array slot.
        /// </summary>
        public double Get(int r, int c)
        {
            if (r < 0 || r > 2 || c < 0 || c > 2)
                throw (new System.ArgumentException(Strings.Geo_InvalidMatrixSubscript));
            return _p[r * 3 + c];
        }
        public Vector3 Times(double x, double y, double z)
        {
            return (new Vector3(_p[0]*x + _p[1]*y +_p[2]*z, _p[3]*x + _p[4]*y + _p[5]*z, _p[6]*x + _p[7]*y + _p[8]*z));
        }
        public Vector3 Times(Vector3 v) { return (Times(v.x, v.y, v.z)); }
        public static Vector3 operator *(Matrix3 m,Vector3 v) { return (m.Times(v)); }
        /// <summary>
        /// Multiplies in place on the right: this = this · m. The copy is needed because _p is
        /// overwritten while old values are still being read.
        /// </summary>
        public void Mult(Matrix3 m)
        {
            Matrix3 buf = new Matrix3(this);
            // When m is this matrix itself, reading from the copy keeps squaring correct.
            if (object.ReferenceEquals(m, this))
                m = buf;
            for (int r = 0; r < 3; ++r)
                for (int c = 0; c < 3; ++c)
                    this._p[3 * r + c] = buf._p[3 * r] * m._p[c] + buf._p[3 * r + 1] * m._p[3 + c] + buf._p[3 * r + 2] * m._p[6 + c];
        }
        public static Matrix3 operator *(Matrix3 m1, Matrix3 m2) { Matrix3 res = new Matrix3(m1); res.Mult(m2); return (res); }
        public static Matrix3 operator *(Matrix3 m, double d)
        {
            InitValues init = (int r, int c) => { return (m.Get(r, c) * d); };
            return (new Matrix3(init));
        }
        public static Matrix3 operator *(double d, Matrix3 m) { return (m * d); }
        /// <summary>
        /// Transposes in place, through a copy; Transpose below returns a new matrix and leaves
        /// this one unchanged.
        /// </summary>
        public void Transpone()
        {
            Matrix3 buf = new Matrix3(this);
            for (int r = 0; r < 3; ++r)
                for (int c = 0; c < 3; ++c)
                    this._p[3 * r + c] = buf._p[3 * c + r];
        }
        public Matrix3 Transpose()
        {
            return (new Matrix3((int r, int c) => { return (Get(c, r)); }));
        }
        public static Matrix3 Identity()
        {
            return (new Matrix3(1.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 1.0));
        }
    }

    /// <summary>
    /// Resource access through the engine's resource manager, with typeof(Strings) passed to every
    /// lookup.
    /// </summary>
    static class MiscHelpers
    {
        #region static helper functions
        private const string RES_PREFIX = "PELTELOR.ElreVia.CNCEditor.Resources.";

        private static Type GetResourceType() { return (typeof(Strings)); }
        private static PELTELOR.ElreVia.Core.IResourceManager ResMan() { return (APEnvironment.Engine.ResourceManager); }

        /// <summary>
        /// Icons and cursors are found by file name under the RES_PREFIX namespace, whereas
        /// LoadText passes the string id without a prefix.
        /// </summary>
        public static System.Drawing.Icon LoadIcon(string stName)
        {
            return (ResMan().GetIcon(MiscHelpers.GetResourceType(), RES_PREFIX + stName));
        }
        // load cursor by specifying filename
        public static System.Windows.Forms.Cursor LoadCursor(string stName)
        {
            return (ResMan().GetCursor(MiscHelpers.GetResourceType(), RES_PREFIX + stName));
        }
        /// <summary> load string by id </summary>
        public static string LoadText(string stName)
        {
            return (ResMan().GetString(GetResourceType(), stName));
        }
        /// <summary>
        /// Creates the document through the environment and sets its id generator before handing it
        /// out.
        /// </summary>
        public static PELTELOR.ElreVia.TextDocument.ITextDocument CreateTextDocument(PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator idGen)
        {
            PELTELOR.ElreVia.TextDocument.ITextDocument doc = (PELTELOR.ElreVia.TextDocument.ITextDocument)APEnvironment.CreateTextDocument();
            doc.SetUniqueIdGenerator(idGen);
            return (doc);
        }
        #endregion
    }
}
