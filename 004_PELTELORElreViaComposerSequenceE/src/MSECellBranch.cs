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
	/// Branch tile: a title rectangle with a diamond underneath; the diamond's left, bottom and
	/// right corners are the three exits.
	/// </summary>
	internal class MSECellBranch:MSECell
	{
		public Bitmap m_Bitmap;
		/// <summary>
		/// This field is static, so every branch cell shares it, and each new cell resets it in its
		/// constructor.
		/// </summary>
		public static int m_iDiamondSize;//for MSCE only (the Drawing constant is variable!!
		public static int m_iHalfDiamondSize;//for MSCE only (the Drawing constant is variable!!
		/// <summary>
		/// The diamond's position inside the cell bitmap, set in PrepareTileBitmap; the draw
		/// methods add AbsoluteBounds to it.
		/// </summary>
		private Rectangle m_DiamondRect;
		public Point[] m_PFrom = new Point[3];
		public Point[] m_PTo = new Point[3];

		public MSECellBranch(IModuleStepEditor MSE, ISequenceStep mS, bool Printing, float Scale)
			: base(MSE, mS, Printing, Scale)
		{
			m_bSelectable = true;
			// Set in unscaled units before SetCellSizeAndLocation, which adds the diamond height
			// to m_iCellHeightSum.
			m_iDiamondSize = 20;
			m_iHalfDiamondSize = 10;
			SetCellSizeAndLocation();
			m_bToArrow = true;

			// The side exits sit half a diamond left and right of centre and half a diamond above
			// the bottom, which are the diamond's corners. For example, with half size 10 the left
			// exit is 10 left of centre and 10 above the bottom, before scaling.
			m_PFrom[0].X = Scaled(MSECellConstants.iTilesWidth / 2 - m_iHalfDiamondSize);
			m_PFrom[1].X = Scaled(MSECellConstants.iTilesWidth / 2);
			m_PFrom[2].X = Scaled(MSECellConstants.iTilesWidth / 2 + m_iHalfDiamondSize);
			m_PFrom[0].Y = Scaled(m_iCellHeightSum - m_iHalfDiamondSize);
			m_PFrom[1].Y = Scaled(m_iCellHeightSum);
			m_PFrom[2].Y = Scaled(m_iCellHeightSum - m_iHalfDiamondSize);
			m_PTo[0].X = Scaled(MSECellConstants.iTilesWidth / 2);
			m_PTo[1].X = Scaled(MSECellConstants.iTilesWidth / 2);
			m_PTo[2].X = Scaled(MSECellConstants.iTilesWidth / 2);
			m_PTo[0].Y = Scaled(0);
			m_PTo[1].Y = Scaled(0);
			m_PTo[2].Y = Scaled(0);
			// These are converted to scaled units only after the points are built, because the
			// point formulas expect unscaled values. PrepareTileBitmap uses them in scaled units
			// and keeps the diamond size in m_DiamondRect for the draw code.
			m_iDiamondSize = Scaled(m_iDiamondSize);
			m_iHalfDiamondSize = Scaled(m_iHalfDiamondSize);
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
			// Column X is placed at X * (width + 10) + 5, so cells have a 10-unit pitch gap and a
			// 5-unit left margin. Y lies below the summed height of the cells above it, plus the
			// vertical spacing.
			Location = Scaled(new Point(m_Sequence.X * (MSECellConstants.iTilesWidth + 10) + 5,
						MSEH.GetSummedCellHeightAfterParent(m_Sequence, Scale) + MSECellConstants.iTileVSpace));

			// InitTitleParameters returns a scaled height; dividing by Scale brings it back to the
			// unscaled units that m_iCellHeightSum is kept in.
			m_iCellHeightSum = (int)(InitTitleParameters() / Scale);//Total width for tile	//InitTitleParameters finds also h and p references and comments
			// Adds room for the diamond below the title rectangle.
			m_iCellHeightSum += m_iDiamondSize;
			//Set the cell size, initial location will be overridden later!!
			Size = new Size(DisplayRectangle.Width, DisplayRectangle.Height);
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
				// The rectangle stops one diamond height above the bottom, so the diamond below it
				// is not covered.
				DrawCommonTileRectangle(e.Graphics, new Rectangle(AbsoluteBounds.X, AbsoluteBounds.Y,
					AbsoluteBounds.Width, AbsoluteBounds.Height-m_DiamondRect.Height));
				DrawBranchTileDiamond(e.Graphics, new Rectangle(AbsoluteBounds.X + m_DiamondRect.X, AbsoluteBounds.Y + m_DiamondRect.Y, m_DiamondRect.Width, m_DiamondRect.Height));
			}
			else
			{
				DrawTileBitmap(e.Graphics, m_Bitmap, AbsoluteBounds);
			}
		}

		public override bool IsBranch()
		{
			return true;
		}

		public override bool IsParallel()
		{
			return false;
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
			DrawCommonTileRectangle(G, new Rectangle(DisplayRectangle.X, DisplayRectangle.Y,
				DisplayRectangle.Width, DisplayRectangle.Height - m_iDiamondSize));
			// The diamond is centred horizontally and sits at the very bottom of the cell; it is a
			// square with side m_iDiamondSize.
			m_DiamondRect = new Rectangle(DisplayRectangle.Width / 2 - m_iHalfDiamondSize, DisplayRectangle.Height - m_iDiamondSize, m_iDiamondSize, m_iDiamondSize);
			DrawBranchTileDiamond(G, m_DiamondRect);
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
		/// Draw the branch diamond
		/// </summary>
		public void DrawBranchTileDiamond(Graphics G, Rectangle Rect)
		{
			// Draws nested diamonds 2 px apart, from the border inward, with 3 px pens. The loop
			// only runs while j is less than half the height plus 1.
			for (int i = Rect.Height/2+1, j=2; j < i; j+=2)	//graded color hatching
			{
				// The brightness added grows toward the centre. For example, with Height 20, i is
				// 11: at j=2, (9²/121)*30 = 20 gives alpha 10, and at j=10 it gives 30.
				int alpha = 30 - (int)((((i - j) * (i - j)) / ((float)(i * i))) * 30);
				// Each channel is capped at 255, so adding alpha cannot go past the valid colour
				// range.
				using (Pen pen = new Pen(Color.FromArgb(MSECellConstants.ColorFace.A,
						Math.Min(255,(MSECellConstants.ColorFace.R + alpha)), Math.Min(255,(MSECellConstants.ColorFace.G + alpha)), Math.Min(255,(MSECellConstants.ColorFace.B + alpha))), 3.0f))
				{
					MSEDrawHelpers.DrawDiamond(G, pen, // 3D Lhs
					Rect.X + j, Rect.Y + j, Rect.Width - 2 * j, Rect.Height - 2 * j);
				}
			}
			// The outline is inset by 2 scaled units on each side, so it sits inside the hatching.
			using (Pen p = new Pen(MSECellConstants.ColorFore, (float)Scaled(1)))
			{
				MSEDrawHelpers.DrawDiamond(G, p,
								Rect.X + Scaled(2), Rect.Y + Scaled(2),
								Rect.Width - Scaled(4), Rect.Height - Scaled(4));
			}
		}
		/// <summary>
		/// Draw the cells hover area
		/// </summary>
		public override void DrawHover(Graphics G)
		{
			DrawCommonTileHover(G, new Rectangle(AbsoluteBounds.X, AbsoluteBounds.Y,
				AbsoluteBounds.Width, AbsoluteBounds.Height - m_DiamondRect.Height));
			using (Brush brush = new SolidBrush(MSECellConstants.ColorHover))
			{
				// The fill is inset 2 px from each edge, so the diamond's outline stays visible
				// around it.
				MSEDrawHelpers.FillDiamond(G, brush,
						AbsoluteBounds.X + m_DiamondRect.X + 2, AbsoluteBounds.Y + m_DiamondRect.Y + 2,
						m_DiamondRect.Width - 4, m_DiamondRect.Height - 4);
			}
		}
		/// <summary>
		/// Draw the cells select area
		/// </summary>
		public override void DrawSelect(Graphics G)
		{
			DrawCommonTileSelect(G, new Rectangle(AbsoluteBounds.X, AbsoluteBounds.Y,
				AbsoluteBounds.Width, AbsoluteBounds.Height - m_DiamondRect.Height));
			using (Brush brush = new SolidBrush(MSECellConstants.ColorSelect))
			{
				MSEDrawHelpers.FillDiamond(G, brush,
						AbsoluteBounds.X + m_DiamondRect.X + 2, AbsoluteBounds.Y + m_DiamondRect.Y + 2,
						m_DiamondRect.Width - 4, m_DiamondRect.Height - 4);
			}
		}

		/// <summary>
		/// Draw the cells select area
		/// </summary>
		public override void DrawSelect(Graphics G, Point Position)
		{
			DrawCommonTileSelect(G, new Rectangle(Position.X, Position.Y,
				AbsoluteBounds.Width, AbsoluteBounds.Height - m_DiamondRect.Height));
			using (Brush brush = new SolidBrush(MSECellConstants.ColorSelect))
			{
				MSEDrawHelpers.FillDiamond(G, brush,
						Position.X + m_DiamondRect.X + 2, Position.Y + m_DiamondRect.Y + 2,
						m_DiamondRect.Width - 4, m_DiamondRect.Height - 4);
			}
		}

		/// <summary>
		/// Draw the cells shadow
		/// </summary>
		public override void DrawShadow(Graphics G)
		{
			DrawCommonTileShadow(G, new Rectangle(AbsoluteBounds.X, AbsoluteBounds.Y,
				AbsoluteBounds.Width, AbsoluteBounds.Height - m_DiamondRect.Height));//Only to a cell shaddow
			DrawBranchDiamondShadow(G, new Rectangle(AbsoluteBounds.X + m_DiamondRect.X, AbsoluteBounds.Y + m_DiamondRect.Y, m_DiamondRect.Width, m_DiamondRect.Height));
		}

		/// <summary>
		/// Draw the cells area shadow
		/// </summary>
		public void DrawBranchDiamondShadow(Graphics G, Rectangle Rect)
		{
			// Four shadow rings, each moving inward as i grows.
			for (int i = 1; i < 5; i++)
			{
				// This uses integer division: i=1 gives 20*(16/5)=60, i=2 gives 20, and i=3 and
				// i=4 give 0, so the outer ring is the lightest.
				int x = 20 * ((5 - i) * (5 - i) / 5); //graded color shadow 
				using (Pen pen_S = new Pen(Color.FromArgb(MSECellConstants.ColorShadow.A,
						Math.Min(255, MSECellConstants.ColorShadow.R + x), Math.Min(255, MSECellConstants.ColorShadow.G + x), Math.Min(255, MSECellConstants.ColorShadow.B + x)), 3.0f))
				{
					MSEDrawHelpers.DrawDiamond(G, pen_S, // 3D Lhs
						Rect.X + Scaled(i+2), Rect.Y + Scaled(i+2), Rect.Width - Scaled(2 * i), Rect.Height - Scaled(2 * i));
				}
			}
		}

		/// <summary>
		/// Draw the cells shadow for a running application
		/// </summary>
		public override void DrawOnlineActive(Graphics G)
		{
			DrawCommonTileOnlineActive(G, new Rectangle(AbsoluteBounds.X, AbsoluteBounds.Y,
				AbsoluteBounds.Width, AbsoluteBounds.Height - m_DiamondRect.Height));
			using (Brush brush = new SolidBrush(MSECellConstants.ColorOnlineActive))
			{
				MSEDrawHelpers.FillDiamond(G, brush,
						AbsoluteBounds.X + m_DiamondRect.X + 2, AbsoluteBounds.Y + m_DiamondRect.Y + 2,
						m_DiamondRect.Width - 4, m_DiamondRect.Height - 4);
			}
		}
		/// <summary>
		/// Draw that there is a breakpoint on an active cell
		/// </summary>
		public override void DrawOnlineBreakpointActive(Graphics G)
		{
			DrawCommonTileOnlineBreakpointActive(G, new Rectangle(AbsoluteBounds.X, AbsoluteBounds.Y,
				AbsoluteBounds.Width, AbsoluteBounds.Height - m_DiamondRect.Height));
			using (Brush brush = new SolidBrush(MSECellConstants.ColorOnlineBreakpointActive))
			{
				MSEDrawHelpers.FillDiamond(G, brush,
						AbsoluteBounds.X + m_DiamondRect.X + 2, AbsoluteBounds.Y + m_DiamondRect.Y + 2,
						m_DiamondRect.Width - 4, m_DiamondRect.Height - 4);
			}
		}
		/// <summary>
		/// Draw that there is a breakpoint on a not active cell
		/// </summary>
		public override void DrawOnlineBreakpoint(Graphics G)
		{
			DrawCommonTileOnlineBreakpoint(G, new Rectangle(AbsoluteBounds.X, AbsoluteBounds.Y,
				AbsoluteBounds.Width, AbsoluteBounds.Height - m_DiamondRect.Height));
			using (Pen pen = new Pen(MSECellConstants.ColorOnlineBreakpoint, 3.0f))
			{
				MSEDrawHelpers.DrawDiamond(G, pen,
						AbsoluteBounds.X + m_DiamondRect.X + 2, AbsoluteBounds.Y + m_DiamondRect.Y + 2,
						m_DiamondRect.Width - 4, m_DiamondRect.Height - 4);
			}
		}
	}
}
