/*
 * Shows one module I/O declaration and its current mapping as a single text cell, drawn in the I/O
 * mapping color. The constructor stores the declaration, reads the mapping once into m_sValue and
 * builds a scaled pixel font. It then fits the text via AdaptTextBounds, which depends on all of
 * these.
 */
namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    using PELTELOR.ElreVia.Composer;
    using System.Drawing;
    using System.Windows.Forms;

    internal class MSEIOCell : MSETextCell, IMSEIOCell, IMSETextCell
    {
        public IModuleIoDecl m_IODecl;
        public string m_sValue;
        public Font m_IOMappingFont;

        public void InitMSEIOCell(IModuleIoDecl i, ISequenceStep mS, IMSECell Pa)
        {
            m_sName = i.DisplayName;
            m_IODecl = i;
            // Snapshot only: CurrentIoMapping queries the mapping afresh on each call, but
            // m_sValue and the displayed text keep the value read here.
            m_sValue = CurrentIoMapping();
            m_bHoverable = true;

            m_IOMappingFont = new Font(MSECellConstants.FontIOMapping.FontFamily, MSECellConstants.FontIOMapping.Size * m_Parent.Scale, MSECellConstants.FontIOMapping.Style, GraphicsUnit.Pixel);
        }

        public MSEIOCell(IModuleIoDecl i, ISequenceStep mS, IMSECell Pa, Point SetLocation)
            : base(mS, Pa)
        {
            InitMSEIOCell( i,  mS,  Pa);
            AdaptTextBounds(SetLocation);
        }

        public override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
            // free additional managed and unmanaged objects
            if (disposing)
            {
                if (m_IOMappingFont != null)
                {
                    m_IOMappingFont.Dispose();
                }
            }
        }

        public IModuleIoDecl IoDecl
        {
            get
            {
                return m_IODecl;
            }
        }

        protected override void DrawText(Graphics G, string str)
        {
            using (Brush b = new SolidBrush(MSECellConstants.ColorIOMapping))
            {
                G.DrawString(str, m_IOMappingFont, b, this.AbsoluteBounds);
            }
        }

        public override void AdaptTextBounds(Point SetLocation)
        {
            m_sToolTipText = m_sName + ":" + m_sValue;

            // Height is capped at 2.4 times the font's pixel size, about two lines; a 10 px font
            // allows 24 px.
            m_sText = MSEH.FitString(m_sToolTipText, m_Parent.Scaled(MSECellConstants.iTilesWidth - 3), (int)(m_IOMappingFont.Size * 2.4f), m_IOMappingFont, out m_Size, m_Parent.Printing, false);
            m_Size.Height += 1;
            // Unlike the comment cell, width follows the fitted text plus one pixel instead of
            // spanning the tile.
            m_Size.Width += 1;

            this.Location = new Point(SetLocation.X, SetLocation.Y);
            this.Bounds = new Rectangle(this.Location.X, this.Location.Y, this.DisplayRectangle.Width, this.DisplayRectangle.Height);
        }

        public string CurrentIoMapping()
        {
            return MSEH.GetCurrentIoMapping(this.ModuleInstanceObject, m_IODecl);
        }

    }
}
