/*
 * Paints a preview of a POU signature as a function block: a box with the title on top, inputs on
 * the left, outputs on the right and pins outside the box. When the object has its own graphical
 * preview provider, that provider paints instead. Paint measures every label first to size the
 * box, then draws the shadow, the box, the title, the inputs, the outputs and an optional centred
 * image. The constructor looks the provider up once, and Paint reads the stored handle, guids and
 * signature on every repaint.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUImage;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal class GraphicalViewPainter
	{
		/// <summary>
		/// Stores the identifiers for later repaints. The provider stays null when the object
		/// cannot be read or is not an IGraphicalPreviewProvider.
		/// </summary>
		internal GraphicalViewPainter(ISignature signature, int nProjectHandle, Guid objectGuid, Guid appGuid)
		{
			this._signature = signature;
			this._nProjectHandle = nProjectHandle;
			this._objectGuid = objectGuid;
			this._appGuid = appGuid;
			IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
			bool flag = objectToRead != null;
			if (flag)
			{
				this._provider = (objectToRead.Object as IGraphicalPreviewProvider);
			}
		}

		internal void Paint(Control graphicalView, PaintEventArgs e)
		{
			// The clip area is cleared to white first, so a null or hidden signature leaves an
			// empty white view.
			e.Graphics.FillRectangle(Brushes.White, e.ClipRectangle);
			bool flag = this._provider != null;
			if (flag)
			{
				this._provider.Paint(e.Graphics, e.ClipRectangle);
			}
			else
			{
				bool flag2 = this._signature == null;
				if (!flag2)
				{
					// A signature that VisibilityUtil reports as hidden under this flag mask is
					// not drawn.
					bool flag3 = VisibilityUtil.IsHiddenSignature(this._signature, unchecked((GUIHidingFlags)(-281474976251903L)));
					if (!flag3)
					{
						int nInputWidth = 0;
						int nOutputWidth = 0;
						// Fixed layout minimums: a gap of 36 pixels between the input and output
						// columns and a body height of at least 36 pixels.
						int nMiddleGap = 36;
						int nMinHeight = 36;
						int nLineHeight = 0;
						int nBoxWidth = 0;
						int nBoxHeight = 0;
						IList<VariableInfo> unusedList1;
						IList<VariableInfo> unusedList2;
						IList<VariableInfo> unusedList3;
						IList<VariableInfo> allList;
						// Only the combined variable list is used; the other three out lists are
						// ignored.
						Common.GetAllVariables(APEnvironment.LMServiceProvider.PreCompileService.GetPrecompileSetOfSignature(this._signature), this._signature, this._appGuid, out unusedList1, out unusedList2, out unusedList3, out allList);
						// Pins are ordered for graphical languages before hidden variables are
						// removed, so drawing follows that order.
						allList = GraphicalLanguagePinOrdering.OrderVariables(this._signature, allList).ToList<VariableInfo>();
						GraphicalViewHelper.RemoveHiddenVariables(allList, this._signature);
						IList<VariableInfo> inputs = allList.Where(delegate(VariableInfo v)
						{
							return v.Variable.GetFlag(VarFlag.VAR_INPUT);
						}).ToList<VariableInfo>();
						IList<VariableInfo> inOuts = allList.Where(delegate(VariableInfo v)
						{
							return v.Variable.GetFlag(VarFlag.VAR_IN_OUT);
						}).ToList<VariableInfo>();
						IList<VariableInfo> outputs = allList.Where(delegate(VariableInfo v)
						{
							return v.Variable.GetFlag(VarFlag.VAR_OUTPUT);
						}).ToList<VariableInfo>();
						Font boldFont = new Font(graphicalView.Font, FontStyle.Bold);
						Font italicFont = new Font(graphicalView.Font, FontStyle.Italic);
						// Input labels are measured with their suffix. In-out labels get 16 extra
						// pixels, which makes them widen the left column more than plain inputs.
						foreach (VariableInfo variableInfo in inputs)
						{
							string name;
							string suffix;
							GraphicalViewHelper.GetVariableName(variableInfo, out name, out suffix);
							string text = string.Format("{0}: {1}{2}", name, variableInfo.DisplayType, suffix);
							SizeF sizeF = e.Graphics.MeasureString(text, graphicalView.Font);
							nInputWidth = Math.Max(nInputWidth, (int)sizeF.Width);
							nLineHeight = Math.Max(nLineHeight, (int)sizeF.Height);
						}
						foreach (VariableInfo variableInfo2 in inOuts)
						{
							string text2 = string.Format("{0}: {1}", variableInfo2.Variable.OrgName, variableInfo2.DisplayType.ToString());
							SizeF sizeF2 = e.Graphics.MeasureString(text2, graphicalView.Font);
							nInputWidth = Math.Max(nInputWidth, (int)sizeF2.Width + 16);
							nLineHeight = Math.Max(nLineHeight, (int)sizeF2.Height);
						}
						foreach (VariableInfo variableInfo3 in outputs)
						{
							string text3 = string.Format("{0}: {1}", variableInfo3.Variable.OrgName, variableInfo3.DisplayType.ToString());
							SizeF sizeF3 = e.Graphics.MeasureString(text3, graphicalView.Font);
							nOutputWidth = Math.Max(nOutputWidth, (int)sizeF3.Width);
							nLineHeight = Math.Max(nLineHeight, (int)sizeF3.Height);
						}
						SizeF sizeF4 = e.Graphics.MeasureString(this._signature.OrgName, boldFont);
						int nTitleWidth = (int)sizeF4.Width;
						nLineHeight = Math.Max(nLineHeight, (int)sizeF4.Height);
						// Width holds two columns the size of the wider side plus the gap, or the
						// title if that is wider. For example, inputs at 80, outputs at 60 and a
						// title at 50 give 2*80+36 = 196.
						nBoxWidth = Math.Max(nTitleWidth, 2 * Math.Max(nInputWidth, nOutputWidth) + nMiddleGap);
						// Rows on the left count inputs plus in-outs, and one extra line is kept
						// for the title. For example, 3 inputs, 1 in-out and 2 outputs at line
						// height 15 give max(36, 4*15) + 15 = 75.
						nBoxHeight = Math.Max(nMinHeight, Math.Max(inputs.Count + inOuts.Count, outputs.Count) * nLineHeight) + nLineHeight;
						// The offset of 16 leaves room to the left and above the box for the input
						// pins and the frame.
						Rectangle rect = new Rectangle(16, 16, nBoxWidth, nBoxHeight);
						Color fillColor;
						Color darkColor;
						rect = GraphicalViewPainter.DrawShadow(e, allList, rect, out fillColor, out darkColor);
						GraphicalViewPainter.DrawBox(e, rect, fillColor, darkColor);
						e.Graphics.DrawString(this._signature.OrgName, boldFont, Brushes.Black, (float)(rect.X + rect.Width / 2), (float)rect.Y, GraphicalViewHelper.SF_CENTER);
						// Both columns start one line below the title.
						int yPos = rect.Y + nLineHeight;
						GraphicalViewPainter.DrawInputs(graphicalView, e, nLineHeight, allList, italicFont, rect, yPos);
						yPos = rect.Y + nLineHeight;
						GraphicalViewPainter.DrawOutputs(graphicalView, e, nLineHeight, allList, italicFont, rect, yPos);
						try
						{
							// The image comes from a property read with the stored key. If reading
							// it fails, the box is still drawn, only without the image.
							IMetaObject objectToRead2 = APEnvironment.ObjectMgr.GetObjectToRead(this._nProjectHandle, this._objectGuid);
							Debug.Assert(objectToRead2 != null);
							IPOUImageProperty ipouimageProperty = objectToRead2.GetProperty(GraphicalViewPainter.GUID_POUIMAGEPROPERTY) as IPOUImageProperty;
							bool flag6 = ipouimageProperty != null && ipouimageProperty.RenderedImage != null;
							if (flag6)
							{
								// A 32 by 32 image is centred horizontally and in the area below
								// the title. For example, with Y 16, height 75 and line height 15,
								// the top is 16+15+30-16 = 45.
								e.Graphics.DrawImage(ipouimageProperty.RenderedImage, rect.X + rect.Width / 2 - 16, rect.Y + nLineHeight + (rect.Height - nLineHeight) / 2 - 16, 32, 32);
							}
						}
						catch
						{
						}
						// The two derived fonts were created for this paint only and are released
						// here.
						boldFont.Dispose();
						italicFont.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// The border is drawn after the fill so the dark outline stays visible on the box edge.
		/// </summary>
		private static void DrawBox(PaintEventArgs e, Rectangle rect, Color fillColor, Color darkColor)
		{
			using (Brush brush = new SolidBrush(fillColor))
			{
				using (Pen pen = new Pen(darkColor))
				{
					e.Graphics.FillRectangle(brush, rect);
					e.Graphics.DrawRectangle(pen, rect);
				}
			}
		}

		/// <summary>
		/// Draws four lines along the bottom and right edges, each one pixel further out, with
		/// alpha 255, 192, 128 and 64 from 255 - 255*i/4. The fill colour depends on the variables
		/// and the dark colour is derived from it. The rectangle is returned as given.
		/// </summary>
		private static Rectangle DrawShadow(PaintEventArgs e, IList<VariableInfo> allList, Rectangle rect, out Color fillColor, out Color darkColor)
		{
			fillColor = GraphicalViewHelper.GetFillColor(allList);
			darkColor = ControlPaint.Dark(fillColor);
			for (int i = 0; i < 4; i++)
			{
				using (Pen pen = new Pen(Color.FromArgb(255 - 255 * i / 4, darkColor)))
				{
					e.Graphics.DrawLine(pen, rect.Left + i, rect.Bottom + i, rect.Right + i, rect.Bottom + i);
					e.Graphics.DrawLine(pen, rect.Right + i, rect.Top + i, rect.Right + i, rect.Bottom + i);
				}
			}
			return rect;
		}

		private static void DrawInputs(Control graphicalView, PaintEventArgs e, int nLineHeight, IList<VariableInfo> allList, Font italicFont, Rectangle rect, int yPos)
		{
			foreach (VariableInfo variableInfo in allList)
			{
				// In-outs are drawn in the left column together with inputs, in the order of the
				// combined list.
				bool flag = variableInfo.Variable.GetFlag(VarFlag.VAR_INPUT) || variableInfo.Variable.GetFlag(VarFlag.VAR_IN_OUT);
				if (flag)
				{
					string name;
					string suffix;
					GraphicalViewHelper.GetVariableName(variableInfo, out name, out suffix);
					// The 4 pixels after the name separate it from the italic type, and the suffix
					// goes right after the type.
					int nNameWidth = (int)e.Graphics.MeasureString(name, graphicalView.Font).Width + 4;
					int nTypeWidth = (int)e.Graphics.MeasureString(variableInfo.DisplayType.ToString(), graphicalView.Font).Width;
					e.Graphics.DrawString(name, graphicalView.Font, Brushes.Black, (float)rect.X, (float)yPos, GraphicalViewHelper.SF_LEFT);
					e.Graphics.DrawString(variableInfo.DisplayType.ToString(), italicFont, Brushes.DarkGray, (float)(rect.X + nNameWidth), (float)yPos, GraphicalViewHelper.SF_LEFT);
					bool flag4 = !string.IsNullOrEmpty(suffix);
					if (flag4)
					{
						e.Graphics.DrawString(suffix, graphicalView.Font, Brushes.Black, (float)(rect.X + nNameWidth + nTypeWidth), (float)yPos, GraphicalViewHelper.SF_LEFT);
					}
					// The pin runs from one line height left of the box to just outside its left
					// edge, at the vertical middle of the row.
					GraphicalViewHelper.DrawPin(e.Graphics, rect.X - nLineHeight, rect.X - 1, yPos + nLineHeight / 2, variableInfo);
					yPos += nLineHeight;
				}
			}
		}

		private static void DrawOutputs(Control graphicalView, PaintEventArgs e, int nLineHeight, IList<VariableInfo> allList, Font italicFont, Rectangle rect, int yPos)
		{
			foreach (VariableInfo variableInfo in allList)
			{
				bool flag = variableInfo.Variable.GetFlag(VarFlag.VAR_OUTPUT);
				if (flag)
				{
					// Outputs are right-aligned on the right edge, with the type ending 4 pixels
					// left of where the name starts. The pin extends one line height to the right
					// of the box.
					int nNameWidth = (int)e.Graphics.MeasureString(variableInfo.Variable.OrgName, graphicalView.Font).Width + 4;
					e.Graphics.DrawString(variableInfo.Variable.OrgName, graphicalView.Font, Brushes.Black, (float)rect.Right, (float)yPos, GraphicalViewHelper.SF_RIGHT);
					e.Graphics.DrawString(variableInfo.DisplayType.ToString(), italicFont, Brushes.DarkGray, (float)(rect.Right - nNameWidth), (float)yPos, GraphicalViewHelper.SF_RIGHT);
					GraphicalViewHelper.DrawPin(e.Graphics, rect.Right + 1, rect.Right + nLineHeight, yPos + nLineHeight / 2, variableInfo);
					yPos += nLineHeight;
				}
			}
		}

		private readonly ISignature _signature;

		private readonly int _nProjectHandle;

		private readonly Guid _objectGuid;

		private readonly Guid _appGuid;

		/// <summary>
		/// Null when the object supplies no own preview; in that case Paint draws the box itself.
		/// </summary>
		private readonly IGraphicalPreviewProvider _provider;

		/// <summary>
		/// Key passed to GetProperty when reading the image drawn in the box.
		/// </summary>
		private static readonly Guid GUID_POUIMAGEPROPERTY = new Guid("{BB741845-1EC5-4be9-BB0D-2CF7058AF574}");
	}
}
