using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PrintEngine
{
	internal static class Common
	{
		#region Public

		/// <summary>
		/// Gets a string from a given font by serializing 'Name', 'Size' and style.
		/// </summary>
		/// <param name="font">Font to serialize into a string, must not be null</param>
		/// <returns>Serialized font, e.g. 'Arial; 10pt; Bold; Italic'</returns>
		public static string GetFontString(Font font)
		{
			// A null font is rejected at the start instead of failing inside the formatting below.
			if (font == null) {
				throw new ArgumentNullException("font");
			}

			LStringBuilder sb = new LStringBuilder();
			// The size is rounded to whole points, so 10.5pt is written as "10pt" or "11pt"
			// depending on the rounding mode.
			sb.AppendFormat("{0}; {1}pt", font.Name, Math.Round(font.SizeInPoints, 0));

			// A regular font gets no style suffix; otherwise the styles follow in a fixed order,
			// e.g. "Arial; 10pt; Bold; Underline".
			if ((int)font.Style != 0) {
				if ((font.Style & FontStyle.Bold) != 0) {
					sb.Append("; Bold");
				}
				if ((font.Style & FontStyle.Italic) != 0) {
					sb.Append("; Italic");
				}
				if ((font.Style & FontStyle.Strikeout) != 0) {
					sb.Append("; Strikeout");
				}
				if ((font.Style & FontStyle.Underline) != 0) {
					sb.Append("; Underline");
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Draws (part of) a string into the graphics object using the 10 pixel large border of the rectangle as unprintable area.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="horizontalAlignment"></param>
		/// <param name="verticalAlignment"></param>
		/// <param name="bWrapLines"></param>
		/// <param name="bClipText"></param>
		/// <param name="fOrientation"></param>
		/// <param name="font"></param>
		/// <param name="foreColor"></param>
		/// <param name="stText"></param>
		/// <param name="bounds"></param>
		public static void DrawText(Graphics g, StringAlignment horizontalAlignment, StringAlignment verticalAlignment,
									bool bWrapLines, bool bClipText, float fOrientation, Font font, Color foreColor, string stText, Rectangle bounds)
		{
			StringFormat stringFormat = CreateStringFormatForCell(horizontalAlignment, verticalAlignment, bWrapLines, bClipText);
			Debug.Assert(stringFormat != null);
			// fetch 10 pixels on any side for the header/footer margin
			Rectangle boundsWithHeaderMargin = new Rectangle(bounds.X + 10, bounds.Y + 10, bounds.Width - 20, bounds.Height - 20);
			using (Brush brush = new SolidBrush(foreColor)) {
				// we want to rotate the text within the header rectangle, so determine the rotation point
				PointF rotationPoint = new PointF();
				switch (horizontalAlignment) {
					case StringAlignment.Near:
					default:
						rotationPoint.X = boundsWithHeaderMargin.X;
						break;
					case StringAlignment.Center:
						rotationPoint.X = boundsWithHeaderMargin.X + (boundsWithHeaderMargin.Width / 2);
						break;
					case StringAlignment.Far:
						rotationPoint.X = boundsWithHeaderMargin.X + boundsWithHeaderMargin.Width;
						break;
				}

				switch (verticalAlignment) {
					case StringAlignment.Near:
					default:
						rotationPoint.Y = boundsWithHeaderMargin.Y;
						break;
					case StringAlignment.Center:
						rotationPoint.Y = boundsWithHeaderMargin.Y + (boundsWithHeaderMargin.Height / 2);
						break;
					case StringAlignment.Far:
						rotationPoint.Y = boundsWithHeaderMargin.Y + boundsWithHeaderMargin.Height;
						break;
				}

				// now rotate the printing matrix and print the string
				System.Drawing.Drawing2D.Matrix savedMatrix = g.Transform;
				System.Drawing.Drawing2D.Matrix matrix = savedMatrix.Clone();
				// The angle is negated, so a positive orientation turns the text counterclockwise
				// on the page.
				matrix.RotateAt(-fOrientation, rotationPoint);
				g.Transform = matrix;
				g.DrawString(stText, font, brush, boundsWithHeaderMargin, stringFormat);
				// The saved transform is restored so the rotation does not affect later drawing on
				// the same page.
				g.Transform = savedMatrix;
			}
		}

		/// <summary>
		/// Draws an image into the graphics object.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="horizontalAlignment"></param>
		/// <param name="verticalAlignment"></param>
		/// <param name="fOrientation"></param>
		/// <param name="image"></param>
		/// <param name="bounds"></param>
		public static void DrawImage(Graphics g, StringAlignment horizontalAlignment, StringAlignment verticalAlignment,
									  float fOrientation, Image image, Rectangle bounds)
		{
			// The size in inches comes from pixels divided by DPI, e.g. 300x150 pixels at 150 DPI
			// gives 2x1 inches; the image is then scaled uniformly to fit the bounds.
			SizeF szDpiAware = new SizeF(image.Width / image.HorizontalResolution, image.Height / image.VerticalResolution);
			// The smaller of the two ratios keeps the aspect ratio, e.g. 2x1 inches into 400x100
			// gives a scale of min(200, 100) = 100, so 200x100.
			float scale = Math.Min(bounds.Width / szDpiAware.Width, bounds.Height / szDpiAware.Height);
			szDpiAware.Width *= scale;
			szDpiAware.Height *= scale;

			// we want to rotate the text within the header rectangle, so determine the rotation point
			PointF rotationPoint = new PointF();
			PointF targetPoint = new PointF();
			switch (horizontalAlignment) {
				case StringAlignment.Near:
				default:
					rotationPoint.X = bounds.X;
					targetPoint.X = bounds.X;
					break;
				case StringAlignment.Center:
					// Integer division, so an odd width moves the rotation point half a unit left.
					rotationPoint.X = bounds.X + (bounds.Width / 2);
					// The image is centred in the free space, while the rotation point is the
					// centre of the bounds.
					targetPoint.X = bounds.X + (bounds.Width - szDpiAware.Width) / 2f;
					break;
				case StringAlignment.Far:
					rotationPoint.X = bounds.X + bounds.Width;
					targetPoint.X = bounds.X + bounds.Width - szDpiAware.Width;
					break;
			}

			switch (verticalAlignment) {
				case StringAlignment.Near:
				default:
					rotationPoint.Y = bounds.Y;
					targetPoint.Y = bounds.Y;
					break;
				case StringAlignment.Center:
					rotationPoint.Y = bounds.Y + (bounds.Height / 2);
					targetPoint.Y = bounds.Y + (bounds.Height - szDpiAware.Height) / 2f;
					break;
				case StringAlignment.Far:
					rotationPoint.Y = bounds.Y + bounds.Height;
					targetPoint.Y = bounds.Y + bounds.Height - szDpiAware.Height;
					break;
			}

			// now rotate the printing matrix and print the string
			System.Drawing.Drawing2D.Matrix savedMatrix = g.Transform;
			System.Drawing.Drawing2D.Matrix matrix = savedMatrix.Clone();
			matrix.RotateAt(-fOrientation, rotationPoint);
			g.Transform = matrix;
			g.DrawImage(image, targetPoint.X, targetPoint.Y, szDpiAware.Width, szDpiAware.Height);
			g.Transform = savedMatrix;
		}
		#endregion

		#region Private
		private static StringFormat CreateStringFormatForCell(StringAlignment horizontalAlignment, StringAlignment verticalAlignment,
															  bool bWrapLines, bool bClipText)
		{
			// Starts from the typographic format so that no extra padding is added around the
			// text, then sets wrapping and clipping explicitly from the flags.
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			format.Alignment = horizontalAlignment;
			// Both flags are cleared first, so the result depends only on the two parameters and
			// not on the inherited format.
			format.FormatFlags &= ~(StringFormatFlags.NoClip | StringFormatFlags.NoWrap);

			if (!bWrapLines) {
				format.FormatFlags |= StringFormatFlags.NoWrap;
			}

			if (!bClipText) {
				// the printer area is already larger than the printable area
				// we need to print the string even if some pixels outside the printable area are repainted, because
				// there can be superscript/subscript/italic characters at the borders 
				format.FormatFlags |= StringFormatFlags.NoClip;
			}

			// Do not print an ampersand as underline character (no keyboard shortcut)
			format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			format.LineAlignment = verticalAlignment;
			// Text that does not fit is cut at a character boundary without an ellipsis.
			format.Trimming = StringTrimming.Character;

			return format;
		}

		public static Guid GetPrintableEditorViewFactory(IMetaObjectStub mos)
		{
			// determine the default editor view factory: the first of all possible editor view factories, all printable ones are equal for this purpose
			List<Guid> listFactories = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactories(mos.ObjectType, mos.EmbeddedObjectTypes)
				.Where(g => IsPrintable(g)).ToList();

			foreach (ICustomizedEditorViewFactorySelector customizeFactorySelector in APEnvironment.CustomizedEditorViewFactorySelectors) {
				// Customizers may add, remove or reorder entries in the list, which is why it is
				// filtered again afterwards.
				customizeFactorySelector.EditEditorViewFactoryList(listFactories, mos.ObjectType, mos.EmbeddedObjectTypes);
			}

			// now sort out anything not printable, just to make sure...
			listFactories.RemoveAll(g => !IsPrintable(g));

            // prefer the editor factory which is also registered as default, otherwise take the first in the list
			Guid idDefaultEditorViewFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(mos.ObjectType, mos.EmbeddedObjectTypes);
			// The default factory is used only when it is printable; otherwise the first remaining
			// one is used, and Guid.Empty when none is left.
			if (listFactories.Contains(idDefaultEditorViewFactory)) {
				return idDefaultEditorViewFactory;
			}
            else if (listFactories.Count > 0) {
				return listFactories[0];
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Cache for the printable states of the Guids of editor view factories.
		/// </summary>
		private static LDictionary<Guid, bool> s_isFactoryPrintable = new LDictionary<Guid, bool>();

		/// <summary>
		/// Determines whether the editor view created by the factory specified can be printed.
		/// This is done by creating the view once and querying for IPrintable/IPrintableEx.
		/// </summary>
		/// <param name="editorViewFactoryGuid"></param>
		/// <returns></returns>
		private static bool IsPrintable(Guid editorViewFactoryGuid)
		{
			bool bPrintable;
			// A cached result, including false, avoids creating another view.
			if (s_isFactoryPrintable.ContainsKey(editorViewFactoryGuid)) {
				bPrintable = s_isFactoryPrintable[editorViewFactoryGuid];
			}
			else {
				IEditorViewFactory factory = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(editorViewFactoryGuid);
				if (factory == null) {
					bPrintable = false;
				}
				else if (factory is IModelessEditorViewFactory) {
					IEditorView view = ((IModelessEditorViewFactory)factory).Create();
					bPrintable = view is IPrintable || view is IPrintableEx;
					// Only the control of the probe view is disposed; a view with no control needs
					// no cleanup.
					if (view != null && view.Control != null) {
						view.Control.Dispose();
					}
				}
				else if (factory is IModalEditorViewFactory) {
					// we just create it, there is no way to dispose it other than the IEditor having a CancelChanges() method
					IModalEditorView editorView = ((IModalEditorViewFactory)factory).Create();
					bPrintable = editorView is IPrintable || editorView is IPrintableEx;
				}
				else {
					// neither a modal nor modeless editor view factory - should not happen in practice
					bPrintable = false;
				}
				// Also stores false for a factory that cannot be found, so a factory registered
				// later with that GUID is still reported as not printable.
				s_isFactoryPrintable[editorViewFactoryGuid] = bPrintable;
			}
			return bPrintable;
		}

		public static string GetTempEmfFileName()
		{
			// Each call asks the temporary file service for a file with an "emf" extension under
			// the "PrintEngine" key.
			return APEnvironment.Engine.TemporaryFileService.GetTempFile("PrintEngine", "emf");
		}

		#endregion

	}
}
