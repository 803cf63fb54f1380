using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ControlsContrib;
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.ControlsContrib.Common;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
	#region DurationTTR

    /// <summary>
    /// Renders cell content of type DurationCellData.
    /// </summary>
    internal class DurationTTVRenderer : TextTTVRenderer
    {
        /// <summary>
        /// Created lazily on first access with no locking. Renderers are used from the UI thread.
        /// </summary>
        private static DurationTTVRenderer s_singleton = null;

        /// <summary>
        /// Gets the singleton instance of this renderer.
        /// </summary>
        public static new DurationTTVRenderer Singleton
        {
            get
            {
                if (s_singleton == null)
                {
                    s_singleton = new DurationTTVRenderer();
                }
                return s_singleton;
            }
        }

        #region Overrides

        /// <summary>
        /// Converts the value to a string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Returns a string that represents the specified value.</returns>
        protected override string ConvertToString(object value)
        {
            if (value is DurationCellData)
            {
                DurationCellData data = value as DurationCellData;
                switch (data.DurationType)
                {
                    case DurationType.Single:
                        return Strings.Single;
                    case DurationType.RepeatCount:
                        return data.Count.ToString();
                    case DurationType.Timespan:
                        return data.Timespan;
                    case DurationType.Condition:
                        // Condition durations show only "..." and do not show the condition
                        // itself.
                        return "...";
                    default:
                        // An unknown DurationType throws, so a new enum member must get its own
                        // case here.
                        throw new InvalidOperationException();
                }
            }
            return base.ConvertToString(value);
        }

        #endregion     
    }

    #endregion

	#region InputTTVR

    /// <summary>
    /// Renders cell content of type InputCellData.
    /// </summary>
    internal class InputTTVRenderer : TextTTVRenderer
    {
        private static InputTTVRenderer s_singleton = null;

        /// <summary>
        /// Gets the singleton instance of this renderer.
        /// </summary>
        public static new InputTTVRenderer Singleton
        {
            get
            {
                if (s_singleton == null)
                {
                    s_singleton = new InputTTVRenderer();
                }
                return s_singleton;
            }
        }

        #region Overrides

        /// <summary>
        /// Converts the value to a string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Returns a string that represents the specified value.</returns>
        protected override string ConvertToString(object value)
        {
            if (value is InputCellData)
            {
                InputCellData data = value as InputCellData;
                // Both null and empty show an empty cell. Any other value shows as an assignment,
                // for example "5" becomes ":= 5".
                if (string.IsNullOrEmpty(data.Value))
                {
                    return "";
                }
                else
                {
                    return ":= " + (data.Value);
                }
            }
            return base.ConvertToString(value);
        }

        #endregion       
    }

	#endregion

	#region CheckTTVR

    /// <summary>
    /// Renders cell content of type CheckCellData.
    /// </summary>
    internal class CheckTTVRenderer : TextTTVRenderer
    {
        private static CheckTTVRenderer s_singleton = null;

        /// <summary>
        /// Gets the singleton instance of this renderer.
        /// </summary>
        public static new CheckTTVRenderer Singleton
        {
            get
            {
                if (s_singleton == null)
                {
                    s_singleton = new CheckTTVRenderer();
                }
                return s_singleton;
            }
        }

        #region Overrides

        /// <summary>
        /// Converts the value to a string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Returns a string that represents the specified value.</returns>
        protected override string ConvertToString(object value)
        {
            if (value is CheckCellData)
            {
                CheckCellData data = value as CheckCellData;

                // NoCheck shows an empty cell, so no failure mark is added either.
                if (data.CheckType == CheckType.Skip)
                {
                    return "";
                }

                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                switch (data.CheckType)
                {
                    case CheckType.Value:
                        switch (data.Operation)
                        {
                            case CheckValueOperation.Equal:
                                sb.AppendFormat("= {0}", data.Value);
                                break;

                            case CheckValueOperation.NotEqual:
                                sb.AppendFormat("≠ {0}", data.Value);
                                break;

                            case CheckValueOperation.Greater:
                                sb.AppendFormat("> {0}", data.Value);
                                break;

                            case CheckValueOperation.GreaterOrEqual:
                                sb.AppendFormat("≥ {0}", data.Value);
                                break;

                            case CheckValueOperation.Less:
                                sb.AppendFormat("< {0}", data.Value);
                                break;

                            case CheckValueOperation.LessOrEqual:
                                sb.AppendFormat("≤ {0}", data.Value);
                                break;
                        }
                        // Precision is added only when it is not empty. For example Equal, Value
                        // "3", Precision "0.1" gives "= 3 ± 0.1".
                        if (!string.IsNullOrEmpty(data.Precision))
                        {
                            sb.AppendFormat(" ± {0}", data.Precision);
                        }
                        break;

                    case CheckType.Range:
                        try
                        {
                            if (Common.IsInnerRange(data.Value, data.UpperValue))
                            {
                                sb.AppendFormat("[{0};{1}]", data.Value, data.UpperValue);
                            }
                            else
                            {
                                // When IsInnerRange returns false, the bounds are shown swapped
                                // around "];[". With Value "5" and UpperValue "1" this gives
                                // "1];[5", which marks an outer range and not an inner one.
                                sb.AppendFormat("{1}];[{0}", data.Value, data.UpperValue);
                            }
                        }
                        catch
                        {
                            // Any exception from IsInnerRange, such as on bounds that cannot be
                            // compared, is caught here. The range is then still shown, wrapped in
                            // "!" marks, so the cell keeps drawing.
                            sb.AppendFormat("![{0};{1}]!", data.Value, data.UpperValue);
                        }
                        if (!string.IsNullOrEmpty(data.Precision))
                        {
                            sb.AppendFormat(" ± {0}", data.Precision);
                        }
                        break;

                    case CheckType.Ramp:
                        switch (data.RampType)
                        {
                            case RampType.Const:
                                sb.Append("↠");
                                break;
                            case RampType.Falling:
                                sb.Append("↘");
                                break;
                            case RampType.Increasing:
                                sb.Append("↗");
                                break;
                            case RampType.Strictly_Falling:
                                sb.Append("↘↘");
                                break;
                            case RampType.Strictly_Increasing:
                                sb.Append("↗↗");
                                break;
                            default:
                                // An unknown ramp type throws while drawing, so every RampType
                                // needs a case.
                                throw new InvalidOperationException();
                        }
                        if (!string.IsNullOrEmpty(data.Precision))
                        {
                            sb.AppendFormat(" ± {0}", data.Precision);
                        }
                        break;

                    case CheckType.Edge:
                        sb.AppendFormat("⊢ {0}", data.Value);
                        if (!string.IsNullOrEmpty(data.Precision))
                        {
                            sb.AppendFormat(" ± {0}", data.Precision);
                        }
                        break;

                    // Expression checks show the expression without a precision suffix.
                    case CheckType.Expression:
                        sb.Append(data.Expression);
                        break;

                    case CheckType.Linear:
                        // Linear checks throw while drawing, so such a cell must not reach this
                        // renderer.
                        throw new NotImplementedException();
                    default:
                        throw new InvalidOperationException();
                }

                // A null FailureMode adds no mark. An enum value not listed here also adds
                // nothing.
                if (data.FailureMode != null)
                {
                    switch (data.FailureMode.Value)
                    {
                        case TestTableObject.FailureMode.Warning:
                            sb.Append(" ?");
                            break;
                        case TestTableObject.FailureMode.Error:
                            sb.Append(" !");
                            break;
                        case TestTableObject.FailureMode.ErrorGlobal:
                            sb.Append(" !G");
                            break;
                        case TestTableObject.FailureMode.ErrorStop:
                            sb.Append(" !!");
                            break;
                        case TestTableObject.FailureMode.ErrorStopUpload:
                            sb.Append(" !!!");
                            break;
                    }
                }
                return sb.ToString();

                }
            return base.ConvertToString(value);
        }

        #endregion
    }

    #endregion

	#region TextTTVR

    /// <summary>
    /// Renders cell content of type PlaceholderCellData and PlainTextCellData.
    /// </summary>
    internal class TextTTVRenderer : LabelTreeTableViewRenderer
    {
        private static TextTTVRenderer s_singleton = null;
        /// <summary>
        /// Computed once, at first use of the class, from the system colors of that moment. Later
        /// changes to the system theme do not update it.
        /// </summary>
        private static readonly Color s_placeholderColor = ColorHelper.CalculateColor(SystemColors.WindowText, ColorHelper.GetVSNetBackgroundColor(), 100);

        /// <summary>
        /// Initializes a new instance of the <see cref="TextTTVRenderer"/> class.
        /// </summary>        
        public TextTTVRenderer() : base(false)
        {
            
        }

        /// <summary>
        /// Gets the singleton instance of this renderer.
        /// </summary>
        public static TextTTVRenderer Singleton
        {
            get
            {
                if (s_singleton == null)
                {
                    s_singleton = new TextTTVRenderer();
                }
                return s_singleton;
            }
        }

        #region Overrides
        /// <summary>
        /// Draws the cell.
        /// </summary>
        /// <param name="node">The tree table node.</param>
        /// <param name="nModelColumnIndex">Index of the column in the model (UI-independent).</param>
        /// <param name="g">The graphic context to draw with.</param>
        public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            Rectangle rect = node.GetBounds(nModelColumnIndex, CellBoundsPortion.Content);
            using (Brush backColor = new SolidBrush(RendererHelper.GetBackColor(node, nModelColumnIndex)))
            {
                // The background is filled before base.DrawCell, so the text is drawn on top of
                // the selection color.
                g.FillRectangle(backColor, rect);
            }

            // base.DrawCell draws the text. The wavy line below is drawn after it so it shows over
            // the text.
            base.DrawCell(node, nModelColumnIndex, g);

            IMarkedCellData cellData = node.CellValues[nModelColumnIndex] as IMarkedCellData;
            if (cellData != null && cellData.IsMarked)
            {
                // PTV-28078 Darstellung der Measure-Einträge korrigieren: 
                // Wavy maximal so lang wie der Text
                using (Font font = new Font(node.View.Font, FontStyle.Regular))
                {
                    Rectangle rcWavy = rect;
                    rcWavy.X += 2; // CalcTextSize-Ergebnis macht nicht ganz glatt
                    rcWavy.Width -= 2; // ist bei uns meist nur ein Text-String, daher reicht der, ansonsten darf es auch das Wavy überzeichnen

                    string strText = ConvertToString(cellData);
                    // The width is the text width alone: measuring "<text>" minus "<>" keeps
                    // leading and trailing spaces, which a plain measure of the text would drop.
                    // Example: if "<ab >" measures 30 px and "<>" measures 12 px, the wavy line is
                    // 18 px wide. This replaces the width set two lines above, so only the X shift
                    // of 2 still applies.
                    rcWavy.Width = TextRenderer.MeasureText("<" + strText + ">", font).Width
                                 - TextRenderer.MeasureText("<>", font).Width;

                    RendererHelper.DrawWavyMessageIndication(g, Pens.Blue, rcWavy);
                }
            }
        }

        /// <summary>
        /// Gets the color of the fore.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nColumnIndex">Index of the column.</param>
        /// <returns>Returns the color of the fore.</returns>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            if (node.CellValues[nColumnIndex] is PlaceholderCellData)
            {
                // The caller disposes the brush it gets back, so a new brush is made on every
                // call.
                return new SolidBrush(s_placeholderColor);
            }
            else
            {
                return base.GetForeColorBrush(node, nColumnIndex);
            }
        }

        /// <summary>
        /// Gets the font style.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nColumnIndex">Index of the column.</param>
        /// <returns>Returns the font style to be used for drawing.</returns>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            if (node.CellValues[nColumnIndex] is PlaceholderCellData)
            {
                return FontStyle.Italic;
            }
            else
            {
                return base.GetFontStyle(node, nColumnIndex);
            }
        }

        /// <summary>
        /// Converts the value to a string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Returns a string that represents the specified value.</returns>
        protected override string ConvertToString(object value)
        {
            if (value is PlaceholderCellData)
            {
                // A null placeholder shows as an empty cell.
                return ((PlaceholderCellData)value).Placeholder ?? "";
            }
            else
            {
                return base.ConvertToString(value);
            }
        }
        #endregion
    }
    #endregion

	#region IconTextTTVR

    /// <summary>
    /// Renders cell content of type ImageValueCellData.
    /// </summary>
    internal class IconTextTTVRenderer : IconLabelTreeTableViewRenderer
    {
        /// <summary>
        /// Upper limit on characters drawn per cell.
        /// </summary>
        private static readonly int MAX_STRING_LENGTH = 4096;
        private static readonly Color s_placeholderColor = ColorHelper.CalculateColor(SystemColors.WindowText, ColorHelper.GetVSNetBackgroundColor(), 100);
        private static IconTextTTVRenderer s_singleton = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="IconTextTTVRenderer"/> class.
        /// </summary>        
        public IconTextTTVRenderer() : base(false)
        {
            
        }

        /// <summary>
        /// Gets the singleton instance of this renderer.
        /// </summary>
        public static IconTextTTVRenderer Singleton
        {
            get
            {
                if (s_singleton == null)
                {
                    s_singleton = new IconTextTTVRenderer();
                }
                return s_singleton;
            }
        }

        #region Overrides

        /// <summary>
        /// Draws the cell.
        /// </summary>
        /// <param name="node">The tree table node.</param>
        /// <param name="nModelColumnIndex">Index of the column in the model (UI-independent).</param>
        /// <param name="g">The graphic context to draw with.</param>
        public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new ArgumentNullException("g");
            }

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            ImageValueCellData imageValue = node.CellValues[nModelColumnIndex] as ImageValueCellData;

            Rectangle rect = node.GetBounds(nModelColumnIndex, CellBoundsPortion.Content);
            using (Brush backColor = new SolidBrush(RendererHelper.GetBackColor(node, nModelColumnIndex)))
            {
                g.FillRectangle(backColor, rect);
            }

            // A cell that is not an ImageValueCellData gets only its background filled.
            if (imageValue != null)
            {
                if (imageValue.Image != null)
                {
                    // The icon is drawn only when the cell is wider than a small icon plus 4 px.
                    // The text is shifted by icon width + 6 all the same, so narrow cells keep an
                    // empty icon slot.
                    if (rect.Width > SystemInformation.SmallIconSize.Width + 4)
                    {
                        g.DrawImageUnscaled(imageValue.Image, rect.Left + 2,
                            rect.Top + (rect.Height - SystemInformation.SmallIconSize.Height) / 2,
                            SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
                    }
                }
               
                string text = ConvertToString(imageValue);
                // The text starts after the icon slot (small icon width + 6) whether an icon
                // exists or not. If this leaves no width, the text is skipped.
                rect.X = rect.X + (SystemInformation.SmallIconSize.Width + 6);
                rect.Width = rect.Width - (SystemInformation.SmallIconSize.Width + 6);
                if (text != null && rect.Width > 0)
                {
                    // MCD01-26433 Kein Zeilenumbruch in Ausgabe bzw. Message bringt keine Verbesserung, daher nur ersetzen.                                                               
                    text = text.Replace("\r\n", "  ");
                    // The pairs are replaced first, so "\r\n" turns into two spaces and not four.
                    text = text.Replace("\r", "  ");
                    text = text.Replace("\n", "  ");
                    StringFormat format = GetStringFormat(view, nModelColumnIndex);
                    // This second fill covers only the text area, with the renderer's own back
                    // brush, over the selection color filled above.
                    using (Brush backColor = GetBackColorBrush(node, nModelColumnIndex))
                    {
                        g.FillRectangle(backColor, rect);
                    }

                    using (Brush foreColor = GetForeColorBrush(node, nModelColumnIndex))
                    {
                        using (Font font = new Font(view.Font, GetFontStyle(node, nModelColumnIndex)))
                        {
                            // Text is cut to MAX_STRING_LENGTH before drawing, so that measuring
                            // and drawing very long values stays bounded.
                            if (text.Length > MAX_STRING_LENGTH)
                            {
                                text = text.Substring(0, MAX_STRING_LENGTH);
                            }
                            // TextRenderer needs a single color, so it is used only for a
                            // SolidBrush. Any other brush goes through Graphics.DrawString with
                            // the column's StringFormat.
                            if (foreColor is SolidBrush)
                            {
                                // Graphics.DrawString extremly slow if string too long
                                // TextRenderer very fast
                                TextFormatFlags tff = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix 
                                                      | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
                                // The path ellipsis from the StringFormat is carried over.
                                // EndEllipsis is set as well.
                                if ((format.Trimming & StringTrimming.EllipsisPath) == StringTrimming.EllipsisPath)
                                {
                                    tff |= TextFormatFlags.PathEllipsis;
                                }
                                switch (format.Alignment)
                                {
                                    case StringAlignment.Near:
                                        // Default has the value zero, so Near alignment adds no
                                        // flag and the text stays left-aligned.
                                        tff |= TextFormatFlags.Default;
                                        break;
                                    case StringAlignment.Center:
                                        tff |= TextFormatFlags.HorizontalCenter;
                                        break;
                                    case StringAlignment.Far:
                                        tff |= TextFormatFlags.Right;
                                        break;
                                    default:
                                        break;
                                }

                               TextRenderer.DrawText(g, text, font, rect, ((SolidBrush)foreColor).Color, Color.Transparent, tff);
                            }
                            else
                            {
                                g.DrawString(text, font, foreColor, rect, format);
                            }

                            // PTV-28078 Darstellung der Measure-Einträge korrigieren: 
                            // Wavy maximal so lang wie der Text
                            IMarkedCellData cellData = imageValue as IMarkedCellData;
                            if (cellData != null && cellData.IsMarked)
                            {
                                Rectangle rcWavy = rect;
                                rcWavy.X += 2; // CalcTextSize-Ergebnis macht nicht ganz glatt
                                rcWavy.Width -= 2; // ist bei uns meist nur ein Text-String, daher reicht der, ansonsten darf es auch das Wavy überzeichnen

                                // Same width rule as in TextTTVRenderer: the "<" and ">" guards
                                // keep edge spaces in the measure, and "<>" is taken away again.
                                // The text measured here has already had its line breaks replaced
                                // and been cut to MAX_STRING_LENGTH, so the line matches what was
                                // drawn.
                                rcWavy.Width = TextRenderer.MeasureText("<" + text + ">", font).Width 
                                             - TextRenderer.MeasureText("<>", font).Width;

                                RendererHelper.DrawWavyMessageIndication(g, Pens.Blue, rcWavy);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the color of the fore.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nColumnIndex">Index of the column.</param>
        /// <returns>Returns the color of the fore.</returns>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            if (node.CellValues[nColumnIndex] is PlaceholderCellData)
            {
                return new SolidBrush(s_placeholderColor);
            }
            else
            {
                return base.GetForeColorBrush(node, nColumnIndex);
            }
        }

        /// <summary>
        /// Gets the font style.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nColumnIndex">Index of the column.</param>
        /// <returns>Returns the font style to be used for drawing.</returns>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            if (node.CellValues[nColumnIndex] is PlaceholderCellData)
            {
                return FontStyle.Italic;
            }
            else
            {
                return base.GetFontStyle(node, nColumnIndex);
            }
        }

        /// <summary>
        /// Converts the value to a string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Returns a string that represents the specified value.</returns>
        protected override string ConvertToString(object value)
        {
            if (value is PlaceholderCellData)
            {
                return ((PlaceholderCellData) value).Placeholder ?? "";   
            }

            if (value is ImageValueCellData)
            {
                ImageValueCellData imageValue = value as ImageValueCellData;
                if (!string.IsNullOrEmpty(imageValue.Format))
                {
                    // Format is a composite format string with Value as argument {0}. A format
                    // that string.Format cannot parse throws here, during drawing.
                    return string.Format(imageValue.Format, imageValue.Value);
                }
                else
                {
                    return imageValue.Value;
                }
            }
            return base.ConvertToString(value);
        }
        #endregion
    }

    #endregion

	#region CallTTVR

    /// <summary>
    /// Renders the check box of a test-call in front of its label.
    /// </summary>
    internal class CallTTVRenderer : CheckBoxTreeTableViewRenderer
    {
        private static CallTTVRenderer s_singleton = null;

        /// <summary>
        /// Gets the singleton instance of this renderer.
        /// </summary>
        public static new CallTTVRenderer Singleton
        {
            get
            {
                if (s_singleton == null)
                {
                    s_singleton = new CallTTVRenderer();
                }
                return s_singleton;
            }
        }

        /// <summary>
        /// Draws the cell.
        /// </summary>
        /// <param name="node">The tree table node.</param>
        /// <param name="nModelColumnIndex">Index of the column in the model (UI-independent).</param>
        /// <param name="g">The graphic context to draw with.</param>
        public override void DrawCell(TreeTableViewNode node, int nModelColumnIndex, Graphics g)
        {
            // background
            Rectangle rect = node.GetBounds(nModelColumnIndex, CellBoundsPortion.Content);
            using (Brush backColor = new SolidBrush(RendererHelper.GetBackColor(node, nModelColumnIndex)))
            {
                g.FillRectangle(backColor, rect);
            }

            // checkbox
            ITreeTableNode modelNode = node.View.GetModelNode(node);
            // The background is filled first, so cells with no model node still paint the
            // selection color.
            if (modelNode != null)
            {
                // Only test-step nodes (real or virtual) get a check box. Other rows show only the
                // background.
                if (modelNode is TestStepNode || modelNode is VirtualTestStepNode)
                {
                    base.DrawCell(node, nModelColumnIndex, g);
                }
            }
        }
    }
    #endregion
    
    #region BoolTTVR

    /// <summary>
    /// Renders cell content of type BoolCellData.
    /// Unlike other inherited classes (which have that extra condition later),
    /// converststring is added here NOT to lose the "!" part
    /// </summary>
    internal class BoolTTVRenderer : TextTTVRenderer
    {
        private static BoolTTVRenderer s_singleton = null;

        /// <summary>
        /// Gets the singleton instance of this renderer.
        /// </summary>
        public static new BoolTTVRenderer Singleton
        {
            get
            {
                if (s_singleton == null)
                {
                    s_singleton = new BoolTTVRenderer();
                }
                return s_singleton;
            }
        }

        #region Overrides

        /// <summary>
        /// Converts the value to a string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>Returns a string that represents the specified value.</returns>
        protected override string ConvertToString(object value)
        {
            if (value is CheckCellData)
            {
                CheckCellData data = value as CheckCellData;

                if (data.CheckType == CheckType.Skip)
                {
                    return "";
                }

                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // Other types of checks might follow.
                if (data.CheckType == CheckType.Value && data.Operation == CheckValueOperation.Equal)
                {
                    try
                    {
                        // GetDisplayValue signals an unknown value by IndexOutOfRangeException,
                        // and then the raw text is shown as it is. Other exceptions still reach
                        // the caller.
                        sb.Append(BoolHelper.Compare.GetDisplayValue(data.Value));
                    }
                    catch (IndexOutOfRangeException)
                    {
                        sb.Append(data.Value);
                    }

                    if (data.FailureMode != null)
                    {
                        switch (data.FailureMode.Value)
                        {
                            case TestTableObject.FailureMode.Warning:
                                sb.Append(" ?");
                                break;
                            case TestTableObject.FailureMode.Error:
                                sb.Append(" !");
                                break;
                            case TestTableObject.FailureMode.ErrorGlobal:
                                sb.Append(" !G");
                                break;
                            case TestTableObject.FailureMode.ErrorStop:
                                sb.Append(" !!");
                                break;
                            case TestTableObject.FailureMode.ErrorStopUpload:
                                sb.Append(" !!!");
                                break;
                        }
                    }
                }

                return sb.ToString();
            }
            if (value is InputCellData)
            {
                //        # only '=' as value in test step        //
                //        # or ':=' as assignment in test cycle    //

                InputCellData data = value as InputCellData;
                // Only null gives an empty cell here. An empty string is still passed to the
                // lookup below.
                if (data.Value == null)
                {
                    return "";
                }

                string strToReturn;
                try
                {
                    // As with the compare lookup, an unknown value raises IndexOutOfRangeException
                    // and the raw value is shown.
                    strToReturn = BoolHelper.Assign.GetDisplayValue(data.Value).Item.ToString();
                }
                catch (IndexOutOfRangeException)
                {
                    strToReturn = data.Value;
                }
                return strToReturn;
            }
            return base.ConvertToString(value);
        }

        #endregion
    }

    #endregion

	#region RendererHelper

    /// <summary>
    /// Helps with cell rendering.
    /// </summary>
    internal static class RendererHelper
    {
        #region GetBackColor

        /// <summary>
        /// Gets the background color of the cell.
        /// </summary>
        /// <param name="viewNode">The view node.</param>
        /// <param name="nColumnIndex">Index of the column.</param>
        /// <returns>Returns the background color of the cell.</returns>
        public static Color GetBackColor(TreeTableViewNode viewNode, int nColumnIndex)
        {
            // Only the focused node of a selection gets a color. Other selected nodes and nodes
            // that are not selected return Transparent, which leaves the grid's own background
            // showing.
            if (viewNode.Selected)
            {
                TreeTableView view = viewNode.View as TreeTableView;
                int nFocussedColumn;
                if (view.GetFocusedNode(out nFocussedColumn) == viewNode)
                {
                    // The focused cell itself always gets the active selection color, whatever the
                    // column type.
                    if (nFocussedColumn == nColumnIndex)
					{	// e.g.: Value Clmn value is hile user writing a value (call with yellow background)
                        return TestTableTableView.ActiveSelectionColor;
                    }
                    TableColumns columns = ((TableModel)view.Model).Columns;
                    // A focused column index at or past the model's column count skips the check
                    // below and falls through to Transparent.
                    if (nFocussedColumn < columns.Count)
                    {
                        ITreeTableNode modelNode = view.GetModelNode(viewNode);
                        // In a column where single cells can be selected, the other cells of the
                        // selected row use the view's back color, so only the focused cell stands
                        // out. In other columns the whole row shares the active color.
                        if (columns.IsSingleCellSelectable(nFocussedColumn, modelNode))
                        {// not clicked, but selected -> use base background (grey)
                            return view.BackColor;
                        }
                        else
                        {
                            return TestTableTableView.ActiveSelectionColor;
                        }
                    }
                }
            }
            return Color.Transparent;
        }
		#endregion
            
        /// <summary>
        /// Helper to draw the dashes that indicate a defective message.
        /// </summary>
        /// <param name="g">The graphics context to draw in.</param>
        /// <param name="pen">The pen to draw with.</param>
        /// <param name="rect">The rectangle to draw into.</param>
        public static void DrawWavyMessageIndication(Graphics g, Pen pen, Rectangle rect)
        {
            // Each pass draws one 4 px wave: up 1 px over 1 px, then down 2 px over 2 px, between
            // Bottom - 4 and Bottom - 2. A rectangle of width 0 or less draws nothing. A width of
            // 18 gives five passes (X offsets 0, 4, 8, 12, 16), and the last wave may run past
            // rect.Right by up to 3 px.
            for (int nX = rect.Left; nX < rect.Right; nX += 4)
            { // hack: Draw the results in xwaves.
                g.DrawLine(pen, nX, rect.Bottom - 3, nX + 1, rect.Bottom - 4);
                g.DrawLine(pen, nX + 1, rect.Bottom - 4, nX + 3, rect.Bottom - 2);
            }
        }
    }
    #endregion
}
