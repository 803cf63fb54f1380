/*
 * Shows a reference or a slot as a small icon followed by a name prefixed with ">> ". For a
 * resolved reference it also remembers the sequence step the reference targets. Initialization
 * takes either the reference branch (name from the target path, icon from the target module) or
 * the slot branch (name from the slot role, icon by connection counts). It then renders the chosen
 * icon into a square bitmap sized from the font, and AdaptTextBounds reserves room for that icon
 * beside the fitted text. Hovering repaints the control only when a target step was found, and the
 * cell offers no inline editor.
 */
namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    using PELTELOR.ElreVia.Composer;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    internal class MSEJumpRefCell : MSETextCell, IMSEJumpRefCell, IMSETextCell
    {
        public IModuleReferenceObject m_RefModule;
        public IModuleSlotObject m_RefSlot;
        public Font m_ReferenceFont;
        public ISequenceStep m_TargetStep;
        /// <summary>
        /// Square icon whose edge is the font size times 1.2 pixels, with white made transparent;
        /// owned and disposed by this cell.
        /// </summary>
        public Bitmap m_RefIconBitmap;
        
        public void InitMSEJumpRefCell(IModuleReferenceObject mRO, IModuleSlotObject mSO, ISequenceStep mS, IMSECell Pa)
        {
            m_bHoverable = true;

            m_RefModule = mRO;
            m_RefSlot = mSO;
            
            m_ReferenceFont = new Font(MSECellConstants.FontReference.FontFamily, MSECellConstants.FontReference.Size * m_Parent.Scale, MSECellConstants.FontReference.Style, GraphicsUnit.Pixel);
            
            // Stays null for slots, for references without a target, and when the target instance
            // has no step in the parent editor.
            m_TargetStep = null;

            Image icon;
            if (mRO != null)
            {
                m_sName = mRO.TargetPath;

                if (mRO.Target != null)
                {
                    // The target instance is resolved by GUID in the primary project and mapped to
                    // its step in the parent sequence editor.
                    m_TargetStep = m_Parent.Sequence.ParentMSE.GetSequenceStep(OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, mRO.Target.InstanceGuid));             
                                    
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
                // Reached only with a null reference, so mSO must be non-null here.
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

            // The icon edge is the font size times 1.2, truncated: a 10 px font gives a 12 x 12
            // bitmap.
            m_RefIconBitmap = new Bitmap((int)(m_ReferenceFont.Size * 1.2f), (int)(m_ReferenceFont.Size * 1.2f));
            using (Graphics graph = Graphics.FromImage(m_RefIconBitmap))
            {
                GraphicsUnit UnitPixel = GraphicsUnit.Pixel;
                // When printing, drawing uses tenths of a millimetre, and the bounds are requested
                // in millimetres to match the page unit.
                if (m_Parent.Printing)
                {
                    graph.PageUnit = GraphicsUnit.Millimeter;
                    UnitPixel = GraphicsUnit.Millimeter;
                    graph.PageScale = 0.1f;
                }
                graph.DrawImage(icon, m_RefIconBitmap.GetBounds(ref UnitPixel));
            }

            m_RefIconBitmap.MakeTransparent(Color.White);
            // The temporary image has been drawn into m_RefIconBitmap and is no longer needed.
            icon.Dispose();
        }
        
        public MSEJumpRefCell(IModuleReferenceObject mRO, IModuleSlotObject mSO, ISequenceStep mS, IMSECell Pa, Point SetLocation)
            : base(mS, Pa)
        {
            InitMSEJumpRefCell( mRO,  mSO,  mS,  Pa);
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
                    // The icon is centred vertically: with a 25 px cell and a 12 px icon it is
                    // drawn 6 px down. The text rectangle is shifted right and narrowed by the
                    // icon width.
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
            m_sToolTipText = ">> " + m_sName;
            
            // Available width is the tile width less 3 and less the icon width, all scaled, and
            // height is capped at 2.4 times the font size.
            m_sText = MSEH.FitString(m_sToolTipText, m_Parent.Scaled(MSECellConstants.iTilesWidth - 3 - (int)(m_ReferenceFont.Size * 1.2f)), (int)(m_ReferenceFont.Size * 2.4f), m_ReferenceFont, out m_Size, m_Parent.Printing, true);
            m_Size.Height += 1;
            m_Size.Width += 1 + (int)(m_ReferenceFont.Size * 1.2f); //Add place for 1 Icon


            this.Location = new Point(SetLocation.X, SetLocation.Y);
            this.Bounds = new Rectangle(this.Location.X, this.Location.Y, this.DisplayRectangle.Width, this.DisplayRectangle.Height);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Repainting happens only when the reference resolved to a step; otherwise just the
            // base hover handling runs.
            if (ReferenceStep != null)
            {
                Control.Repaint();
            }        
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (ReferenceStep != null)
            {
                Control.Repaint();
            }
        }

        public IModuleSlotObject Slot
        {
            get
            {
                return m_RefSlot;
            }
        }

        public IModuleReferenceObject ModuleReferenceObject
        {
            get
            {
                return m_RefModule;
            }
        }

        public ISequenceStep ReferenceStep
        {
            get
            {
                return m_TargetStep;
            }
        }
      public override  bool InstanciateEditInputBox(out Control InputBox)
      {            
            // Reference cells are not edited inline, so no box is created and false is returned.
            InputBox = null;
            return false;
        }
    }
}
