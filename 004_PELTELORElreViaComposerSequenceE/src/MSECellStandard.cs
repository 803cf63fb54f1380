using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ComposerSequenceEditor.Properties;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
	/// <summary>
	/// Standard cell of a sequence element
	/// </summary>
	internal class MSECellStandard:MSECell
	{
		/// <summary>
		/// Cached image of the tile, rebuilt by PrepareTileBitmap and drawn on screen; it is
		/// released in Dispose.
		/// </summary>
		public Bitmap m_Bitmap;
		/// <summary>
		/// Three outgoing arrow points; index 1 is the bottom centre, and -1 in X and Y marks side
		/// slots that this cell does not use.
		/// </summary>
		public Point[] m_PFrom = new Point[3];
		/// <summary>
		/// Three incoming arrow points; only index 1, the top centre, is used here.
		/// </summary>
		public Point[] m_PTo = new Point[3];

		/// <summary>
		/// Plain step tile with no side exits: one arrow enters at the top centre and one leaves at
		/// the bottom centre.
		/// </summary>
		public MSECellStandard(IModuleStepEditor MSE, ISequenceStep mS, bool Printing, float Scale)
			: base(MSE, mS, Printing, Scale)
		{
			m_bSelectable = true;
			m_bToArrow = true;
			// This must run before the points are set, because the bottom exit Y is taken from
			// m_iCellHeightSum.
			SetCellSizeAndLocation();
			m_PFrom[0].X = -1;
			m_PFrom[1].X = Scaled(MSECellConstants.iTilesWidth/2);
			m_PFrom[2].X = -1;
			m_PFrom[0].Y = -1;
			// m_iCellHeightSum is in unscaled units, so it is scaled here just like the width.
			m_PFrom[1].Y = Scaled(m_iCellHeightSum);
			m_PFrom[2].Y = -1;
			m_PTo[0].X = -1;
			m_PTo[1].X = Scaled(MSECellConstants.iTilesWidth/2);
			m_PTo[2].X = -1;
			m_PTo[0].Y = -1;
			m_PTo[1].Y = Scaled(0);
			m_PTo[2].Y = -1;

			// This runs last, because the bitmap size comes from DisplayRectangle, which needs the
			// final m_iCellHeightSum.
			PrepareTileBitmap();

		}

		/// <summary>
		/// Dispose unmanged jpeg image
		/// </summary>
		public override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			// Only the managed path releases the bitmap; the base class is disposed first.
			if (disposing)
			{
				if (m_Bitmap != null)
					m_Bitmap.Dispose();
			}
		}

		/// <summary>
		/// The cells area
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				// The size is kept in unscaled units and scaled on every read, so a change to
				// m_iCellHeightSum shows up at once.
				return Scaled(new Rectangle(0, 0, MSECellConstants.iTilesWidth, m_iCellHeightSum));
			}
		}

		/// <summary>
		/// Prepare the cell of a standard sequence structure element for the end print
		/// </summary>
		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			// When printing, the tile is drawn as vectors onto the page Graphics; on screen the
			// cached bitmap is drawn.
			if (Printing)
			{
				DrawCommonTileRectangle(e.Graphics, AbsoluteBounds);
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
			// The bitmap is the size of the scaled cell, so it can be drawn unscaled at the cell's
			// position.
			m_Bitmap = new Bitmap(DisplayRectangle.Width, DisplayRectangle.Height);
			Graphics G = Graphics.FromImage(m_Bitmap);
			if (Printing)	//Is true while pinting!
			{
				// When printing, drawing units are tenths of a millimetre: Millimeter with
				// PageScale 0.1.
				G.PageUnit = GraphicsUnit.Millimeter;
				G.PageScale = 0.1f;
			}
			DrawCommonTileRectangle(G, DisplayRectangle);
			// The Graphics is freed here, but the bitmap stays alive for later paints.
			G.Dispose();
		}

		/// <summary>
		/// Draw the bitmap in the places area
		/// </summary>
		public void DrawTileBitmap(Graphics G, Bitmap B, Rectangle Rect)
		{
			// Draws without resampling; this works because the bitmap was made at the scaled cell
			// size.
			G.DrawImageUnscaled(B, Rect.X, Rect.Y);
		}

		/// <summary>
		/// Draw the cells hover area
		/// </summary>
		public override void DrawHover(Graphics G)
		{
			DrawCommonTileHover(G, AbsoluteBounds);
		}

		/// <summary>
		/// Draw the cells select area
		/// </summary>
		public override void DrawSelect(Graphics G)
		{
			DrawCommonTileSelect(G, AbsoluteBounds);
		}
		/// <summary>
		/// Draw the cells select area
		/// </summary>
		public override void DrawSelect(Graphics G, Point Position)
		{
			// Draws the selection at a given position with the cell's own size, so a cell can be
			// drawn somewhere other than its bounds.
			DrawCommonTileSelect(G, new Rectangle(Position.X, Position.Y, AbsoluteBounds.Width, AbsoluteBounds.Height));
		}

		/// <summary>
		/// Draw the cells shadow
		/// </summary>
		public override void DrawShadow(Graphics G)
		{
			DrawCommonTileShadow(G, AbsoluteBounds);
		}
		/// <summary>
		/// Draw the cells shadow for a running application
		/// </summary>
		public override void DrawOnlineActive(Graphics G)
		{
			DrawCommonTileOnlineActive(G, AbsoluteBounds);
		}
		/// <summary>
		/// Draw that there is a breakpoint on an active cell
		/// </summary>
		public override void DrawOnlineBreakpointActive(Graphics G)
		{
			DrawCommonTileOnlineBreakpointActive(G, AbsoluteBounds);
		}
		/// <summary>
		/// Draw that there is a breakpoint on a not active cell
		/// </summary>
		public override void DrawOnlineBreakpoint(Graphics G)
		{
			DrawCommonTileOnlineBreakpoint(G, AbsoluteBounds);
		}
	}
}
