/*
 * Maps 3D world points to 2D screen pixels, and screen pixels back to world lines. Camera rotates
 * a world point by its quaternion and then adds its translation. An IProj, parallel or
 * perspective, scales camera x/y into screen offsets and inverts that mapping into a line.
 * Projection chains both steps, puts the camera origin at the screen centre with y pointing up,
 * and rewrites camera and IProj for zoom, move, turn and fit-to-box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace PELTELOR.ElreVia.CNCEditor
{
    class Camera
    {
        private Quaternion m_ori;
        /// <summary>
        /// Translation applied after the rotation, in camera axes. It is not the eye position in
        /// world space, which Projection.Position derives from it.
        /// </summary>
        private Vector3 m_pos;

        public Camera(Quaternion ori, Vector3 pos)
        {
            m_ori = ori;
            m_pos = pos;
        }
        public Vector3 Position
        {
            get { return m_pos; }
            set { m_pos = value; }
        }
        public Quaternion Orientation
        {
            get { return m_ori; }
            set { m_ori = value; }
        }
        public Vector3 Wld2Cam(double x, double y, double z)
        {
            return MathU.Rotate(m_ori, x, y, z) + m_pos;
        }
        public Vector3 Wld2Cam(Vector3 v_wld)
        {
            return Wld2Cam(v_wld.x, v_wld.y, v_wld.z);
        }
        public Vector3 Cam2Wld(Vector3 v_cam)
        {
            // Undoes Wld2Cam. The conjugate reverses the rotation only for a unit quaternion,
            // which SetOrientation produces by dividing by the length.
            return MathU.Rotate( m_ori.Conj(), v_cam - m_pos );
        }
    }

    public class ProjParallel : IProj
    {
        private double m_dZoom;
        private double m_dFocalDist;

        public ProjParallel()
        {
            m_dZoom = 1;
            m_dFocalDist = 1;
        }

        public Vector2 Cam2Screen(Vector3 v_cam)
        {
            return new Vector2(v_cam.x, v_cam.y) * m_dZoom;
        }

        public Line3 Screen2Cam(Vector2 v_scr)
        {
            // Undoes the zoom, so zoom 2 and screen (10,4) give (5,2,0). That point is paired with
            // one shifted by -1 along z, the viewing direction.
            Vector3 v = new Vector3(v_scr.x / m_dZoom, v_scr.y / m_dZoom, 0.0);
            return new Line3( v, v + new Vector3(0.0, 0.0, -1.0) );
        }

        public double Zoom
        {
            get { return m_dZoom; }
            set
            {
                if (value <= 0.0)
                    throw new ArgumentException("Zoom");
                m_dZoom = value;
            }
        }
        public double FocalDist
        {
            get { return m_dFocalDist; }
            set { m_dFocalDist = value; }
        }
    }
    
    public class ProjPersp : IProj
    {
        private double m_dZoom;
        private double m_dFocalDist;

        public ProjPersp()
        {
            m_dZoom = 1;
            m_dFocalDist = 1;
        }

        public Vector2 Cam2Screen(Vector3 v_cam)
        {
            // Only points with z < 0 lie in front of the camera; they are scaled by
            // zoom·focal/(-z). With zoom 1 and focal 640, the point (64,32,-1280) lands at
            // (32,16). Points at or behind z = 0 collapse to the screen centre.
            return v_cam.z < 0.0
                ? new Vector2(v_cam.x, v_cam.y) * ( -m_dZoom * m_dFocalDist / v_cam.z )
                : new Vector2(0.0, 0.0);
        }

        public Line3 Screen2Cam(Vector2 v_scr)
        {
            // A point at depth -zoom·focal has scale 1 in Cam2Screen, so the line from the camera
            // origin through it covers the camera points that land on v_scr.
            Vector3 v = new Vector3(v_scr.x, v_scr.y, - m_dZoom * m_dFocalDist);
            return new Line3( new Vector3(0.0, 0.0, 0.0), v );
        }

        public double Zoom
        {
            get { return m_dZoom; }
            set
            {
                if (value <= 0.0)
                    throw new ArgumentException("Zoom");
                m_dZoom = value;
            }
        }
        public double FocalDist
        {
            get { return m_dFocalDist; }
            set { m_dFocalDist = value; }
        }
    }

    public class Projection : IProjection
    {
        private Camera m_cam;
        private IProj m_proj;
        private Size m_sz;
        private ProjectionMode m_mode;

        public Projection()
        {
            m_cam = new Camera(Quaternion.Identity(), new Vector3(0.0, 0.0, 0.0));
            m_proj = new ProjParallel();
            m_mode = ProjectionMode.Parallel;
            m_sz = new Size(640, 480);
            m_proj.FocalDist = 640.0; // Wichtig für Objekt-clipping!!!
        }

        public ProjectionMode Mode
        {
            get { return m_mode; }
            set
            {
                // A mode change builds a fresh IProj and copies Zoom and FocalDist into it,
                // keeping the view scale. Setting the current mode does nothing.
                if (m_mode != value)
                {
                    // neue Projektion mit gleichen Parametern (zoom, focal dist) erstellen
                    double dZoom = m_proj.Zoom;
                    double dFocalDist = m_proj.FocalDist;
                    if (value == ProjectionMode.Parallel)
                        m_proj = new ProjParallel();
                    else
                        m_proj = new ProjPersp();
                    m_proj.Zoom = dZoom;
                    m_proj.FocalDist = dFocalDist;
                    m_mode = value;
                }
            }
        }
        public Vector3 LineOfSight
        {
            // The camera looks along -z in camera space, and the conjugate rotates that direction
            // back into world axes.
            get { return MathU.Rotate(m_cam.Orientation.Conj(), 0, 0, -1); }
        }
        public Quaternion CameraOrientation
        {
            get { return m_cam.Orientation; }
        }
        public double ProjectionFactor
        {
            get { return m_proj.Zoom; }
            set { m_proj.Zoom = value; }
        }

        public Size ScreenSize
        {
            get { return m_sz; }
            set
            {
                if (value.Width > 0 && value.Height > 0)
                    m_sz = value;
            }
        }

        public Vector3 Position
        {
            // The eye is the world point w with R·w + pos = 0, so w = -R⁻¹·pos. The setter solves
            // the same equation for pos.
            get { return MathU.Rotate(m_cam.Orientation.Conj(), -m_cam.Position); }
            set { m_cam.Position = -MathU.Rotate(m_cam.Orientation, value); }
        }

        public void SetOrientation(Quaternion q)
        {
            if (q.Length() == 0.0)
                throw new ArgumentException("q");
            m_cam.Orientation = q / q.Length();
        }

        public void ZoomToBox(BBox b)
        {
            // Rotates the eight box corners into camera axes without translation and takes their
            // min and max. The camera is centred on x/y and pulled back by dZMax + 1.5·dMax,
            // placing the box at negative z. Focal distance becomes 1.5·dMax, and zoom fits width
            // and height with a 10% margin. For example, extents 100×50×20 on a 640×480 screen
            // give focal 150 and zoom min(6.4, 9.6)·0.9 = 5.76.
            Matrix3 mx = MathU.MatrixFromQuat(m_cam.Orientation);
            List<Vector3> c = new List<Vector3>();
            Vector3 bbmin = b.Min;
            Vector3 bbmax = b.Max;
            c.Add( mx.Times( bbmin.x, bbmin.y, bbmin.z ) );
            c.Add( mx.Times( bbmin.x, bbmin.y, bbmax.z ) );
            c.Add( mx.Times( bbmin.x, bbmax.y, bbmin.z ) );
            c.Add( mx.Times( bbmin.x, bbmax.y, bbmax.z ) );
            c.Add( mx.Times( bbmax.x, bbmin.y, bbmin.z ) );
            c.Add( mx.Times( bbmax.x, bbmin.y, bbmax.z ) );
            c.Add( mx.Times( bbmax.x, bbmax.y, bbmin.z ) );
            c.Add( mx.Times( bbmax.x, bbmax.y, bbmax.z ) );
            bbmin = GeoHelpers.MinS(c);
            bbmax = GeoHelpers.MaxS(c);
            Vector3 v = bbmax - bbmin;
            // The 0.0001 floors keep a flat or point-sized box from producing a zero scale or a
            // division by zero.
            double dMax = Math.Max(0.0001, Math.Max(v.x, Math.Max(v.y, v.z)));
            double dZMax = Math.Max(Math.Abs(bbmin.z), Math.Abs(bbmax.z));
            m_cam.Position = -new Vector3((bbmax.x + bbmin.x) / 2, (bbmax.y + bbmin.y) / 2, dZMax + 1.5 * dMax);
            double dX = Math.Max(v.x, 0.0001);
            double dY = Math.Max(v.y, 0.0001);
            m_proj.FocalDist = 1.5 * dMax;
            m_proj.Zoom = Math.Max(0.01, Math.Min(m_sz.Width / dX, m_sz.Height / dY)) * 0.9;
        }

        public Vector2 Apply(double x, double y, double z)
        {
            Vector3 v_cam = m_cam.Wld2Cam(new Vector3(x, y, z));
            Vector2 v_scr = m_proj.Cam2Screen(v_cam);
            // Integer halves of the screen size centre the offset, and y is subtracted because
            // pixel rows grow downward.
            return new Vector2(m_sz.Width / 2 + v_scr.x, m_sz.Height / 2 - v_scr.y);
        }

        public Vector2 Apply(PELTELOR.ElreVia.CNCFBInstance.IVector3 v_W)
        {
            return Apply(v_W.X, v_W.Y, v_W.Z);
        }

        public Line3 Inverse(double projX, double projY)
        {
            // Reverses the centring and y flip of Apply, then maps the line's point p and p + m
            // from camera to world.
            Line3 l = m_proj.Screen2Cam(new Vector2(projX - m_sz.Width / 2, -projY + m_sz.Height / 2));
            return new Line3( m_cam.Cam2Wld(l.p), m_cam.Cam2Wld(l.p + l.m) );
        }

        private void Turn(Quaternion q)
        {
            // Premultiplying applies q in camera axes. The translation is untouched, so the world
            // origin keeps its screen position.
            m_cam.Orientation = q * m_cam.Orientation;
        }

        public void Turn(Vector3 u, double a_rad)
        {
            Turn(MathU.RotationQ(u, a_rad));
        }


        public void Turn(Vector3 c_W, Vector3 u_cam, double a_rad)
        {
            // c_cam is the pivot in camera coordinates. After the rotation, the translation is
            // rotated about c_cam, so the pivot keeps those coordinates and stays still on screen.
            Vector3 c_cam = MathU.Rotate(m_cam.Orientation, c_W) + m_cam.Position;
            Quaternion q = MathU.RotationQ(u_cam, a_rad);
            SetOrientation(q * m_cam.Orientation);
            m_cam.Position = MathU.Rotate(q, m_cam.Position - c_cam) + c_cam;
        }

        public void Zoom(double d)
        {
            // Each step scales by (20 + |d|)/20: d = 10 multiplies zoom by 1.5, d = -10 divides it
            // by 1.5, and d = 0 leaves it unchanged.
            double fact = (20.0 + Math.Abs(d)) / 20.0;
            m_proj.Zoom *= d < 0 ? 1.0 / fact : fact;
        }

        public void Move(Vector3 v_cam)
        {
            // Dividing by zoom turns a screen-scale offset into camera units, so in parallel mode
            // the picture shifts by -v_cam pixels.
            m_cam.Position -= (v_cam / m_proj.Zoom);
        }

        public bool IsVisible(Vector3 v_W)
        {
            Vector3 v_cam = m_cam.Wld2Cam(v_W);
            if (v_cam.z < 0)
            {
                // The offset is checked against half the screen size around the centre, before any
                // y flip, which these symmetric bounds do not need.
                Vector2 v_scr = m_proj.Cam2Screen(v_cam);
                int w2 = m_sz.Width / 2;
                int h2 = m_sz.Height / 2;
                return ( -w2 <= v_scr.x && v_scr.x <= w2 && -h2 <= v_scr.y && v_scr.y <= h2 );
            }
            return false;
        }
    }
}
