/*
 * Represents a plane as all points x with Normal·x = Distance. Set builds it from a point and a
 * normal, and IntersectionWithLine finds where a line crosses it. The default plane is the
 * xy-plane, with normal (0,0,1) and distance 0.
 */
using System;

namespace PELTELOR.ElreVia.CNCEditor
{
    public class Plane
    {
        private double _d;
        private Vector3 _n = new Vector3( 0.0, 0.0, 1.0 );

        public Plane()
        {
        }

        public Plane(Vector3 p, Vector3 n)
        {
            Set(p, n);
        }
        
        public Vector3 Normal { get { return _n; } }
        public double Distance { get { return _d; } }

        public void Set(Vector3 p, Vector3 n)
        {
            if (n.Length() < 1e-7)
                throw new ArgumentException(Strings.Geo_InvalidPlaneNormal);
            _n = n;
            _n.Norm();
            _d = _n.ScalProd(p);
        }

        public Vector3? IntersectionWithLine(Line3 l)
        {
            double a = _n.ScalProd(l.m);
            if (Math.Abs(a) < 1e-7)
                return null;
            Vector3 ret = l.p;
            // Solves Normal·(p + t·m) = Distance for t. For example, the plane through (0,0,5)
            // with normal (0,0,2) and the line p=(1,1,0), m=(0,0,2) give t=2.5 and the point
            // (1,1,5).
            ret.MultiplyAdd(l.m, ( _d - _n.ScalProd(l.p) ) / a );
            return ret;
        }
    }
}
