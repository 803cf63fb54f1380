/*
 * Shows a module reference or a slot as a small icon followed by its plain name, in the reference
 * color. Initialization chooses between two branches. The reference branch takes the name from the
 * target path and the icon from the target module's metadata, or uses a missing-target icon. The
 * slot branch takes the name from the slot role and picks the icon by connection counts. The
 * chosen icon is then drawn into a square bitmap sized from the font. AdaptTextBounds reserves
 * that icon width beside the fitted text, DrawText places icon and text side by side, and no
 * inline editor is offered.
 */
namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    using PELTELOR.ElreVia.Composer;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    internal class MSERefCell : MSETextCell, IMSERefCell, IMSETextCell
    {
        public IModuleReferenceObject m_RefModule;
        public IModuleSlotObject m_RefSlot;
        public Font m_ReferenceFont;
        /// <summary>
        /// Square icon bitmap with an edge of the font size times 1.2 pixels; owned and disposed by
        /// this cell.
        /// </summary>
        public Bitmap m_RefIconBitmap;        
        public void InitMSERefCell(IModuleReferenceObject mRO, IModuleSlotObject mSO, ISequenceStep mS, IMSECell Pa)
        {
            m_bHoverable = true;

            m_RefModule = mRO;
            m_RefSlot = mSO;

            m_ReferenceFont = new Font(MSECellConstants.FontReference.FontFamily, MSECellConstants.FontReference.Size * m_Parent.Scale, MSECellConstants.FontReference.Style, GraphicsUnit.Pixel);

            Image icon;
            if (mRO != null)
            {
                m_sName = mRO.TargetPath;

                if (mRO.Target != null)
                {
                    // The target is resolved by instance GUID in the primary project, and missing
                    // module metadata falls back to the missing-target icon.
                    IModule myModule = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, mRO.Target.InstanceGuid).MetaData;
                    if (myModule != null)
                    {
                        icon = myModule.MetaData.SmallIcon.ToBitmap();
                    }
                    else
                    {
                        icon = Icons.TargetMissing.ToBitmap();
                    }
                }
                else
                {
                    icon = Icons.TargetMissing.ToBitmap();
                }
            }
            else
            {
                // Reached only when mRO is null, so a slot must be supplied in that case.
                IModuleSlotDecl d = mSO.Declaration;
                m_sName = d != null ? d.Role : string.Empty;

                if (d == null)
                {
                    icon = Icons.Slot.ToBitmap();
                }
                else if (d.MaxConnections == 1 && d.MinConnections == 0)
                {
                    icon = Icons.Slot_Opt_Ref.ToBitmap();
                }
                else if (d.MaxConnections == 1 && d.MinConnections == 1)
                {
                    icon = Icons.Slot_Mand_Ref.ToBitmap();
                }
                else
                {
                    icon = Icons.Slot_Multi_Ref.ToBitmap();
                }
            }

            // The product is truncated, so a 10 px font gives a 12 x 12 bitmap.
            m_RefIconBitmap = new Bitmap((int)( m_ReferenceFont.Size * 1.2f), (int)( m_ReferenceFont.Size * 1.2f ));
            using ( Graphics graph = Graphics.FromImage(m_RefIconBitmap))
            {
                GraphicsUnit UnitPixel = GraphicsUnit.Pixel;
                // While printing, the bitmap is drawn in tenths of a millimetre, and the pixel bounds
                // from GetBounds are converted to that unit so that the destination rectangle matches the page unit.
                if(m_Parent.Printing)
                {
                    graph.PageUnit = GraphicsUnit.Millimeter;
                    UnitPixel = GraphicsUnit.Millimeter;
                    graph.PageScale = 0.1f;
                }
                RectangleF iconBounds = m_RefIconBitmap.GetBounds(ref UnitPixel);
                PointF[] iconCorners = { iconBounds.Location, new PointF(iconBounds.Right, iconBounds.Bottom) };
                // Both corners are mapped from device space into page space, so the destination
                // rectangle is in the graphics object's current page units before drawing.
                graph.TransformPoints(CoordinateSpace.Page, CoordinateSpace.Device, iconCorners);
                graph.DrawImage(icon, RectangleF.FromLTRB(iconCorners[0].X, iconCorners[0].Y, iconCorners[1].X, iconCorners[1].Y));
            }
            // White in the rendered icon becomes transparent so the cell background shows through.
            m_RefIconBitmap.MakeTransparent(Color.White);
            // Only the rendered copy in m_RefIconBitmap is kept.
            icon.Dispose();
        }

        public MSERefCell(IModuleReferenceObject mRO, IModuleSlotObject mSO, ISequenceStep mS, IMSECell Pa, Point SetLocation)
            : base(mS, Pa)
        {
            InitMSERefCell( mRO,  mSO,  mS,  Pa);
            
            AdaptTextBounds(SetLocation);
        }

        public override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
            // free additional managed and unmanaged objects
            if (disposing)
            {
                if (m_RefIconBitmap != null)
                {
                    m_RefIconBitmap.Dispose();
                }
                if (m_ReferenceFont != null)
                {
                    m_ReferenceFont.Dispose();
                }
            }
        }

        protected override void DrawText(Graphics G, string str)
        {            
            using (Brush b = new SolidBrush(MSECellConstants.ColorReference))
            {               
                if (m_RefIconBitmap != null)
                {
                    // The icon is centred vertically at (height - icon height) / 2, e.g. (25 - 12)
                    // / 2 = 6 px. The text starts after the icon, and its width is reduced by the
                    // same amount.
                    G.DrawImage(m_RefIconBitmap, AbsoluteLocation.X, AbsoluteLocation.Y + (m_Size.Height - m_RefIconBitmap.Height) / 2);
                    G.DrawString(str, m_ReferenceFont, b, new Rectangle(AbsoluteLocation.X + (int)(m_ReferenceFont.Size * 1.2f), AbsoluteLocation.Y, m_Size.Width - (int)(m_ReferenceFont.Size * 1.2f), m_Size.Height));
                }
                else
                {
                    G.DrawString(str, m_ReferenceFont, b, this.AbsoluteBounds);
                }
            }
        }

        public override void AdaptTextBounds(Point SetLocation)
        {
            // The tooltip holds the full name, while m_sText receives the form returned by
            // FitString for the available space.
            m_sToolTipText = m_sName;
            
            // The width budget is the tile width minus 3 minus the icon width, scaled, and the
            // height cap is 2.4 times the font size, about two lines.
            m_sText = MSEH.FitString(m_sName, m_Parent.Scaled(MSECellConstants.iTilesWidth - 3 - (int)(m_ReferenceFont.Size * 1.2f)), (int)(m_ReferenceFont.Size * 2.4f), m_ReferenceFont, out m_Size, m_Parent.Printing, true);
            m_Size.Height += 1;
            m_Size.Width += 1 + (int)(m_ReferenceFont.Size * 1.2f); //Add place for 1 Icon

            this.Location = new Point(SetLocation.X, SetLocation.Y);
            this.Bounds = new Rectangle(this.Location.X, this.Location.Y, this.DisplayRectangle.Width, this.DisplayRectangle.Height);
        }     

        public IModuleSlotObject Slot
        {
            get
            {
                return m_RefSlot;
            }
        }

        public IModuleReferenceObject Reference
        {
            get
            {
                return m_RefModule;
            }
        }
      public override  bool InstanciateEditInputBox(out Control InputBox)
      {            
            // Reference cells offer no inline editing, so no box is created.
            InputBox = null;
            return false;
        }
    }
}
