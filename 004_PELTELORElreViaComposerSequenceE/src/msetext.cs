using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>
    /// A TextCell is a Cell displaying a given simple text at a defined position.
    /// </summary>
    internal class MSETextCell : GfxCell, IMSETextCell
    {
        /// <summary>
        /// Parental Cell.
        /// </summary>
        public IMSECell m_Parent;

        /// <summary>
        /// Size of the text.
        /// </summary>
        public System.Drawing.Size m_Size;

        /// <summary>
        /// Text name.
        /// </summary>
        public string m_sName;

        /// <summary>
        /// Text(fitted to size).
        /// </summary>
        public string m_sText;

        /// <summary>
        /// ToolTipText 
        /// </summary>
        public string m_sToolTipText;

        /// <summary>
        /// Assigned legacy property!
        /// </summary>
        public bool m_bCentered;

        /// <summary>
        /// Hovering over this cell.
        /// </summary>
        public bool m_bHovered;

        /// <summary>
        /// Hoverable - currently selectable and with react to mouse over.
        /// </summary>
        public bool m_bHoverable;

        /// <summary>
        /// Font to use.
        /// </summary>
        public System.Drawing.Font m_TextFont;

        /// <summary>
        /// Font to use.
        /// </summary>
        public System.Drawing.Font m_VerticalTextFont;

        /// <summary>
        /// Internal rendering function.
        /// </summary>
        /// <param name="G">Graphics to paint on.</param>
        /// <param name="str">String be printed onto the cell.</param>
        protected virtual void DrawText(Graphics G, string str)
        {
            // AbsoluteBounds acts as the layout box, so text that does not fit is wrapped or
            // clipped by GDI+ to the cell.
            using (Brush brush = new SolidBrush(MSECellConstants.ColorText))
            {
                G.DrawString(str,
                             m_TextFont,
                             brush,
                             AbsoluteBounds);
            }
        }

        /// <summary>
        /// Internal rendering function.
        /// </summary>
        /// <param name="G">Graphics to paint on.</param>
        protected virtual void DrawHover(Graphics G)
        {
            using (Brush brush = new SolidBrush(MSECellConstants.ColorTextHover))
            {
                MSEDrawHelpers.FillRoundRect(G, brush,
                                             AbsoluteBounds.X,
                                             AbsoluteBounds.Y,
                                             AbsoluteBounds.Width,
                                             AbsoluteBounds.Height,
                                             5);
            }
        }

        /// <summary>
        /// Internal rendering function.
        /// </summary>
        /// <param name="G">Graphics to paint on.</param>
        protected virtual void DrawSelect(Graphics G)
        {
            using (Brush brush = new SolidBrush(MSECellConstants.ColorTextHover))
            {
                MSEDrawHelpers.FillRoundRect(G, brush,
                                             AbsoluteBounds.X,
                                             AbsoluteBounds.Y,
                                             AbsoluteBounds.Width,
                                             AbsoluteBounds.Height,
                                             5);
            }
        }

        /// <summary>
        /// Initialize a given text... constructor.
        /// </summary>
        /// <param name="text">Text  to be drawn on this cell.</param>
        /// <param name="mS">Mother Sequence Step.</param>
        public void InitMSETextCell(string text, ISequenceStep mS, IMSECell Pa, bool bCentered)
        {
            m_sName = text;
            m_sToolTipText = text;
            m_Parent = Pa;
            m_bCentered = bCentered;
            m_bHoverable = false;

            // Fonts are sized in pixels and multiplied by the parent scale, so the text grows with
            // the zoomed or printed layout. m_Parent must therefore already be set at this point.
            m_TextFont = new Font(MSECellConstants.FontText.FontFamily,
                   MSECellConstants.FontText.Size * m_Parent.Scale,
                   MSECellConstants.FontText.Style,
                   GraphicsUnit.Pixel);

            m_VerticalTextFont = new Font(MSECellConstants.FontVerticalText.FontFamily,
               MSECellConstants.FontVerticalText.Size * m_Parent.Scale,
               MSECellConstants.FontVerticalText.Style,
               GraphicsUnit.Pixel);

            GfxCellAttributes attributes = new GfxCellAttributes();
            this.Attributes = attributes;
        }

        /// <summary>
        /// Initialize a given text... constructor.
        /// </summary>
        /// <param name="text">Text  to be drawn on this cell.</param>
        /// <param name="mS">Mother Sequence Step.</param>
        public MSETextCell(string text, ISequenceStep mS, IMSECell Pa, Point SetLocation, bool bCentered)
            : base()
        {
            // Initialisation must come first, because AdaptTextBounds measures with m_TextFont and
            // reads m_Parent.
            InitMSETextCell(text, mS, Pa, bCentered);
            AdaptTextBounds(SetLocation);
            m_bHovered = false;
        }

        /// <summary>
        /// Initialize an Empty Text Cell. This is used to "postpone" the TextCell and adapt it later.
        /// Use the InitTextCell Method afterwards.
        /// </summary>
        /// <param name="mS">Mother Sequence Step.</param>
        public MSETextCell(ISequenceStep mS, IMSECell Pa)
        {
            // This only sets the parent. The fonts, the name and the attributes stay unset until
            // the derived class initialises them, and it must do so before AdaptTextBounds is
            // called.
            m_Parent = Pa;
            m_bHovered = false;
        }

        /// <summary>
        /// Empty MSETextCell.
        /// </summary>
        public MSETextCell()
            : base()
        { }

        /// <summary>
        /// Disposes the Resource allocated by this MSETextCell
        /// </summary>
        /// <param name="disposing"></param>
        public virtual void Dispose(bool disposing)
        {
            // The fonts are created by this cell, so it disposes them. A derived class may leave
            // one of them null.
            if (disposing)
            {
                if (m_TextFont != null)
                {
                    m_TextFont.Dispose();
                }
                if (m_VerticalTextFont != null)
                {
                    m_VerticalTextFont.Dispose();
                }
            }
        }
            

        /// <summary>
        /// Fit the font for the most suitable size, and calculate the bounds required 
        /// to take this font. (Calculate Size).
        /// </summary>
        /// <returns>New Size, in which this Cell is valid.</returns>
        public virtual void AdaptTextBounds(Point SetLocation)
        {
            m_sToolTipText = m_sName;
            // The name is fitted into the tile width less 3 scaled units, with a height limit of
            // 2.4 times the font size, which is about two lines. The measured size comes back
            // through m_Size.
            m_sText = MSEH.FitString(
                m_sName,
                m_Parent.Scaled(MSECellConstants.iTilesWidth - 3),
                (Int32)(m_TextFont.Size * 2.4f),
                m_TextFont,
                out m_Size, m_Parent.Printing, false);
            // One pixel of slack is added, so the fitted text is not clipped at the right and
            // bottom edges.
            m_Size.Height += 1;
            m_Size.Width += 1;

            if (m_bCentered)
            {
                // To centre the text, the measured width is converted back to unscaled units,
                // centred within the tile, and then scaled again. For example, with a tile width
                // of 100, a scale of 2 and a measured width of 60, the offset is (100 - 30) / 2 =
                // 35, which gives x = 70. When centred, only the Y of SetLocation is used.
                Location = new Point(
                    m_Parent.Scaled((MSECellConstants.iTilesWidth
                        - (Int32)(m_Size.Width / m_Parent.Scale)) / 2), SetLocation.Y);
            }
            else
            {
                Location = SetLocation;
            }

            // Bounds must be set last, because DisplayRectangle reads the m_Size that was computed
            // above.
            Bounds = new Rectangle(Location.X, Location.Y, DisplayRectangle.Width, DisplayRectangle.Height); 
        }



        /// <summary>
        /// Gets the prefered display size of this cell.
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get 
            {
                return new Rectangle(0, 0, m_Size.Width, m_Size.Height);
            }
        }

        /// <summary>
        /// Gets the prefered size of this cell.
        /// </summary>
        public override Size PreferredSize
        {
            get 
            {
                return new Size(1, 1); 
            }
        }

        /// <summary>
        /// Gets information if the user can move this Cell.
        /// </summary>
        public override bool UserCanMove
        {
            get 
            {
                return false;
            }
        }

        /// <summary>
        /// Gets information, if the Cell can be resized by the user.
        /// </summary>
        public override bool UserCanResize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets information, if the user can select this cell.
        /// </summary>
        public override bool UserCanSelect
        {
            get 
            {
                // Selection, hover and editing are all switched off while the editor is online.
                return m_bHoverable && !m_Parent.ModuleStepEditor.IsOnline;
            }
        }

        /// <summary>
        /// Gets the Parent Cell of this given MSECell.
        /// </summary>
        public IMSECell ParentCell
        {
            get { return m_Parent; }
        }

        /// <summary>
        /// Paint on cell layer 
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaintCellLayer(PaintEventArgs e)
        {
            DrawText(e.Graphics, m_sText);
        }

        /// <summary>
        /// Paint On Top Layer: Displaying the selection.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintAboveCellLayer(PaintEventArgs e)
        {
            // In online mode no selection or hover highlight is painted above the text.
            if (!m_Parent.ModuleStepEditor.IsOnline)
            {
                // A selected cell shows only the selection highlight and skips the hover
                // highlight.
                if (Selected && m_bHoverable)
                {
                    DrawSelect(e.Graphics);
                    return;
                }

                if (m_bHovered && m_bHoverable)
                    DrawHover(e.Graphics);
            }
        }

        /// <summary>
        /// ReactTo mouse entering with mouse over
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Hover is tracked only for hoverable cells, which avoids repaints for cells that are
            // not hoverable.
            if (m_bHoverable)
            {
                m_bHovered = true;
                Refresh();
            }
        }

        /// <summary>
        /// ReactTo mouse leaving with cell
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (m_bHoverable)
            {
                m_bHovered = false;
                Refresh();
            }
        }

        /// <summary>
        /// Gets the InputControl for the DoubleClick on the TextCell
        /// </summary>
        /// <param name="InputBox">TextBox for instanciation</param>
        /// <returns>true - if there may be input control instanciated</returns>
        public virtual bool InstanciateEditInputBox(out Control InputBox)
        {
            TextBox tb = new TextBox();
            tb.Visible = true;
            // The editor box is laid exactly over the cell in control coordinates and starts with
            // the full name, not the fitted text.
            tb.Location = Control.PointToControl(AbsoluteLocation);
            tb.Size = Size;
            tb.BackColor = MSECellConstants.ColorFace;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.ForeColor = MSECellConstants.ColorText;
            tb.Font = m_TextFont;
            tb.Text = m_sName;
            InputBox = tb;
            return true;
        }

        /// <summary>
        /// Accesses ModuleInstanceObject
        /// </summary>
        public IModuleInstanceObject ModuleInstanceObject
        {
            // This is resolved again on every access, not cached, so it always reflects the
            // current project.
            get { return OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, m_Parent.Sequence.Instance.InstanceGuid); }
        }

        /// <summary>
        /// Gets the Text to be displayed as a tooltip text
        /// </summary>
        public string ToolTipText
        {
            get { return m_sToolTipText; }
        }

    }

 

    /// <summary>
    /// A TextCell is a Cell displaying a given simple vertical text at a defined position.
    /// </summary>
    internal class MSEVerticalTextCell : MSETextCell, IMSETextCell
    {
        public Int32 m_iMaximumHeight;

        /// <summary>
        /// Draw simple text.
        /// </summary>
        /// <param name="G">Graphics to paint on.</param>
        /// <param name="str">Text string to be printed.</param>
        protected override void DrawText(Graphics G, string str)
        {
            // Vertical direction makes the text run top to bottom inside the cell rectangle.
            StringFormat sFormat 
                = new StringFormat(StringFormatFlags.DirectionVertical);

            using (Brush brush = new SolidBrush(MSECellConstants.ColorText))
            {
                G.DrawString(str,
                             m_VerticalTextFont,
                             brush,
                             new Rectangle(AbsoluteLocation.X, 
                               AbsoluteLocation.Y, 
                               AbsoluteBounds.Width, 
                               AbsoluteBounds.Height),
                             sFormat);
            }
            sFormat.Dispose();
        }

        /// <summary>
        /// Initialize a given text... constructor.
        /// </summary>
        /// <param name="text">Text  to be drawn on this cell.</param>
        /// <param name="mS">Mother Sequence Step.</param>
        public MSEVerticalTextCell(string text, ISequenceStep mS, IMSECell Pa, Point SetLocation, Int32 MaxHeight)
            : base()
        {
            // The maximum height has to be set before AdaptTextBounds, which uses it as the
            // fitting limit.
            m_iMaximumHeight = MaxHeight;
            m_sName = text;
            m_Parent = Pa;
            m_bCentered = false;
            m_bHoverable = false;
            // AdaptTextBounds and DrawText here use only the vertical font. The base DrawHover and
            // AdaptTextBounds must not run on this cell, because they would use the null
            // m_TextFont.
            m_TextFont = null; // No Font use, see upon VerticalTextFont.

            m_VerticalTextFont = new Font(MSECellConstants.FontVerticalText.FontFamily,
               MSECellConstants.FontVerticalText.Size * m_Parent.Scale,
               MSECellConstants.FontVerticalText.Style,
               GraphicsUnit.Pixel);

            GfxCellAttributes attributes = new GfxCellAttributes();
            this.Attributes = attributes;

            // This calls the vertical override, so the text is measured with the vertical font.
            AdaptTextBounds(SetLocation);
            m_bHovered = false;
        }

        /// <summary>
        /// Fit the font for the most suitable size, and calculate the bounds required 
        /// to take this font. (Calculate Size).
        /// </summary>
        /// <returns>New Size, in which this Cell is valid.</returns>
        public override void AdaptTextBounds(Point SetLocation)
        {
            // This FitString overload has no separate height limit. The text is fitted along its
            // length up to the scaled maximum height.
            m_sText = MSEH.FitString(
                m_sName,
                m_Parent.Scaled(m_iMaximumHeight),
                m_VerticalTextFont,
                out m_Size, m_Parent.Printing, false);

            // Here 3 pixels of slack are added instead of 1, and this happens before the swap, so
            // the slack applies to both axes.
            m_Size.Height = m_Size.Height + 3;
            m_Size.Width = m_Size.Width + 3;

            // Turn the sizes for the view...
            int h = m_Size.Width;
            // The text was measured horizontally but is drawn vertically, so width and height are
            // exchanged. For example, a measured size of 80 by 14 becomes a cell of 14 by 80.
            m_Size.Width = m_Size.Height;
            m_Size.Height = h;

            if (m_bCentered)
            {
                // This branch is never taken from the shown constructor, which always passes
                // false. When it is taken, the centring includes an extra shift of 3 scaled units.
                Location = new Point(
                    m_Parent.Scaled(3)
                    + m_Parent.Scaled((MSECellConstants.iTilesWidth 
                        - (int)(m_Size.Width / m_Parent.Scale)) / 2), SetLocation.Y);
            }
            else
            {
                Location = SetLocation;
            }

            Bounds = new Rectangle(Location.X, 
                Location.Y, 
                DisplayRectangle.Width, 
                DisplayRectangle.Height);
        }

        public override bool InstanciateEditInputBox(out Control InputBox)
        {
            // Vertical titles cannot be edited in place.
            InputBox = null;
            return false;
        }

    }


    /// <summary>
    /// A TextCell is a Cell displaying a given simple text at a defined position.
    /// </summary>
    internal class MSEInstanceTextCell : MSETextCell, IMSEInstanceTextCell, IMSETextCell
    {
        /// <summary>
        /// Initialize a given text... constructor.
        /// </summary>
        /// <param name="text">Text  to be drawn on this cell.</param>
        /// <param name="mS">Mother Sequence Step.</param>
        public MSEInstanceTextCell(string text, ISequenceStep mS, IMSECell Pa, Point SetLocation, bool bCentered)
            : base()
        {
            m_sName = text;
            m_Parent = Pa;
            m_bCentered = bCentered;
            m_bHoverable = false;
            // The text is drawn 2 points smaller than the normal text font, and Math.Max keeps the
            // size from going negative.
            m_TextFont = new Font(MSECellConstants.FontText.FontFamily,
                   Math.Max(0, (MSECellConstants.FontText.Size - 2)) * m_Parent.Scale,
                   MSECellConstants.FontText.Style,
                   GraphicsUnit.Pixel);

            m_VerticalTextFont = null; // No Font use! 

            GfxCellAttributes attributes = new GfxCellAttributes();
            this.Attributes = attributes;

            // Bounds are computed while the cell is still not hoverable. Hover is enabled only at
            // the end of construction.
            AdaptTextBounds(SetLocation);
            m_bHoverable = true;
        }
    }



    /// <summary>
    /// A ParamCell is a Cell displaying a given simple text and parameter at a defined position.
    /// </summary>
    internal class MSEParamCell : MSETextCell, IMSEParamCell, IMSETextCell
    {
        /// <summary>
        /// Corresponding Declaration for this Cell.
        /// </summary>
        public IModuleParamDecl m_Parameter;

        /// <summary>
        /// Displayed value for this cell.
        /// </summary>
        public string m_sValue;

        /// <summary>
        /// Font to use.
        /// </summary>
        public System.Drawing.Font m_fParameterFont;

        /// <summary>
        /// Initialize a given text... constructor.
        /// </summary>
        /// <param name="text">Text  to be drawn on this cell.</param>
        /// <param name="mS">Mother Sequence Step.</param>
        public void InitMSEParamCell(IModuleParamDecl p, ISequenceStep mS, IMSECell Pa)
        {
            // m_Parent is set by the base constructor and must be set before this runs, because
            // the font below uses m_Parent.Scale.
            m_sName = p.Name;
            m_Parameter = p;
            // The value is read once, when the cell is created. The cell does not refresh it
            // later.
            m_sValue = GetCurrentParamValue();
            m_bHoverable = true;
            m_fParameterFont = new Font(MSECellConstants.FontParameter.FontFamily,
                                       MSECellConstants.FontParameter.Size * m_Parent.Scale,
                                       MSECellConstants.FontParameter.Style, 
                                       GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Initialize a given text... constructor.
        /// </summary>
        /// <param name="text">Text  to be drawn on this cell.</param>
        /// <param name="mS">Mother Sequence Step.</param>
        public MSEParamCell(IModuleParamDecl p, ISequenceStep mS, IMSECell Pa, Point SetLocation)
            : base(mS, Pa)
        {
            InitMSEParamCell(p, mS, Pa);
            AdaptTextBounds(SetLocation);
        }

        /// <summary>
        /// Dispose this Cell
        /// </summary>
        /// <param name="disposing">Actually dispose this MSEParamCell</param>
        public override void Dispose(bool disposing)
        {
            // The base class releases the shared fonts first, and this class then releases the
            // parameter font it owns.
            base.Dispose(disposing);
            if (disposing)
            {
                if (m_fParameterFont != null)
                {
                    m_fParameterFont.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws this Cell with the given String
        /// </summary>
        /// <param name="G">Graphics Surface</param>
        /// <param name="str">String to display</param>
        protected override void DrawText(Graphics G, string str)
        {
            using (Brush brush = new SolidBrush(MSECellConstants.ColorParameter))
            {
                G.DrawString(str,
                             m_fParameterFont,
                             brush,
                             AbsoluteBounds);
            }
        }

        /// <summary>
        /// Fit the font for the most suitable size, and calculate the bounds required 
        /// to take this font. (Calculate Size).
        /// </summary>
        /// <returns>New Size, in which this Cell is valid.</returns>
        public override void AdaptTextBounds(Point SetLocation)
        {
            // The displayed text is "name:value", and the unfitted text is kept as the tooltip.
            string myText = m_sName + ":" + m_sValue;
            m_sToolTipText = myText;
            m_sText = MSEH.FitString(
                myText,
                m_Parent.Scaled(MSECellConstants.iTilesWidth - 3),
                (Int32)(m_fParameterFont.Size * 2.4f),
                m_fParameterFont,
                out m_Size, m_Parent.Printing, false);
            m_Size.Height = m_Size.Height + 1;
            m_Size.Width = m_Size.Width + 1;

            // Parameter cells are never centred. SetLocation is always used as it is.
            Location = new Point(
                SetLocation.X, SetLocation.Y);

            Bounds = new Rectangle(Location.X, Location.Y, DisplayRectangle.Width, DisplayRectangle.Height);
        }

        /// <summary>
        /// Request the current String-Value for the given Parameters.
        /// </summary>
        /// <returns>Parameters Value as String.</returns>
        public string GetCurrentParamValue()
        {
            return MSEH.GetCurrentParamValue(ModuleInstanceObject,
                m_Parameter);
        }



        /// <summary>
        /// Sets the given value to the parameters of the given instance.
        /// </summary>
        /// <param name="Value">Value to be set.</param>
        /// <param name="mMIOW">Settings will be done on this instance.</param>
        public void SetCurrentParamValue(string Value, IModuleInstanceObject mMIOW)
        {
            MSEH.SetCurrentParamValue(mMIOW, m_Parameter, Value);
        }

        /// <summary>
        /// Defines which edit functionality should be applied on this cell.
        /// </summary>
        /// <param name="InputBox">Active controls to be displayed.</param>
        /// <returns>True, if a control has been returned.</returns>
        public override bool InstanciateEditInputBox(out Control InputBox)
        {
            string parameterType = m_Parameter.Type;

            InputBox = null;

            // Without compile information the type cannot be classified, so no editor is offered.
            ICompileInfo2 mCI = ModuleStepExtension.ComposerH.CompileHelpers.GetCompileInfo();
            if (mCI == null)
                return false;

            /* 
             * Each activated Module is inherited by an underlying FB.
             * This FB will be declared - it can be accessed via the MetaData.FBDeclaration. 
             * Using this FBDeclaration as context key, it is possible to determine
             * some context properties. I.e. ENUM can only be declared within the 
             * context declaration (which is the surrounding POU) or within
             * a GVL that is connected with this POU.
             * 
             */

            if (ModuleInstanceObject.MetaData != null)
            {
                IDecl d = ModuleInstanceObject.MetaData.FBDeclaration;
                // BOOL is matched case-insensitively and always gets a TRUE/FALSE choice, ahead of
                // the primitive check.
                if (MSEH.StrCmpIC(parameterType, "BOOL"))
                {
                    InputBox = InstanciateParamComboBox(Fun.Tuple<string>(new string[] { "TRUE", "FALSE" }));
                    return true;
                }
                else
                {
                    // Other primitive types get free text. Enum types are looked up in the context
                    // of the FB declaration and get their constants as choices.
                    if (mCI.IsPrimitiveType(parameterType))
                    {
                        InputBox = InstanciateParamTextBox();
                        return true;
                    }
                    else if (mCI.IsEnumType(d, parameterType))
                    {
                        InputBox = InstanciateParamComboBox(mCI.EnumConstants(d, parameterType));
                        return true;
                    }
                }
            }

            // This is reached when there is no metadata or the type is neither primitive nor an
            // enum. In that case nothing can be edited.
            return false;
        }

        /// <summary>
        /// Instanciates a ComboBox according to the given values.
        /// </summary>
        /// <param name="comboEnts"></param>
        /// <returns></returns>
        public ComboBox InstanciateParamComboBox(IEnumerable<string> comboEnts)
        {
            ComboBox cb = new ComboBox();
            // BeginUpdate and EndUpdate suppress repaints while the items are filled.
            cb.BeginUpdate();
            cb.Visible = true;
            cb.Location = Control.PointToControl(this.AbsoluteLocation);
            cb.Size = this.Size;            
            cb.BackColor = MSECellConstants.ColorFace;
            cb.ForeColor = MSECellConstants.ColorParameter;
            cb.Font = m_fParameterFont;

            int i = 0;
            int CurIndex = 0;
            foreach (string s in comboEnts)
            {
                cb.Items.Add(s);
                // This is an exact, case-sensitive match. If the current value is not in the list,
                // the first entry is preselected. An empty list is not guarded before
                // SelectedIndex = 0.
                if (s == m_sValue)
                    CurIndex = i;
                i++;
            }
            cb.SelectedIndex = CurIndex;
            cb.EndUpdate();
            return cb;
        }

        /// <summary>
        /// Instanciates a TextBox with the internals of the given parameter.
        /// </summary>
        public TextBox InstanciateParamTextBox()
        {
            return new TextBox()
            {
                Visible = true,
                Location = Control.PointToControl(this.AbsoluteLocation),
                Size = this.Size,
                Multiline = false,
                ScrollBars = ScrollBars.None,
                BackColor = MSECellConstants.ColorFace,
                BorderStyle = BorderStyle.FixedSingle,
                ForeColor = MSECellConstants.ColorParameter,
                Font = m_fParameterFont,
                Text = m_sValue,
            };
        }

        /// <summary>
        /// Property to access the corresponding parameter.
        /// </summary>
        public IModuleParamDecl Parameter
        {
            get { return m_Parameter; }
        }
    }

    /// <summary>
    /// Implements a Cell that displays an simple variable expression online.
    /// </summary>
    internal class MSEOnlineWatchVarCell : MSETextCell, IMSEOnlineWatchVarCell, IMSETextCell
    {
        /// <summary>
        /// Variable expression to be watched.
        /// </summary>
        public string m_stExp;

        /// <summary>
        /// Actual watched value.
        /// </summary>
        public string m_stCurValue;

        /// <summary>
        /// Font to use.
        /// </summary>
        public System.Drawing.Font m_fOnlineWatchVarFont;

        /// <summary>
        /// Online variable referenced by the expression.
        /// </summary>
        public IOnlineVarRef2 m_OnlineVar;

        /// <summary>
        /// Initialize...
        /// </summary>
        /// <param name="stExp">Expression this cell shows.</param>
        /// <param name="mS">Parent.</param>
        public void InitMSEOnlineWatchVarCell(string stExp, ISequenceStep mS, IMSECell Pa)
        {
            m_sName = stExp;
            m_stExp = stExp;
            m_stCurValue = string.Empty;
            m_OnlineVar = null;
            // m_Parent must already be set by the base constructor before this runs, because the
            // font below uses m_Parent.Scale.
            m_bHoverable = true;
            m_fOnlineWatchVarFont = new Font(MSECellConstants.FontParameter.FontFamily,
                                       MSECellConstants.FontParameter.Size * m_Parent.Scale,
                                       MSECellConstants.FontParameter.Style, 
                                       GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Initialize a given text... constructor.
        /// </summary>
        /// <param name="text">Text  to be drawn on this cell.</param>
        /// <param name="mS">Mother Sequence Step.</param>
        public MSEOnlineWatchVarCell(string stExp, ISequenceStep mS, IMSECell Pa, Point SetLocation)
            : base(mS, Pa)
        {
            InitMSEOnlineWatchVarCell(stExp, mS, Pa);
            AdaptTextBounds(SetLocation);
        }

        /// <summary>
        /// Dispose this Cell
        /// </summary>
        /// <param name="disposing">Actually dispose this MSEOnlineWatchVarCell</param>
        public override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (m_fOnlineWatchVarFont != null)
                {
                    m_fOnlineWatchVarFont.Dispose();
                }
            }
        }        
        
        /// <summary>
        /// Called, when value of the variable changes.
        /// </summary>
        /// <param name="varRef">Changed variable.</param>
        public void OnVariableChanged(IOnlineVarRef varRef)
        {
            // nothing to do!
        }

        /// <summary>
        /// Return the given object o as string in the appropriate format.
        /// </summary>
        /// <param name="o">Object to convert.</param>
        /// <returns>IEC Interpretable string.</returns>
        public string GetIECString(Object o)
        {
            // The converter is requested before the type check, so it is fetched even when the
            // result is empty. This method assumes m_OnlineVar is not null.
            IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Mode_Decl_DDI);
            if (m_OnlineVar.Expression.Type == null)
                return string.Empty;
            return converter.GetLiteralText(o, m_OnlineVar.Expression.Type.Class);
        }

        /// <summary>
        /// Draws this Cell with the given String
        /// </summary>
        /// <param name="G">Graphics Surface</param>
        /// <param name="str">Ignored; the current m_sText, refreshed by CheckForOnlineVar, is drawn.</param>
        protected override void DrawText(Graphics G, string str)
        {
            // Check for online Part
            CheckForOnlineVar();
            str = m_sText;

            using (Brush brush = new SolidBrush(MSECellConstants.ColorComment))
            {
                G.DrawString(str,
                             m_fOnlineWatchVarFont,
                             brush,
                             AbsoluteBounds);
            }
        }

        /// <summary>
        /// Check, if this shall view the online value of a given variable as expression.
        /// </summary>
        private void CheckForOnlineVar()
        {
            if (ParentCell.ModuleStepEditor.IsOnline)
            {
                // Expression not resolved online.
                if (m_OnlineVar == null)
                {
                    try
                    {
                        // If resolving the expression throws, the variable stays null. It is tried
                        // again on the next paint.
                        m_OnlineVar = ParentCell.CreateOnlineVar(m_stExp);
                    }
                    catch
                    {
                        m_OnlineVar = null;
                    }
                }

                // Now the valid OnlineVarExpression is resolved.
                if (m_OnlineVar != null && m_OnlineVar.State == VarRefState.Ok)
                {
                    m_stCurValue = GetIECString(m_OnlineVar.Value);
                    UpdateText();
                }
            }
            else
            {
                // Shutdown if needed.
                if (m_OnlineVar != null)
                {
                    // On going offline the handler is detached and the variable released before
                    // the reference is dropped, and the value text is cleared.
                    m_OnlineVar.Changed -= OnVariableChanged;
                    m_OnlineVar.Release();
                    m_OnlineVar = null;
                    m_stCurValue = string.Empty;
                    UpdateText();
                }
            }
        }

        /// <summary>
        /// Updates the Expression online debugging information.
        /// </summary>
        private void UpdateText() 
        {
            string myText = m_stExp + ":" + m_stCurValue;
            m_sToolTipText = myText;
            // The height limit here is only 1.2 times the font size, so the fitted text stays on
            // about one line, unlike parameter cells.
            m_sText = MSEH.FitString(
                myText,
                m_Parent.Scaled(MSECellConstants.iTilesWidth - 3),
                (Int32)(m_fOnlineWatchVarFont.Size * 1.2f),
                m_fOnlineWatchVarFont,
                out m_Size, m_Parent.Printing, false);

            m_Size.Height = m_Size.Height + 1;
            m_Size.Width = m_Size.Width + 1;
            
            // This reuses the current Location. Because UpdateText also runs during painting, the
            // bounds follow the current value's width.
            Bounds = new Rectangle(Location.X, Location.Y, DisplayRectangle.Width, DisplayRectangle.Height);
        }

        public override void AdaptTextBounds(Point SetLocation)
        {
            // UpdateText builds Bounds from the old Location and is called before Location is set,
            // so Bounds only move to SetLocation on the next UpdateText.
            UpdateText();
            Location = new Point(
                SetLocation.X, SetLocation.Y);
        }

        /// <summary>
        /// The expression this cell shows.
        /// </summary>
        public string Expression
        {
            get { return m_stExp; }
        }


    }
}
