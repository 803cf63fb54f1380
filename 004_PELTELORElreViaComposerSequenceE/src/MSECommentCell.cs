/*
 * Shows a sequence step's comment as a cell: a thin rule across the tile, then the comment text,
 * both in the comment color. The constructor first reads the comment from the module instance's
 * extension data and builds a scaled pixel font. AdaptTextBounds then fits the text and sets the
 * cell bounds, and this order matters because fitting reads both the font and the value. Editing
 * goes through a multiline TextBox from InstanciateEditInputBox, and SetComment writes the new
 * text back inside a commit.
 */
namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    using PELTELOR.ElreVia.Composer;
    using PELTELOR.ElreVia.Core.Objects;
    using System.Drawing;
    using System.Windows.Forms;

    internal class MSECommentCell : MSETextCell, IMSECommentCell, IMSETextCell
    {
        public IMSEInstanceData m_Data;
        public string m_sValue;
        /// <summary>
        /// Owned by this cell: it is created at init with the template size multiplied by the
        /// parent scale, shared with the edit box, and released in Dispose.
        /// </summary>
        public Font m_CommentFont;

        public void InitMSECommentCell(ISequenceStep mS, IMSECell Pa)
        {
            m_Data = (IMSEInstanceData)this.ModuleInstanceObject.GetInstanceData(ModuleStepExtension.SPrefix, MSEInstanceDataFactory.m_sDataID);
            m_sName = MSEStrings.Cell_Comment;
            // Snapshot only: SetComment does not update m_sValue, so GetComment and the drawn text
            // keep this value.
            m_sValue = m_Data.SequenceStepComment;
            m_bHoverable = true;
            m_CommentFont = new Font(MSECellConstants.FontComment.FontFamily, MSECellConstants.FontComment.Size * m_Parent.Scale, MSECellConstants.FontComment.Style, GraphicsUnit.Pixel);
        }

        public MSECommentCell(ISequenceStep mS, IMSECell Pa, Point SetLocation)
            : base(mS, Pa)
        {
            InitMSECommentCell(mS, Pa);
            AdaptTextBounds(SetLocation);
        }

        public override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
            // free additional managed and unmanaged objects
            if (disposing)
            {
                if (m_CommentFont != null)
                {
                    m_CommentFont.Dispose();
                }
            }
        }

        protected override void DrawText(Graphics G, string str)
        {
            using (Pen p1 = new Pen(MSECellConstants.ColorComment, m_Parent.Scaled(1)))
            {
                // The rule sits 2 scaled pixels below the top and runs from 5 scaled pixels in to
                // 10 short of the tile width.
                G.DrawLine(p1, AbsoluteBounds.X + m_Parent.Scaled(5),
                            AbsoluteBounds.Y + m_Parent.Scaled(2),
                            AbsoluteBounds.X + m_Parent.Scaled(MSECellConstants.iTilesWidth - 10),
                            AbsoluteBounds.Y + m_Parent.Scaled(2));
            }

            using (Brush b = new SolidBrush(MSECellConstants.ColorComment))
            {
                // Text starts 4 unscaled pixels down, under the rule.
                G.DrawString(str, m_CommentFont, b, new Rectangle(AbsoluteBounds.X,
                                                                  AbsoluteBounds.Y + 4,
                                                                  AbsoluteBounds.Width,
                                                                  AbsoluteBounds.Height));
            }
        }

        public override void AdaptTextBounds(Point SetLocation)
        {
            m_sToolTipText = m_sName + ":\n" + m_sValue;

            // Height is capped at 24 times the font's pixel size, e.g. 240 px for a 10 px font,
            // far more than the 2.4 times the other text cells allow.
            m_sText = MSEH.FitString(m_sToolTipText, m_Parent.Scaled(MSECellConstants.iTilesWidth - 3), (int)(m_CommentFont.Size * 24f), m_CommentFont, out m_Size, m_Parent.Printing, false);
            m_Size.Height += 5;
            // Width is forced to the full tile width minus 3 scaled units whatever the fitted text
            // width, so comment cells span the tile.
            m_Size.Width = m_Parent.Scaled(MSECellConstants.iTilesWidth - 3);

            this.Location = new Point(SetLocation.X, SetLocation.Y);
            this.Bounds = new Rectangle(this.Location.X, this.Location.Y, this.DisplayRectangle.Width, this.DisplayRectangle.Height);
        }

        public string GetComment()
        {
            return m_sValue;
        }

        public void SetComment(string str)
        {
            IModuleInstanceObject Fu = OH.ResolveW<IModuleInstanceObject>(this.ModuleInstanceObject);

            using (new CommitWrapper(Fu))
            {
                // The comment is stored by the parent cell's sequence coordinates, and the change
                // is made while the CommitWrapper is alive, which ends when the using block exits.
                MSEH.SetCurrentComment(Fu, this.ParentCell.Sequence.X, this.ParentCell.Sequence.Y, str);
            }
        }
        public override bool InstanciateEditInputBox(out Control InputBox)
        {
            TextBox t = new TextBox();
            t.Visible = true;
            t.Location = Control.PointToControl(AbsoluteLocation);
            // Box height is five times the font's pixel size, and the box is placed at the cell's
            // absolute location converted into the control's coordinates.
            t.Size = new Size(Size.Width, (int)(m_CommentFont.Size * 5));
            t.Multiline = true;
            t.ScrollBars = ScrollBars.Vertical;
            t.BackColor = MSECellConstants.ColorFace;
            t.BorderStyle = BorderStyle.FixedSingle;
            t.ForeColor = MSECellConstants.ColorComment;
            t.Font = m_CommentFont;
            t.Text = m_sValue;
            // Returning true signals that this cell can be edited inline, unlike the reference
            // cells, which return false.
            InputBox = t;
            return true;
        }
    }
}
