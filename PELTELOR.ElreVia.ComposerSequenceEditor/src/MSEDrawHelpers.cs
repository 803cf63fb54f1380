// Written for this build: part of 004's own code that was not shipped (the shapes the cells draw).
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>Draws and fills the shapes of the cells: rounded rectangles (steps), diamonds (branches), triangles (ends of columns).</summary>
    internal static class MSEDrawHelpers
    {
        static GraphicsPath RoundRect(int x, int y, int w, int h, int r)
        {
            var path = new GraphicsPath();
            int d = System.Math.Max(1, System.Math.Min(2 * r, System.Math.Min(w, h)));
            if (w <= 0 || h <= 0)
            {
                path.AddRectangle(new Rectangle(x, y, System.Math.Max(w, 1), System.Math.Max(h, 1)));
                return path;
            }
            path.AddArc(x, y, d, d, 180, 90);
            path.AddArc(x + w - d, y, d, d, 270, 90);
            path.AddArc(x + w - d, y + h - d, d, d, 0, 90);
            path.AddArc(x, y + h - d, d, d, 90, 90);
            path.CloseFigure();
            return path;
        }

        public static void DrawRoundRect(Graphics g, Pen pen, int x, int y, int w, int h, int r)
        {
            using (GraphicsPath path = RoundRect(x, y, w, h, r))
                g.DrawPath(pen, path);
        }

        public static void FillRoundRect(Graphics g, Brush brush, int x, int y, int w, int h, int r)
        {
            using (GraphicsPath path = RoundRect(x, y, w, h, r))
                g.FillPath(brush, path);
        }

        static Point[] Diamond(int x, int y, int w, int h)
        {
            return new[] { new Point(x + w / 2, y), new Point(x + w, y + h / 2), new Point(x + w / 2, y + h), new Point(x, y + h / 2) };
        }

        public static void DrawDiamond(Graphics g, Pen pen, int x, int y, int w, int h)
        {
            g.DrawPolygon(pen, Diamond(x, y, w, h));
        }

        public static void FillDiamond(Graphics g, Brush brush, int x, int y, int w, int h)
        {
            g.FillPolygon(brush, Diamond(x, y, w, h));
        }

        public static void DrawTriangle(Graphics g, Pen pen, int x1, int y1, int x2, int y2, int x3, int y3)
        {
            g.DrawPolygon(pen, new[] { new Point(x1, y1), new Point(x2, y2), new Point(x3, y3) });
        }

        public static void FillTriangle(Graphics g, Brush brush, int x1, int y1, int x2, int y2, int x3, int y3)
        {
            g.FillPolygon(brush, new[] { new Point(x1, y1), new Point(x2, y2), new Point(x3, y3) });
        }
    }
}
