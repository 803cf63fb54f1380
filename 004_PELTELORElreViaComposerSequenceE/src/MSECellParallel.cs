using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ComposerSequenceEditor.Properties;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
	/// <summary>
	/// Parallel tile: an optional title rectangle above a circle. The circle's left, bottom and
	/// right points are the exits, and it has no incoming arrow flag.
	/// </summary>
	internal class MSECellParallel:MSECell
	{
		public Bitmap m_Bitmap;
		/// <summary>
		/// This field is static, so all parallel cells share it; each constructor sets it to 10,
		/// then scales it.
		/// </summary>
		public static int m_iRadius;//for MSCE only (the Drawing constant is variable!!
		public Rectangle m_CircleRect;
		/// <summary>
		/// Has the cell a title tile
		/// </summary>
		public bool m_bHasTile;
		public Point[] m_PFrom = new Point[3];
		public Point[] m_PTo = new Point[3];

		public MSECellParallel(IModuleStepEditor MSE, ISequenceStep mS, bool Printing, float Scale)
			: base(MSE, mS, Printing, Scale)
		{
			m_bSelectable = true;
			// Unlike the other cells, this one sets no incoming arrow flag.
			m_bToArrow = false;
			m_iRadius = 10;
			SetCellSizeAndLocation();
			// The side exits are one radius left and right of centre and one radius above the
			// bottom, at the circle's widest points, in unscaled units before scaling.
			m_PFrom[0].X = Scaled(MSECellConstants.iTilesWidth / 2 - m_iRadius);
			m_PFrom[1].X = Scaled(MSECellConstants.iTilesWidth / 2);
			m_PFrom[2].X = Scaled(MSECellConstants.iTilesWidth / 2 + m_iRadius);
			m_PFrom[0].Y = Scaled(m_iCellHeightSum - m_iRadius);
			m_PFrom[1].Y = Scaled(m_iCellHeightSum);
			m_PFrom[2].Y = Scaled(m_iCellHeightSum - m_iRadius);
			m_PTo[0].X = Scaled(MSECellConstants.iTilesWidth / 2);
			m_PTo[1].X = Scaled(MSECellConstants.iTilesWidth / 2);
			m_PTo[2].X = Scaled(MSECellConstants.iTilesWidth / 2);
			m_PTo[0].Y = Scaled(0);
			m_PTo[1].Y = Scaled(0);
			m_PTo[2].Y = Scaled(0);
			// The radius is converted to scaled units after the points are built; the draw code
			// then uses the scaled value.
			m_iRadius = Scaled(m_iRadius);
			PrepareTileBitmap();
		}

		/// <summary>
		/// Dispose unmanged jpeg image
		/// </summary>
		public override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				if (m_Bitmap != null)
					m_Bitmap.Dispose();
			}
		}

		/// <summary>
		/// Computes the cell width and all parameters for the title with length and so on
		/// </summary>
		public override void SetCellSizeAndLocation()
		{
			Location = Scaled(new Point(m_Sequence.X * (MSECellConstants.iTilesWidth + 10) + 5,
						MSEH.GetSummedCellHeightAfterParent(m_Sequence, Scale) + MSECellConstants.iTileVSpace));

			m_iCellHeightSum = (int)(InitTitleParameters() / Scale);//Total width for tile	//InitTitleParameters finds also h and p references and comments
			// InitTitleParameters returns 1 as a "no content" marker, so anything above 1 means a
			// title tile is drawn.
			if (m_iCellHeightSum > 1)//Is there a title?
				m_bHasTile = true;
			else
				m_bHasTile = false;
			// Adds the circle's diameter plus 3 units of margin below the title.
			m_iCellHeightSum += 2 * m_iRadius + 3;
			//Set the cell size, initial location will be overridden later!!
			Size = new Size(DisplayRectangle.Width, DisplayRectangle.Height);
		}

		/// <summary>
		/// Find the variables (a, b) and build the title for the tile
		/// </summary>
		public override int InitTitleParameters()
		{
			// This returns a scaled height, or 1 when the module declares nothing beyond its name.
			int InitTileHeight = 0;
			IModuleInstanceObject Inst = OH.Resolve<IModuleInstanceObject>(Common.PrimaryProject().Handle, m_Sequence.Instance.InstanceGuid);

			IModule Type = Inst.MetaData;
			if (Type != null)
			{
				// Gets the step declaration so that parameters, references and comments can be
				// added to the height.
				IModuleStepDecl MStep = (IModuleStepDecl)Type.GetExtensionDecl(ModuleStepDeclCreator.ID);

				//Set the title to the tile
				m_sTileName = GetTileName(Type);
				Size TileNameSize;
				MSEH.FitString(m_sTileName, MSECellConstants.iTilesWidth - 6,
					((int)(m_TextFont.Size * 2.4f)), m_TextFont, out TileNameSize, m_bPrinting, false);
				m_iTileNameHeight = TileNameSize.Height;
				//The basic height
				InitTileHeight = Scaled(23) + m_iTileNameHeight + Scaled(3);
				int TempInitTileHeight = InitTileHeight;
				//Parameters, References, Constants etc.
				InitTileHeight = AddParamsRefsIOsCommentVars(InitTileHeight, Inst, Type, MStep);

				// The tile is kept only if AddParamsRefsIOsCommentVars added lines; otherwise the
				// method falls through to return 1 and the cell has no title tile.
				if (InitTileHeight > TempInitTileHeight)
				{
					// Adds bottom padding, then makes sure the tile is at least 20 scaled units
					// high.
					InitTileHeight += Scaled(3);
					if (InitTileHeight > Scaled(20))
					{
						return InitTileHeight;
					}
					else
					{
						if (InitTileHeight < Scaled(20))
							return Scaled(20);
					}
				}
				return 1;
			}
			else //Make empty dummy Tile with text message
			{

				// When the metadata is missing, a placeholder tile shows this text, and its full
				// height is returned so the tile is drawn.
				m_sTileName = "Unknown Module";
				Size Size;
				MSEH.FitString(m_sTileName, Scaled(MSECellConstants.iTilesWidth - 6),
					((int)(m_TextFont.Size * 2.4f)), m_TextFont, out Size, m_bPrinting, false);
				m_iTileNameHeight = Size.Height;
				//The basic height
				InitTileHeight = Scaled(23) + m_iTileNameHeight + Scaled(3);
			}
			return InitTileHeight;
		}

		/// <summary>
		/// The cells area
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				return Scaled(new Rectangle(0, 0, MSECellConstants.iTilesWidth, m_iCellHeightSum));
			}
		}

		/// <summary>
		/// Prepare the cell of a standard sequence structure element for the end print
		/// </summary>
		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			if (Printing)
			{
				if (m_bHasTile)
				{
					DrawCommonTileRectangle(e.Graphics, new Rectangle(AbsoluteBounds.X, AbsoluteBounds.Y,
						AbsoluteBounds.Width, AbsoluteBounds.Height - 2*m_iRadius-3));
				}
				// Uses AbsoluteLocation plus the circle offset inside the bitmap to place the
				// circle on the page.
				Rectangle CircRect = new Rectangle(AbsoluteLocation.X + m_CircleRect.X, AbsoluteLocation.Y + m_CircleRect.Y, m_CircleRect.Width, m_CircleRect.Height);
				DrawParallelTileCircle(e.Graphics, CircRect);
			}
			else
			{
				DrawTileBitmap(e.Graphics, m_Bitmap, AbsoluteBounds);
			}
		}

		public override bool IsBranch()
		{
			return false;
		}

		public override bool IsParallel()
		{
			return true;
		}

		/// <summary>
		/// The from Point array of this cell, to compute the step length
		/// </summary>
		public override Point[] PFrom
		{
			get
			{
				return m_PFrom;
			}
		}
		/// <summary>
		/// The to Point array of this cell, to compute the step length
		/// </summary>
		public override Point[] PTo
		{
			get
			{
				return m_PTo;
			}
		}

		/// <summary>
		/// Prepare a bitmap with the cells image representation
		/// </summary>
		public void PrepareTileBitmap()
		{
			m_Bitmap = new Bitmap(DisplayRectangle.Width, DisplayRectangle.Height);
			Graphics G = Graphics.FromImage(m_Bitmap);
			if (Printing)	//Is true while pinting!
			{
				G.PageUnit = GraphicsUnit.Millimeter;
				G.PageScale = 0.1f;
			}

			// The circle is centred horizontally, with its bottom 2 px above the cell's bottom
			// edge, inside the 3-unit margin added in SetCellSizeAndLocation.
			m_CircleRect = new Rectangle(DisplayRectangle.Width / 2 - m_iRadius, DisplayRectangle.Height - 2 * m_iRadius-1-1, 2 * m_iRadius, 2 * m_iRadius);

			if (m_bHasTile)
			{
				// The title rectangle ends where the circle begins.
				DrawCommonTileRectangle(G, new Rectangle(DisplayRectangle.X, DisplayRectangle.Y,
					DisplayRectangle.Width, m_CircleRect.Y));
			}
			DrawParallelTileCircle(G, m_CircleRect);
			G.Dispose();
		}

		/// <summary>
		/// Draw the bitmap in the places area
		/// </summary>
		public void DrawTileBitmap(Graphics G, Bitmap B, Rectangle Rect)
		{
			G.DrawImageUnscaled(B, Rect.X, Rect.Y);
		}

		/// <summary>
		/// Draw the parallel circle
		/// </summary>
		public void DrawParallelTileCircle(Graphics G, Rectangle Rect)
		{
			// Draws a 3-unit black outline; the overlay methods fill the same rectangle.
			using (Pen p = new Pen(Brushes.Black, (float)Scaled(3)))
			{
				G.DrawEllipse(p, new Rectangle(Rect.X, Rect.Y, Rect.Width, Rect.Height));
			}
		}

		/// <summary>
		/// Draw the cells hover area
		/// </summary>
		public override void DrawHover(Graphics G)
		{
			if (m_bHasTile)
			{
				// Overlays on the title are drawn only when a title exists; the circle is always
				// drawn.
				DrawCommonTileHover(G, new Rectangle(AbsoluteBounds.X, AbsoluteBounds.Y,
					AbsoluteBounds.Width, AbsoluteBounds.Height - 2*m_iRadius));
			}
			using (Brush brush = new SolidBrush(MSECellConstants.ColorHover))
			{
				G.FillEllipse(brush, new Rectangle(AbsoluteLocation.X + m_CircleRect.X, AbsoluteLocation.Y + m_CircleRect.Y, m_CircleRect.Width, m_CircleRect.Height));
			}
		}

		/// <summary>
		/// Draw the cells select area
		/// </summary>
		public override void DrawSelect(Graphics G, Point Position)
		{
			if (m_bHasTile)
			{
				DrawCommonTileSelect(G, new Rectangle(Position.X, Position.Y,
					AbsoluteBounds.Width, AbsoluteBounds.Height - 2 * m_iRadius));
			}
			using (Brush brush = new SolidBrush(MSECellConstants.ColorSelect))
			{
				G.FillEllipse(brush, new Rectangle(Position.X + m_CircleRect.X, Position.Y + m_CircleRect.Y, m_CircleRect.Width, m_CircleRect.Height));
			}
		}

		/// <summary>
		/// Draw the cells select area
		/// </summary>
		public override void DrawSelect(Graphics G)
		{
			if (m_bHasTile)
			{
				DrawCommonTileSelect(G, new Rectangle(AbsoluteBounds.X, AbsoluteBounds.Y,
					AbsoluteBounds.Width, AbsoluteBounds.Height - 2 * m_iRadius));
			}
			using (Brush brush = new SolidBrush(MSECellConstants.ColorSelect))
			{
				G.FillEllipse(brush, new Rectangle(AbsoluteLocation.X + m_CircleRect.X, AbsoluteLocation.Y + m_CircleRect.Y, m_CircleRect.Width, m_CircleRect.Height));
			}
		}

		/// <summary>
		/// Draw the cells shadow
		/// </summary>
		public override void DrawShadow(Graphics G)
		{
		}
		/// <summary>
		/// Draw the cells shadow for a running application
		/// </summary>
		public override void DrawOnlineActive(Graphics G)
		{
			if(m_bHasTile)
			{
				DrawCommonTileOnlineActive(G, new Rectangle(AbsoluteBounds.X, AbsoluteBounds.Y,
					AbsoluteBounds.Width, AbsoluteBounds.Height - 2 * m_iRadius));
			}
			using (Brush brush = new SolidBrush(MSECellConstants.ColorOnlineActive))
			{
				G.FillEllipse(brush, new Rectangle(AbsoluteLocation.X + m_CircleRect.X, AbsoluteLocation.Y + m_CircleRect.Y, m_CircleRect.Width, m_CircleRect.Height));
			}
		}
		/// <summary>
		/// Draw that there is a breakpoint on an active cell
		/// </summary>
		public override void DrawOnlineBreakpointActive(Graphics G)
		{
			if (m_bHasTile)
			{
				DrawCommonTileOnlineBreakpointActive(G, new Rectangle(AbsoluteBounds.X, AbsoluteBounds.Y,
					AbsoluteBounds.Width, AbsoluteBounds.Height - 2 * m_iRadius));
			}
			using (Brush brush = new SolidBrush(MSECellConstants.ColorOnlineBreakpointActive))
			{
				G.FillEllipse(brush, new Rectangle(AbsoluteLocation.X + m_CircleRect.X, AbsoluteLocation.Y + m_CircleRect.Y, m_CircleRect.Width, m_CircleRect.Height));
			}
		}
		/// <summary>
		/// Draw that there is a breakpoint on a not active cell
		/// </summary>
		public override void DrawOnlineBreakpoint(Graphics G)
		{
			if (m_bHasTile)
			{
				DrawCommonTileOnlineBreakpoint(G, new Rectangle(AbsoluteBounds.X, AbsoluteBounds.Y,
					AbsoluteBounds.Width, AbsoluteBounds.Height - 2 * m_iRadius));
			}
			using (Pen pen = new Pen(MSECellConstants.ColorOnlineBreakpointActive, 3.0f))
			{
				G.DrawEllipse(pen, new Rectangle(AbsoluteLocation.X + m_CircleRect.X, AbsoluteLocation.Y + m_CircleRect.Y, m_CircleRect.Width, m_CircleRect.Height));
			}
		}
	}
}
