/*
 * Draws a preview of the DXF elements selected in a DXFImportForm, and also defines a small
 * per-layer record of name and element count. DXFPreviewPanel is bound to a form through Init, and
 * every Init, SetCS or resize rebuilds the view. The bounding boxes of all the form's elements are
 * folded into one box, a 100-unit cube is substituted when the result is the identity box, and the
 * projection is oriented from the two axis vectors and zoomed to that box. OnPaint then draws only
 * the currently selected elements in black on white.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.SoftMotionPlanes;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// Name is fixed at construction, while NumElems is writable so callers can change the count.
    /// </summary>
    internal class LayerInfo
    {
        private string m_stName;
        private int m_numElements;

        public LayerInfo(string stName) {
            m_stName = stName;
            m_numElements = 1; // Leading empty element is always there
        }

        public string Name {
            get { return m_stName; }
        }

        public int NumElems {
            get { return m_numElements; } set { m_numElements=value; }
        }
    }

    internal class DXFPreviewPanel : Panel
    {
        private DXFImportForm m_dxfi;
        private IProjection m_proj;
        private Vector3 m_vX;
        private Vector3 m_vY;

        public DXFPreviewPanel() {
            m_dxfi = null;
            // The projection persists for the panel's lifetime; ResetView only reorients and
            // rezooms it.
            m_proj = new Projection();
            this.DoubleBuffered = true; // Doesn't flicker anymore ;-)
            m_vX = new Vector3(1.0, 0.0, 0.0);
            m_vY = new Vector3(0.0, 1.0, 0.0);
        }

        public void Init(DXFImportForm dxfi)
        {
            m_dxfi = dxfi;
            ResetView();
        }

        public void SetCS(Vector3 vX, Vector3 vY)
        {
            m_vX = vX;
            m_vY = vY;
            ResetView();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // The screen size is updated before ResetView so that ZoomToBox fits the box to the
            // new panel size.
            m_proj.ScreenSize = this.Size;
            ResetView();
            base.OnSizeChanged(e);
        }

        private void ResetView()
        {
            // Would like BBox.Empty - but that isn't serializeable, so you get new one here
            BBox bb = m_dxfi==null ? new BBox() : GetDimensionXYZ(m_dxfi.AllElems);
            // An identity box gives nothing to zoom to, so a cube from the origin to (100,100,100)
            // is used instead.
            if (bb.IsIdentity()) {
                bb = new BBox(new Vector3(0.0, 0.0, 0.0), new Vector3(100.0,100.0,100.0));
            }

            // Orientation is set before zooming so the zoom is computed in the rotated view
            // defined by the two axes.
            m_proj.SetOrientation(MathU.QuatFromXY(m_vX, m_vY));
            m_proj.ZoomToBox(bb);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.FillRectangle(Brushes.White, this.ClientRectangle);
            if (m_dxfi != null) {
                // The view is fitted to all elements but only the selected ones are painted, so
                // the framing does not change when the selection changes.
                foreach (dxf.GElement ge in m_dxfi.SelectedElems) {
                    PaintElem(ge, m_proj, g);
                }
            }
            base.OnPaint(e);
        }

        private static void PaintElem(dxf.GElement ge, IProjection pr, Graphics gr)
        {
            foreach (IGeoInfo gi in ge.GeoInfos) {
                Helpers.PaintGI(gr, Pens.Black, pr, gi);
            }
        }

        private static BBox GetDimensionXYZ(dxf.GElement ge)
        {
            // Folds the boxes of every geo info of one element with the + operator, starting from
            // a fresh BBox.
            return Fun.Foldl<IGeoInfo, BBox>(ge.GeoInfos,
                    (bb, gi) => bb + gi.GetDimensionXYZ(),
                    new BBox());
        }
        private static BBox GetDimensionXYZ(IEnumerable<dxf.GElement> ges)
        {
            // Folds the per-element boxes the same way to get one box covering every element.
            return Fun.Foldl<dxf.GElement, BBox>(ges,
                    (bb,ge) => bb + GetDimensionXYZ(ge),
                    new BBox());
        }
    }
}
