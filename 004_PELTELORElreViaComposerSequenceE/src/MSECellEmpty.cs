using System;
using PELTELOR.ElreVia.Composer;
using System.Drawing;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
	/// <summary>
	/// Implements a SequenceStep that acts as a Placeholder. 
	/// Always present in the Sequence, used to interconnect other steps.
	/// </summary>
	internal class MSECellEmpty : MSECell
	{
		/// <summary>
		/// Points at the top of the connector.
		/// </summary>
		public Point[] m_PFrom = new Point[3];
		/// <summary>
		/// Points at the bottom of the connector.
		/// </summary>
		public Point[] m_PTo = new Point[3];

		/// <summary>
		/// Constructor. Initializes connector lines.
		/// </summary>
		/// <param name="MSE">Mother ModuleStepEditor.</param>
		/// <param name="mS">Mother Sequence Step.</param>
        public MSECellEmpty(IModuleStepEditor MSE, ISequenceStep mS, bool Printing, float Scale)
            : base(MSE, mS, Printing, Scale)
		{
			// Always selectable so the user can pick a placeholder, but it never draws an arrow
			// into the next step.
			m_bSelectable = true;
			m_bToArrow = false;

            // Must run before the connector points are set, since they are derived from
            // m_iCellHeightSum, which this call computes.
            SetCellSizeAndLocation();

			// Both connector ends collapse to the centre of the cell, so lines drawn from PFrom
			// and PTo meet in the middle. For example, with a tile width of 40 and a height sum of
			// 30, every point is at (20, 15) before scaling.
			int iVertLine = m_iCellHeightSum / 2;
			int iCenterX = MSECellConstants.iTilesWidth / 2;
			m_PFrom[0].X = Scaled(iCenterX);
			m_PFrom[1].X = Scaled(iCenterX);
			m_PFrom[2].X = Scaled(iCenterX);
			m_PFrom[0].Y = Scaled(iVertLine);
			m_PFrom[1].Y = Scaled(iVertLine);
			m_PFrom[2].Y = Scaled(iVertLine);

			// The three points are identical, so a connector drawn through them is a single point
			// at the cell centre, not a bent line.
			m_PTo[0].X   = Scaled(iCenterX);
			m_PTo[1].X   = Scaled(iCenterX);
			m_PTo[2].X   = Scaled(iCenterX);
			m_PTo[0].Y   = Scaled(iVertLine);
			m_PTo[1].Y   = Scaled(iVertLine);
			m_PTo[2].Y   = Scaled(iVertLine);
		}

        /// <summary>
        /// Returns the constant rectangle for the MSECellEmpty
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get 
            {
                // The size follows only the tile width and the height sum, never the content, so
                // every placeholder with the same height sum is equally large.
                return Scaled(
                    new System.Drawing.Rectangle(0, 0,
                        MSECellConstants.iTilesWidth, m_iCellHeightSum));
            }
        }

        /// <summary>
        /// Returns Location of Points at top of Connector for Printing
        /// </summary>
        public override Point[] PFrom
        {
            get { return m_PFrom; }
        }

        /// <summary>
        /// Returns Location of Points at bottom of Connector for Printing
        /// </summary>
        public override Point[] PTo
        {
            get { return m_PTo; }
        }

		/// <summary>
		/// Initialize a cell displaying the module parameters of this step.
		/// </summary>
		public override int InitTitleParameters() {

            // The resolved instance object is not used below. The title comes straight from the
            // sequence instance name.
            IModuleInstanceObject mMIOWrapper 
                = OH.Resolve<IModuleInstanceObject>(
                Common.PrimaryProject().Handle,
                m_Sequence.Instance.InstanceGuid);

			// The instance name is written vertically, just right of the cell centre, and starts
			// one tile spacing above the cell. Its height budget of 20 + 2 * iTileVSpace covers
			// that spacing above and below the 20 units of text.
			MSETextCell textCell = new MSEVerticalTextCell(
				m_Sequence.Instance.InstanceName, 
				m_Sequence, this, 
				new System.Drawing.Point(
					Scaled(MSECellConstants.iTilesWidth)/(Int32)2 + 3, 
					(Int32)Scaled(-MSECellConstants.iTileVSpace)),
				(Int32)(20 + 2*MSECellConstants.iTileVSpace));

			// The title becomes a child cell, so it is laid out and painted together with this
			// placeholder.
			this.Cells.Add(textCell);
			// The caller gets the scaled title height, 20 units, even though the vertical text
			// cell may be taller.
			return Scaled(20);
		}

		/// <summary>
		/// An Empty-Cell is neither a branch nor a parallel.
		/// </summary>
		/// <returns>False</returns>
		public override bool IsBranch() { return false; }
		/// <summary>
		/// A placeholder is also never a parallel.
		/// </summary>
		public override bool IsParallel() { return false; }

		/// <summary>
		/// Default Rendering function. hover
		/// </summary>
		/// <param name="G">Graphics to paint on.</param>
		public override void DrawHover(Graphics G)
		{
			// The triangle has its base on the top edge and spans half the tile width, starting a
			// quarter of the way in. Its tip sits at the bottom edge at x = width, which equals
			// the centre only while iTilesWidth/2 scales to exactly twice iTilesWidth/4. For
			// example, with a tile width of 40, the base runs from 10 to 30 and the tip is at 20.
			int width = Scaled(MSECellConstants.iTilesWidth/2);
			int left = Scaled(MSECellConstants.iTilesWidth/4);
			using ( Brush brush = new SolidBrush(MSECellConstants.ColorHover) )
			{
			    MSEDrawHelpers.FillTriangle(G, brush,
				    AbsoluteBounds.X + left,
				    AbsoluteBounds.Y,
				    AbsoluteBounds.X + left + width,
				    AbsoluteBounds.Y,
				    AbsoluteBounds.X + width,
				    AbsoluteBounds.Y + Size.Height);
            }
        }

        /// <summary>
        /// Renders the Cell in its selected state. 
        /// </summary>
        /// <param name="G">Graphics to paint on.</param>
        /// <param name="Position">Point position to start painting there</param>
        public override void DrawSelect(Graphics G, Point Position)
        {
            // The triangle is the same as in DrawHover, but it is placed relative to the given
            // Position instead of AbsoluteBounds, so it can be painted at any location.
            int width = Scaled(MSECellConstants.iTilesWidth / 2);
            int left = Scaled(MSECellConstants.iTilesWidth / 4);
            using (Brush brush = new SolidBrush(MSECellConstants.ColorSelect))
            {
                MSEDrawHelpers.FillTriangle(G, brush,
                    Position.X + left,
                    Position.Y,
                    Position.X + left + width,
                    Position.Y,
                    Position.X + width,
                    Position.Y + Size.Height);
            }
        }

        /// <summary>
        /// Renders the Cell in its selected state. 
        /// </summary>
        /// <param name="G">Graphics to paint on.</param>
		public override void DrawSelect(Graphics G)
		{
			int width = Scaled(MSECellConstants.iTilesWidth / 2);
			int left = Scaled(MSECellConstants.iTilesWidth / 4);
			using ( Brush brush = new SolidBrush(MSECellConstants.ColorSelect) )
			{
				MSEDrawHelpers.FillTriangle(G, brush,
					AbsoluteBounds.X + left,
					AbsoluteBounds.Y,
					AbsoluteBounds.X + left + width,
					AbsoluteBounds.Y,
					AbsoluteBounds.X + width,
					AbsoluteBounds.Y + Size.Height);
			}
		}

		/// <summary>
		/// Renders the shadow of this cell, in order to display feedback while dragging.
		/// </summary>
		/// <param name="G">Graphics to paint on.</param>
		public override void DrawShadow(Graphics G)
		{
		}
        


		/// <summary>
		/// Renders this cell in its Online-Marker-is-Here state.
		/// </summary>
		/// <param name="G">Graphics to paint on.</param>
		public override void DrawOnlineActive(Graphics G)
		{
		    int width = Scaled(MSECellConstants.iTilesWidth/2);
		    int left = Scaled(MSECellConstants.iTilesWidth/4);
		    using (Brush brush = new SolidBrush(MSECellConstants.ColorOnlineActive))
		    {
		        MSEDrawHelpers.FillTriangle(G, brush,
		                                    AbsoluteBounds.X + left,
		                                    AbsoluteBounds.Y,
		                                    AbsoluteBounds.X + left + width,
		                                    AbsoluteBounds.Y,
		                                    AbsoluteBounds.X + width,
		                                    AbsoluteBounds.Y + Size.Height);
		    }
		}

	    /// <summary>
		/// Renders this cell in its Online-Breakpoint-Shows=marked state.
		/// </summary>
		/// <param name="G">Graphics to paint on.</param>
		public override void DrawOnlineBreakpointActive(Graphics G)
		{
			int width = Scaled(MSECellConstants.iTilesWidth/2);
			int left = Scaled(MSECellConstants.iTilesWidth/4);
			using ( Brush brush = new SolidBrush(MSECellConstants.ColorOnlineBreakpointActive) ) {
				MSEDrawHelpers.FillTriangle(G, brush,
					AbsoluteBounds.X + left,
					AbsoluteBounds.Y,
					AbsoluteBounds.X + left + width,
					AbsoluteBounds.Y,
					AbsoluteBounds.X + width,
					AbsoluteBounds.Y + Size.Height);
			}
		}

		/// <summary>
		/// Renders this cell in its has-got-a-breakpoint-on-it state.
		/// </summary>
		/// <param name="G">Graphics to paint on.</param>
		public override void DrawOnlineBreakpoint(Graphics G)
		{
			int width = Scaled(MSECellConstants.iTilesWidth/2);
			int left = Scaled(MSECellConstants.iTilesWidth/4);
			// This state is only outlined, drawn with a 3-pixel pen in the online-active colour,
			// so it stays distinguishable from the filled active states.
			using (Pen pen = new Pen(MSECellConstants.ColorOnlineActive,3.0f))
			{				
				MSEDrawHelpers.DrawTriangle(G, pen, 
					AbsoluteBounds.X + left,
					AbsoluteBounds.Y,
					AbsoluteBounds.X + left + width,
					AbsoluteBounds.Y,
					AbsoluteBounds.X + width,
					AbsoluteBounds.Y + Size.Height);
			}
		}

	 }
}
