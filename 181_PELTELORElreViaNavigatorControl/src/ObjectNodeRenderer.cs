using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>
    /// This type implements the common renderer for object nodes. If a custom renderer
    /// is available (an implementation of <see cref="INavigatorControlObjectNodeRenderer"/>), 
    /// its functionality is added.
    /// </summary>
    internal class ObjectNodeRenderer : ITreeTableViewRenderer3
    {
        #region Variables

        /// <summary>
        /// Set only by the first constructor. It is queried on every DrawCell, so the highlight
        /// follows the current search text without rebuilding the renderer.
        /// </summary>
        private Func<string> _highlightSubstringDelegate;
        /// <summary>
        /// Set only by the second constructor. When null, only the common rendering is done.
        /// </summary>
        private INavigatorControlObjectNodeRenderer _externalRenderer;
        private object _renderingCallbackData;
        private IHoveredNodeTracker _hoveredNodeTracker;

        private static readonly StringFormat STRING_FORMAT;
        private static readonly Image IMAGE_CHECKED;
        private static readonly Image IMAGE_UNCHECKED;
        private static readonly Guid GUID_COMPILEMESSAGECATEGORY = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
        private static readonly Guid GUID_PRECOMPILEMESSAGECATEGORY = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");

        /// <summary>
        /// Constant for the renderer type.
        /// </summary>
        private static readonly string RENDERER_TYPE = "ObjectNode";

        #endregion
        #region Constructors

        /// <summary>
        /// Shared by all instances. The checkbox bitmaps are loaded once, and their sizes drive
        /// layout in both GetPreferredWidth and GetCellAreas.
        /// </summary>
        static ObjectNodeRenderer()
        {
            STRING_FORMAT = new StringFormat(StringFormat.GenericDefault);
            STRING_FORMAT.Alignment = StringAlignment.Near;
            STRING_FORMAT.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            STRING_FORMAT.LineAlignment = StringAlignment.Center;
            STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;

            IMAGE_CHECKED = ResourceHelper.LoadBitmap(typeof(ObjectNodeRenderer), "PELTELOR.ElreVia.NavigatorControl.Resources.Checked.bmp", Point.Empty);
            IMAGE_UNCHECKED = ResourceHelper.LoadBitmap(typeof(ObjectNodeRenderer), "PELTELOR.ElreVia.NavigatorControl.Resources.Unchecked.bmp", Point.Empty);
        }

        internal ObjectNodeRenderer(Func<string> highlightSubstringDelegate, IHoveredNodeTracker hoveredNodeTracker)
        {
            _highlightSubstringDelegate = highlightSubstringDelegate;
            _hoveredNodeTracker = hoveredNodeTracker;
        }

        internal ObjectNodeRenderer(INavigatorControlObjectNodeRenderer externalRenderer, object renderingCallbackData, IHoveredNodeTracker hoveredNodeTracker)
        {
            _externalRenderer = externalRenderer;
            _renderingCallbackData = renderingCallbackData;
            _hoveredNodeTracker = hoveredNodeTracker;
        }

        #endregion
        #region ITreeTableViewRenderer Members

        /// <summary>
        /// see <see cref="ITreeTableViewRenderer.GetPreferredWidth"/> 
        /// </summary>
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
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

            // Calculate individual width
            INavigatorControlObjectNodeData nodeData = node.CellValues[nColumnIndex] as INavigatorControlObjectNodeData;
            if (nodeData == null)
            {
                return 0;
            }
            // Example: a 16 px icon gives 20. Add 60 px of text, two 16 px decorating icons, a 13
            // px checkbox and two 16 px action buttons with 4 px on each side, and the total is
            // 165. A missing icon adds no width.
            int nWidth = (nodeData.Icon != null) ? nodeData.Icon.Width + 4 : 0; // Plus 4 for spacing
            using (Font nodeFont = new Font(view.Font, nodeData.FontStyle))
            {
                nWidth += TextRenderer.MeasureText(nodeData.Text, nodeFont).Width;
            }
            if (nodeData.DecoratingIcons != null)
            {
                foreach (Icon icon in nodeData.DecoratingIcons)
                {
                    if (icon != null)
                    {
                        nWidth += icon.Width;
                    }
                }
            }
            if (nodeData.Checkable)
            {
                nWidth += IMAGE_CHECKED.Width;
            }
            if (nodeData.ActionButtonIcons != null)
            {
                // These 4 px are added whenever the array is non-null, even if it is empty. The
                // trailing 4 px are added only when at least one icon is present.
                nWidth += 4; // We must have at least one pixel to draw the line separating the action buttons from the text
                bool bHaveIcons = false;
                foreach (Icon icon in nodeData.ActionButtonIcons)
                {
                    if (icon != null)
                    {
                        nWidth += icon.Width;
                        bHaveIcons = true;
                    }
                }
                if (bHaveIcons)
                {
                    nWidth += 4; // Spacing after the icons
                }
            }

            // The external renderer receives the computed width and its result replaces it
            // entirely.
            if (_externalRenderer != null)
            {
                nWidth = _externalRenderer.GetPreferredWidth(g, nodeData, nWidth, _renderingCallbackData);
            }

            return nWidth;
        }

        /// <summary>
        /// Calculates the rectangles used for checkboxes, decorating icons, node icons and texts.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="hoveredNodeTracker">The hovered node tracker, or <c>null</c>.</param>
        /// <param name="verticalScrollBarIsVisible">if set to <c>true</c> [vertical scroll bar visible].</param>
        /// <param name="rectCheck">The rectangle of the checkbox.</param>
        /// <param name="rectsDecoratingIcons">The rectangles of the decorating icons.</param>
        /// <param name="rectIcon">The rectangle of the node icon.</param>
        /// <param name="rectText">The rectangle of the text.</param>
        /// <param name="rectEditableArea">The rectangle of the editable area.</param>
        /// <param name="rectsActionButtons">The rectangles of the action buttons.</param>
        public static void GetCellAreas(TreeTableViewNode node, IHoveredNodeTracker hoveredNodeTracker, bool verticalScrollBarIsVisible, out Rectangle rectCheck, out Rectangle[] rectsDecoratingIcons, 
            out Rectangle rectIcon, out Rectangle rectText, out Rectangle rectEditableArea, out Rectangle[] rectsActionButtons)
        {
            // Layout is always taken from column 0, whatever column the caller is working on.
            INavigatorControlObjectNodeData nodeData = node.CellValues[0] as INavigatorControlObjectNodeData;
            if (nodeData == null)
            {
                rectCheck = Rectangle.Empty;
                rectsDecoratingIcons = new Rectangle[0];
                rectIcon = Rectangle.Empty;
                rectText = Rectangle.Empty;
                rectEditableArea = Rectangle.Empty;
                rectsActionButtons = new Rectangle[0];
                return;
            }
            // Items are taken from the left edge in a fixed order: checkbox, decorating icons,
            // node icon. Action buttons are then taken from the right edge, and the text gets what
            // remains. Changing this order moves hit-test areas as well as drawing.
            Rectangle rectBounds = node.GetBounds(0, CellBoundsPortion.ExceptExpandCollapseGlyphAndLines); // Only the rectangle of all icons and the text

            // Checkbox
            if (nodeData.Checkable && rectBounds.Width >= IMAGE_CHECKED.Width)
            {
                // Vertically centred. Example: a 20 px row with a 13 px image gives Top + 3.
                rectCheck = new Rectangle(rectBounds.Left, rectBounds.Top + (rectBounds.Height - IMAGE_CHECKED.Height) / 2, IMAGE_CHECKED.Width, IMAGE_CHECKED.Height);
                rectBounds.X += IMAGE_CHECKED.Width;
                rectBounds.Width -= IMAGE_CHECKED.Width;
            }
            else
            {
                rectCheck = Rectangle.Empty;
            }

            // Decorating icons
            if (nodeData.DecoratingIcons != null)
            {
                rectsDecoratingIcons = new Rectangle[nodeData.DecoratingIcons.Length];
                for (int i = 0; i < nodeData.DecoratingIcons.Length; i++)
                {
                    // A decorating icon is placed only if it is strictly narrower than the
                    // remaining width. A null or non-fitting icon gets Rectangle.Empty, so indices
                    // stay aligned with DecoratingIcons for DrawCell.
                    if ((nodeData.DecoratingIcons[i] != null) && (rectBounds.Width > nodeData.DecoratingIcons[i].Width))
                    {
                        rectsDecoratingIcons[i] = new Rectangle(rectBounds.Left, rectBounds.Top + (rectBounds.Height - nodeData.DecoratingIcons[i].Height) / 2, nodeData.DecoratingIcons[i].Width, nodeData.DecoratingIcons[i].Height);
                        rectBounds.X += nodeData.DecoratingIcons[i].Width;
                        rectBounds.Width -= nodeData.DecoratingIcons[i].Width;
                    }
                    else
                    {
                        rectsDecoratingIcons[i] = Rectangle.Empty;
                    }
                }
            }
            else
            {
                rectsDecoratingIcons = new Rectangle[0];
            }

            // Icon
            if ((nodeData.Icon != null) && (rectBounds.Width >= nodeData.Icon.Width))
            {
                rectIcon = new Rectangle(rectBounds.Left, rectBounds.Top + (rectBounds.Height - nodeData.Icon.Height) / 2, nodeData.Icon.Width, nodeData.Icon.Height);
                // After the icon, 6 px are reserved instead of 3, as the following comment
                // explains. The same amount is subtracted from the width so the right edge stays
                // fixed.
                rectBounds.X += nodeData.Icon.Width + 6; // 'Normally', a distance of 3 pixels between the icon and the text is perfect; after the select/deselect
                // methods have been called, however, the distance is 6, so we adjust that distance here
                rectBounds.Width -= nodeData.Icon.Width + 6;
            }
            else
            {
                rectIcon = Rectangle.Empty;
            }

            // Do we render the action buttons?
            bool bDrawActionButtons = ((GetObjectNodeState(node, hoveredNodeTracker) & NavigatorControlObjectNodeState.Hovered) != 0);
            if (bDrawActionButtons && nodeData.ActionButtonIcons != null)
            {
                // Where is the border where the action buttons are rendered? Guess an upper bound first, might need to be adjusted
                // if a vertical scroll bar is visible.
                int nMaximumRight = node.View.Width;
                if (verticalScrollBarIsVisible)
                {
                    nMaximumRight -= SystemInformation.VerticalScrollBarWidth;
                }

                // Clip the bounds at the maximum right border
                if (rectBounds.Right > nMaximumRight)
                {
                    rectBounds.Width -= (rectBounds.Right - nMaximumRight);
                }

                bool bHaveIcons = false;

                // Calculate the rectangles for the action buttons and give them the rest of the available space
                rectsActionButtons = new Rectangle[nodeData.ActionButtonIcons.Length];
                // Filled from the last button backwards, so the last icon sits rightmost. A button
                // that does not fit gets Empty, but earlier, narrower ones may still be placed.
                for (int i = nodeData.ActionButtonIcons.Length - 1; i >= 0; i--)
                {
                    if ((nodeData.ActionButtonIcons[i] != null) && (rectBounds.Width >= nodeData.ActionButtonIcons[i].Width))
                    {
                        rectsActionButtons[i] = new Rectangle(rectBounds.Left + rectBounds.Width - nodeData.ActionButtonIcons[i].Width, rectBounds.Top + (rectBounds.Height - nodeData.ActionButtonIcons[i].Height) / 2, nodeData.ActionButtonIcons[i].Width, nodeData.ActionButtonIcons[i].Height);
                        rectBounds.Width -= nodeData.ActionButtonIcons[i].Width;
                        bHaveIcons = true;
                    }
                    else
                    {
                        rectsActionButtons[i] = Rectangle.Empty;
                    }
                }

                // Reserve an additional 4 pixels between the action buttons and the text
                if (bHaveIcons)
                {
                    // This can push the width to zero or below. In that case the text and editable
                    // area become Empty further down.
                    rectBounds.Width -= 4;
                }
            }
            else
            {
                rectsActionButtons = new Rectangle[0];
            }

            // Text
            if (rectBounds.Width > 0)
            {
                rectEditableArea = rectBounds;
                // Widening to the left keeps the edit control's text aligned with the rendered
                // text, despite its 3 px frame.
                rectEditableArea.X -= 3; // Three pixels frame is drawn around the edit control, so we need three more pixel space to the left
                rectEditableArea.Width += 3;
                rectText = rectBounds;
            }
            else
            {
                rectEditableArea = Rectangle.Empty;
                rectText = Rectangle.Empty;
            }
        }

        private bool IsVerticalScrollBarVisible(TreeTableViewNode node)
        {
            NavigatorControl navControl = node != null && node.View != null ? node.View.Parent as NavigatorControl : null;
            return navControl != null && navControl.IsVerticalScrollBarVisible();
        }
        
        /// <summary>
        /// Calculates the area the editor control is placed onto.
        /// </summary>
        /// <returns>The <see cref="Rectangle"/> for the editor control, in cell coordinates.</returns>
        /// <exception cref="ArgumentNullException"><code>node</code> is null.</exception>
        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // Calculate the cell areas; we need the editable area, which excludes the checkbox and the icons
            Rectangle rectCheck, rectIcon, rectText, rectEditableArea;
            Rectangle[] rectsDecoratingIcons;
            Rectangle[] rectsActionButtons;
            // The same layout routine as DrawCell is used, so the editor lands exactly over the
            // drawn text, including the hover-dependent width.
            GetCellAreas(node, _hoveredNodeTracker, IsVerticalScrollBarVisible(node), out rectCheck, out rectsDecoratingIcons, out rectIcon, out rectText, out rectEditableArea, out rectsActionButtons);

            if (_externalRenderer != null)
            {
                // The external renderer may replace the area; it receives the default area as a
                // starting point.
                rectEditableArea = _externalRenderer.GetEditableArea(g, node.GetBounds(nColumnIndex, CellBoundsPortion.ExceptExpandCollapseGlyphAndLines), GetObjectNodeState(node, _hoveredNodeTracker), node.CellValues[nColumnIndex] as INavigatorControlObjectNodeData, rectEditableArea, _renderingCallbackData);
            }

            return rectEditableArea;
        }

        /// <summary>
        /// Renders the node.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="node"/> or <paramref name="g"/> are <c>null</c>.</exception>
        /// <exception cref="ArgumentException">The node is not associated with a view.</exception>
        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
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

            // Is there some data where we can render?
            if (nColumnIndex >= node.CellValues.Count)
            {
                return;
            }

            INavigatorControlObjectNodeData nodeData = node.CellValues[nColumnIndex] as INavigatorControlObjectNodeData;

            // Calculate the cell areas
            Rectangle rectCheck, rectIcon, rectText, rectEditableArea;
            Rectangle[] rectsDecoratingIcons;
            Rectangle[] rectsActionButtons;
            GetCellAreas(node, _hoveredNodeTracker, IsVerticalScrollBarVisible(node), out rectCheck, out rectsDecoratingIcons, out rectIcon, out rectText, out rectEditableArea, out rectsActionButtons);

            // Is there an external renderer which wants to clear the background fully by its own?
            bool bCompletelyCleanedByExternalRenderer = false;
            if ((nodeData != null) && (_externalRenderer != null))
            {
                // A true return means the external renderer has painted everything. All common
                // drawing below is then skipped.
                bCompletelyCleanedByExternalRenderer = _externalRenderer.DrawCell(g, node.GetBounds(nColumnIndex, CellBoundsPortion.ExceptExpandCollapseGlyphAndLines), GetObjectNodeState(node, _hoveredNodeTracker),
                                                                            nodeData, _renderingCallbackData);
            }

            // Everything additional must be skipped when there is no node data or the external renderer has taken over the work by itself
            if (bCompletelyCleanedByExternalRenderer || (nodeData == null))
            {
                return;
            }

            // Draw the stuff
            if (nodeData.Checkable)
            {
                // rectCheck is Empty when the cell was too narrow for the checkbox.
                g.DrawImageUnscaled(nodeData.Checked ? IMAGE_CHECKED : IMAGE_UNCHECKED, rectCheck);
            }
            if (nodeData.DecoratingIcons != null)
            {
                for (int i = 0; i < nodeData.DecoratingIcons.Length; i++)
                {
                    if (nodeData.DecoratingIcons[i] != null)
                    {
                        g.DrawIcon(nodeData.DecoratingIcons[i], rectsDecoratingIcons[i]);
                    }
                }
            }
            if (nodeData.Icon != null)
            {
                g.DrawImage(nodeData.Icon, rectIcon);
            }

            // Draw the action buttons
            if (nodeData.ActionButtonIcons != null)
            {
                // Hover is checked again here, so drawing matches the rectangles that GetCellAreas
                // produced.
                bool bDrawActionButtons = ((GetObjectNodeState(node, _hoveredNodeTracker) & NavigatorControlObjectNodeState.Hovered) != 0);
                if (bDrawActionButtons)
                {
                    for (int i = 0; i < nodeData.ActionButtonIcons.Length; i++)
                    {
                        if (nodeData.ActionButtonIcons[i] != null)
                        {
                            g.DrawIcon(nodeData.ActionButtonIcons[i], rectsActionButtons[i]);
                        }
                    }
                }
            }

            // Erase the text portion
            using (Brush textFill = new SolidBrush(nodeData.BackColor))
            {
                g.FillRectangle(textFill, rectText);
            }

            TextFormatFlags nTextFormatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;

            // Is there a search substring which must be colored?
            string strSearchString = (_highlightSubstringDelegate != null) ? _highlightSubstringDelegate() : null;
            // Only the first case-insensitive occurrence is highlighted. A null or empty search
            // string gives -1, meaning no highlight.
            int nSearchStringStart = (string.IsNullOrEmpty(strSearchString)) ? (-1) : nodeData.Text.IndexOf(strSearchString, StringComparison.OrdinalIgnoreCase);
            using (Font nodeFont = new Font(view.Font, nodeData.FontStyle))
            {                
                if (nSearchStringStart >= 0)
                {
                    string strBeforeSearchString = nodeData.Text.Substring(0, nSearchStringStart);
                    // OrdinalIgnoreCase matches the same number of characters, so the search
                    // string's length marks the matched span.
                    string strSearchSubstring = nodeData.Text.Substring(nSearchStringStart, strSearchString.Length);
                    // Wrapping the text in "<" and ">" and subtracting the width of "<>" removes
                    // the renderer's padding and keeps leading and trailing spaces in the
                    // measurement. The difference is the pure text width, used as the x offset.
                    int nLeft = TextRenderer.MeasureText("<" + strBeforeSearchString + ">", nodeFont).Width - TextRenderer.MeasureText("<>", nodeFont).Width;
                    int nWidth = TextRenderer.MeasureText("<" + strSearchSubstring + ">", nodeFont).Width - TextRenderer.MeasureText("<>", nodeFont).Width;
                    g.FillRectangle(Brushes.Yellow, new Rectangle(rectText.X + nLeft, rectText.Y, nWidth, rectText.Height));
                }
                
                // Render the text now
                TextRenderer.DrawText(g, nodeData.Text, nodeFont, rectText, nodeData.ForeColor, nTextFormatFlags);

                // Show that the object has messages associated
                INavigatorControlObjectNodeData2 nodeData2 = nodeData as INavigatorControlObjectNodeData2;
                if (nodeData2 != null)
                {
                    // Line below the displayed text
                    Rectangle rectMessageIndicator = rectText;
                    // The underline spans the measured text only, not the full cell, using the
                    // same bracket measurement.
                    rectMessageIndicator.Width = TextRenderer.MeasureText("<" + nodeData.Text + ">", nodeFont).Width - TextRenderer.MeasureText("<>", nodeFont).Width;
                    if (nodeData2.AssociatedMessages != null)
                    {
                        // The node's own messages take precedence. A sub-message reference is
                        // shown only while the node is collapsed, in gray, because expanding
                        // reveals the child carrying it.
                        DrawMessageIndication(g, rectMessageIndicator, nodeData2.AssociatedMessages, false);
                    }
                    else if ((nodeData2.ReferenceSubMessage != null) && (!node.Expanded))
                    {
                        DrawMessageIndication(g, rectMessageIndicator, new IAssociatedMessage[] { nodeData2.ReferenceSubMessage }, true);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether an <see cref="IAssociatedMessage"/> object is a compile warning.
        /// </summary>
        /// <param name="message">The <see cref="IAssociatedMessage"/> object.</param>
        /// <returns><c>true</c> if the message is a compile warning, <c>false</c> otherwise.</returns>
        private static bool IsCompileWarning(IAssociatedMessage message)
        {
            // Abort counts as an error in the error checks below; only Warning counts here.
            return ((message.CategoryGuid == GUID_COMPILEMESSAGECATEGORY) && (message.Message.Severity == Severity.Warning));
        }

        /// <summary>
        /// Determines whether an <see cref="IAssociatedMessage"/> object is a precompile warning.
        /// </summary>
        /// <param name="message">The <see cref="IAssociatedMessage"/> object.</param>
        /// <returns><c>true</c> if the message is a precompile warning, <c>false</c> otherwise.</returns>
        private static bool IsPrecompileWarning(IAssociatedMessage message)
        {
            return ((message.CategoryGuid == GUID_PRECOMPILEMESSAGECATEGORY) && (message.Message.Severity == Severity.Warning));
        }

        /// <summary>
        /// Determines whether an <see cref="IAssociatedMessage"/> object is a compile or a precompile warning.
        /// </summary>
        /// <param name="message">The <see cref="IAssociatedMessage"/> object.</param>
        /// <returns><c>true</c> if the message is a compile or a precompile warning, <c>false</c> otherwise.</returns>
        private static bool IsCompileOrPrecompileWarning(IAssociatedMessage message)
        {
            return (((message.CategoryGuid == GUID_COMPILEMESSAGECATEGORY) || (message.CategoryGuid == GUID_PRECOMPILEMESSAGECATEGORY)) && (message.Message.Severity == Severity.Warning));
        }

        /// <summary>
        /// Determines whether an <see cref="IAssociatedMessage"/> object is a compile error.
        /// </summary>
        /// <param name="message">The <see cref="IAssociatedMessage"/> object.</param>
        /// <returns><c>true</c> if the message is a compile error, <c>false</c> otherwise.</returns>
        private static bool IsCompileError(IAssociatedMessage message)
        {
            return ((message.CategoryGuid == GUID_COMPILEMESSAGECATEGORY) && ((message.Message.Severity == Severity.Error) || (message.Message.Severity == Severity.Abort)));
        }

        /// <summary>
        /// Determines whether an <see cref="IAssociatedMessage"/> object is a precompile error.
        /// </summary>
        /// <param name="message">The <see cref="IAssociatedMessage"/> object.</param>
        /// <returns><c>true</c> if the message is a precompile error, <c>false</c> otherwise.</returns>
        private static bool IsPrecompileError(IAssociatedMessage message)
        {
            return ((message.CategoryGuid == GUID_PRECOMPILEMESSAGECATEGORY) && ((message.Message.Severity == Severity.Error) || (message.Message.Severity == Severity.Abort)));
        }

        /// <summary>
        /// Only one indicator is drawn, in priority order: precompile error, compile error,
        /// precompile warning, compile warning. Wavy means precompile, straight means compile. Red
        /// marks errors and blue marks warnings, or gray for sub-messages.
        /// </summary>
        private void DrawMessageIndication(Graphics g, Rectangle rect, IEnumerable<IAssociatedMessage> messages, bool bIndicateSubMessages)
        {
            if (messages != null)
            {
                IAssociatedMessage precompileError = messages.FirstOrDefault(p => IsPrecompileError(p));
                IAssociatedMessage compileError = messages.FirstOrDefault(p => IsCompileError(p));
                IAssociatedMessage precompileWarning = messages.FirstOrDefault(p => IsPrecompileWarning(p));
                IAssociatedMessage compileWarning = messages.FirstOrDefault(p => IsCompileWarning(p));
                if (precompileError != null)
                {
                    // Draw wavy red line
                    DrawWavyMessageIndication(g, bIndicateSubMessages ? Pens.Gray : Pens.Red, rect);
                }
                else if (compileError != null)
                {
                    // Draw straight red line
                    DrawLineMessageIndication(g, bIndicateSubMessages ? Pens.Gray : Pens.Red, rect);
                }
                else if (precompileWarning != null)
                {
                    // Draw wavy blue line
                    DrawWavyMessageIndication(g, bIndicateSubMessages ? Pens.Gray : Pens.Blue, rect);
                }
                else if (compileWarning != null)
                {
                    // Draw straight blue line
                    DrawLineMessageIndication(g, bIndicateSubMessages ? Pens.Gray : Pens.Blue, rect);
                }
            }
        }

        private void DrawLineMessageIndication(Graphics g, Pen pen, Rectangle rect)
        {
            // Two 1 px lines at 3 px and 1 px above the bottom edge form a double underline.
            g.DrawLine(pen, rect.Left, rect.Bottom - 3, rect.Right, rect.Bottom - 3);
            g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
        }

        private void DrawWavyMessageIndication(Graphics g, Pen pen, Rectangle rect)
        {
            // Each 4 px step draws one up-then-down zigzag between 2 px and 4 px above the bottom.
            // The last period may extend up to 3 px past rect.Right.
            for (int i = rect.Left; i < rect.Right; i += 4)
            {
                g.DrawLine(pen, i, rect.Bottom - 3, i + 1, rect.Bottom - 4);
                g.DrawLine(pen, i + 1, rect.Bottom - 4, i + 3, rect.Bottom - 2);
            }
        }

        /// <summary>
        /// Gets the node's string representation.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="node"/> is <c>null</c>.</exception>
        /// <remarks>Returns the text of the node data, or an empty string (as opposed to <c>null</c>) if the cell
        /// holds no object node data.</remarks>
        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            INavigatorControlObjectNodeData nodeData = node.CellValues[nColumnIndex] as INavigatorControlObjectNodeData;
            if (nodeData == null)
            {
                return string.Empty;
            }
            return nodeData.Text;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Gets the node's current state based on whether it is selected, focused or hovered.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="hoveredNodeTracker">The hovered node tracker, or <c>null</c>.</param>
        public static NavigatorControlObjectNodeState GetObjectNodeState(TreeTableViewNode node, IHoveredNodeTracker hoveredNodeTracker)
        {
            // The flags accumulate, so a node can be focused, selected and hovered at once.
            NavigatorControlObjectNodeState nNodeState = 0;
            if (node.Focused)
            {
                nNodeState |= NavigatorControlObjectNodeState.Focused;
            }
            if (node.Selected)
            {
                nNodeState |= NavigatorControlObjectNodeState.Selected;
            }
            // The tracker holds model nodes, so the view node is mapped to its model node before
            // comparing.
            if ((hoveredNodeTracker != null) && (node.View != null) && (hoveredNodeTracker.HoveredNode == node.View.GetModelNode(node)))
            {
                nNodeState |= NavigatorControlObjectNodeState.Hovered;
            }
            return nNodeState;
        }

        #endregion
        #region ITreeTableViewRenderer2 Members

        /// <summary>
        /// Returns <c>true</c> if the item or subitem at the given indices has a tooltip,
        /// otherwise <c>false</c>.
        /// </summary>
        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        #endregion
        #region ITreeTableViewRenderer3 Members

        /// <summary>
        /// See <see cref="ITreeTableViewRenderer3.RendererType"/>.
        /// </summary>
        public string RendererType
        {
            get { return RENDERER_TYPE; }
        }

        /// <summary>
        /// See <see cref="ITreeTableViewRenderer3.GetSerializedRepresentation"/>.
        /// </summary>
        public Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            // An empty dictionary is returned when the cell holds no object node data.
            Dictionary<string, string> renderingInfo = new Dictionary<string, string>();
            INavigatorControlObjectNodeData objectNodeData = node.CellValues[nColumnIndex] as INavigatorControlObjectNodeData;
            if (objectNodeData != null)
            {
                renderingInfo["BackColor"] = objectNodeData.BackColor.ToString();
                renderingInfo["ForeColor"] = objectNodeData.ForeColor.ToString();
                renderingInfo["FontStyle"] = objectNodeData.FontStyle.ToString();
                renderingInfo["Label"] = objectNodeData.Text;
                if (objectNodeData.Checkable)
                {
                    // The checkbox is serialized both as a bool string and as the image currently
                    // shown.
                    renderingInfo["Checked"] = objectNodeData.Checked ? true.ToString() : false.ToString();
                    renderingInfo["CheckedImage"] = objectNodeData.Checked ? ImageConverterHelper.ImageToBase64Sting(IMAGE_CHECKED) : ImageConverterHelper.ImageToBase64Sting(IMAGE_UNCHECKED);
                }
                if (objectNodeData.DecoratingIcons != null)
                {
                    for (int i = 0; i < objectNodeData.DecoratingIcons.Length; i++)
                    {
                        if (objectNodeData.DecoratingIcons[i] != null)
                        {
                            // The key suffix is the array index. Null icons are skipped, so keys
                            // may have gaps.
                            renderingInfo[string.Format("DecoratingIcon{0}", i)] = ImageConverterHelper.ImageToBase64Sting(objectNodeData.DecoratingIcons[i].ToBitmap());
                        }
                    }
                }
                if (objectNodeData.Icon != null)
                {
                    renderingInfo["Icon"] = ImageConverterHelper.ImageToBase64Sting(objectNodeData.Icon);
                }
            }

            return renderingInfo;
        }

        #endregion

    }

}
