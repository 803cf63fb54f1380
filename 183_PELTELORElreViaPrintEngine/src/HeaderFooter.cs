/*
 * Models a header or footer as a table: a grid of cells with per-cell formatting and content, row
 * heights, column width rules and shared edge borders. It also lays the table out into a given
 * width. The Rows and Columns setters grow or shrink four parallel lists together, always at the
 * end, so all resizing has to go through them. Borders live in two grids of Rows+1 by Columns+1
 * entries, so neighbouring cells share one edge object. A spanning cell hides the cells it covers,
 * and IsVisible and CalculateBounds work this out afresh on each call.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.PrintEngine
{
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{917857E2-F87B-4d43-8783-3DFD5291EF03}")]
	public class HeaderFooter : GenericObject2, IHeaderFooter
	{
		/// <summary>
		/// Holds the settings of one cell in _cells. The spans start at 1 and their setters reject
		/// anything below 1, while the Font, Interior and Content setters reject null. The colour,
		/// alignment and font values are persisted through private wrapper properties whose setters
		/// ignore null.
		/// </summary>
		[TypeGuid("{ECC814DD-3846-4198-A0DF-78C3122CF55B}")]
		[StorageVersion("3.3.0.0")]
		public class Cell : GenericObject2 
		{
			/// <summary>
			/// Counts the rows the cell covers, starting at its own row. A span that runs past the
			/// grid edge is accepted here; IsVisible and CalculateBounds clip it later.
			/// </summary>
			public int RowSpanning
			{
				get { return _nRowSpanning; }
				set 
				{ 
					if ( value < 1 )
					{
						throw new ArgumentOutOfRangeException();
					}
					_nRowSpanning = value;
				}
			}

			public int ColumnSpanning
			{
				get { return _nColumnSpanning; }
				set 
				{ 
					if ( value < 1 )
					{
						throw new ArgumentOutOfRangeException();
					}
					_nColumnSpanning = value;
				}
			}

			public Font Font
			{
				get { return _font; }
				set 
				{ 
					if ( value == null )
					{
						throw new ArgumentNullException();
					}
					_font = value;
				}
			}

			/// <summary>
			/// Get/SetForeColor read and write this public field directly, and the private
			/// _ForeColor property wraps it for persistence.
			/// </summary>
			public Color ForeColor = Color.Black;

			public CellInterior Interior
			{
				get { return _interior; }
				set 
				{ 
					if ( value == null )
					{
						throw new ArgumentNullException();
					}
					_interior = value;
				}
			}

			public ICellContent Content
			{
				get { return _content; }
				set 
				{ 
					if ( value == null )
					{
						throw new ArgumentNullException();
					}
					_content = value as CellContent;
				}
			}

			public StringAlignment HorizontalAlignment = StringAlignment.Near;

			public StringAlignment VerticalAlignment = StringAlignment.Center;


			[StorageVersion("3.3.0.0")]
			[DefaultSerialization("RowSpanning")]
			[DefaultDuplication(DuplicationMethod.Shallow)]
			private int _nRowSpanning = 1;

			[DefaultSerialization("ColumnSpanning")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Shallow)]
			private int _nColumnSpanning = 1;

			[DefaultSerialization("Font")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Deep)]
			private SerializableFont _Font
			{
				get { return new SerializableFont( _font ); }
				set { if ( value != null ) _font = value.Font; }
			}

			private Font _font = new Font( FontFamily.GenericSansSerif, 10 );

			[DefaultSerialization("ForeColor")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Deep)]
			private SerializableColor _ForeColor
			{
				get { return new SerializableColor( ForeColor ); }
				set { if ( value != null ) ForeColor = value.Color; }
			}

			[DefaultSerialization("HorizontalAlignment")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Deep)]
			private SerializableStringAlignment _HorizontalAlignment
			{
				get { return new SerializableStringAlignment( HorizontalAlignment ); }
				set { if ( value != null ) HorizontalAlignment = value.StringAlignment; }
			}

			[DefaultSerialization("VerticalAlignment")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Deep)]
			private SerializableStringAlignment _VerticalAlignment
			{
				get { return new SerializableStringAlignment( VerticalAlignment ); }
				set { if ( value != null ) VerticalAlignment = value.StringAlignment; }
			}

			/// <summary>
			/// This value is stored and returned as given; nothing in this class interprets it.
			/// </summary>
			[DefaultSerialization("Orientation")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Shallow)]
			public int Orientation;

			[DefaultSerialization("WrapLines")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Shallow)]
			public bool WrapLines;

			[DefaultSerialization("ClipText")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Shallow)]
			public bool ClipText;

			[DefaultSerialization("Interior")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Deep)]
			private CellInterior _interior = new CellInterior();

			[DefaultSerialization("Content")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Deep)]
			private CellContent _content = new TextCellContent( String.Empty );
		}

		#region IHeaderFooter Members

		/// <summary>
		/// The row count is the size of _rows. Growing adds, for each new row, a height, a row of
		/// Columns cells, and one horizontal and one vertical border row of Columns+1 entries.
		/// Shrinking drops the last entry of all four lists. Example: going from 0 rows with 2
		/// columns to 1 row adds 2 cells, and each border grid becomes 2 rows of 3.
		/// </summary>
		public int Rows
		{
			get
			{
				return _rows.Count;
			}
			set
			{
				if ( value < 0 )
				{
					throw new ArgumentOutOfRangeException();
				}
				int nDelta = value - Rows;
				if ( nDelta < 0 )
				{
					for ( int i = 0 ; i < -nDelta ; ++i )
					{
						_rows.RemoveAt( _rows.Count - 1 );
						_cells.RemoveAt( _cells.Count - 1 );
						_horizontalBorders.RemoveAt( _horizontalBorders.Count - 1 );
						_verticalBorders.RemoveAt( _verticalBorders.Count - 1 );
					}
				}
				else if ( nDelta > 0 )
				{
					for ( int i = 0 ; i < nDelta ; ++i )
					{
						// A newly added row gets a default height of 100.
						_rows.Add( 100 );

						ArrayList columns = new ArrayList();

						ArrayList h = new ArrayList();
						ArrayList v = new ArrayList();

						for ( int j = 0 ; j < Columns ; ++j )
						{
							columns.Add( new Cell() );
							h.Add( new CellBorder() );
							v.Add( new CellBorder() );
						}
						_cells.Add( columns );
						// The extra entry after the loop gives each border row one more entry than
						// there are cells, which covers the right or bottom outer edge.
						h.Add( new CellBorder() );
						v.Add( new CellBorder() );

						_horizontalBorders.Add( h );
						_verticalBorders.Add( v );
					}
				}
			}
		}

		/// <summary>
		/// Growing adds a greedy width rule, then adds one cell to every cell row and one border to
		/// every border row. Shrinking drops the last item of each. Border rows started with one
		/// extra entry, so they keep Columns+1 entries throughout.
		/// </summary>
		public int Columns
		{
			get
			{
				return _columns.Count;
			}
			set
			{
				if ( value < 0 )
				{
					throw new ArgumentOutOfRangeException();
				}
				int nDelta = value - Columns;
				if ( nDelta < 0 )
				{
					for ( int i = 0 ; i < -nDelta ; ++i )
					{
						_columns.RemoveAt( _columns.Count - 1 );
						foreach ( ArrayList row in _cells )
						{
							row.RemoveAt( row.Count - 1 );
						}
						foreach ( ArrayList row in _horizontalBorders )
						{
							row.RemoveAt( row.Count - 1 );
						}
						foreach ( ArrayList row in _verticalBorders )
						{
							row.RemoveAt( row.Count - 1 );
						}
					}
				}
				else if ( nDelta > 0 )
				{
					for ( int i = 0 ; i < nDelta ; ++i )
					{
						// A new column defaults to greedy, so it shares the leftover width in
						// CalculateColumnWidths.
						_columns.Add( new GreedyColumnWidth() );
						foreach ( ArrayList row in _cells )
						{
							row.Add( new Cell() );
						}
						foreach ( ArrayList row in _horizontalBorders )
						{
							row.Add( new CellBorder() );
						}
						foreach ( ArrayList row in _verticalBorders )
						{
							row.Add( new CellBorder() );
						}
					}
				}
			}
		}

		/// <summary>
		/// The per-cell accessors below all go through GetCell, so an index out of range throws
		/// from the ArrayList indexer instead of being checked here.
		/// </summary>
		public StringAlignment GetHorizontalAlignment(int nRow, int nColumn)
		{
			return GetCell( nRow, nColumn ).HorizontalAlignment;
		}

		public void SetHorizontalAlignment(int nRow, int nColumn, StringAlignment alignment)
		{
			GetCell( nRow, nColumn ).HorizontalAlignment = alignment;
		}

		public StringAlignment GetVerticalAlignment(int nRow, int nColumn)
		{
			return GetCell( nRow, nColumn ).VerticalAlignment;
		}

		public void SetVerticalAlignment(int nRow, int nColumn, StringAlignment alignment)
		{
			GetCell( nRow, nColumn ).VerticalAlignment = alignment;
		}

		public int GetOrientation(int nRow, int nColumn)
		{
			return GetCell( nRow, nColumn ).Orientation;
		}

		public void SetOrientation(int nRow, int nColumn, int nOrientation)
		{
			GetCell( nRow, nColumn ).Orientation = nOrientation;
		}

		public int GetRowSpanning(int nRow, int nColumn)
		{
			return GetCell( nRow, nColumn ).RowSpanning;
		}

		public void SetRowSpanning(int nRow, int nColumn, int nSpanning)
		{
			GetCell( nRow, nColumn ).RowSpanning = nSpanning;
		}

		public int GetColumnSpanning(int nRow, int nColumn)
		{
			return GetCell( nRow, nColumn ).ColumnSpanning;
		}

		public void SetColumnSpanning(int nRow, int nColumn, int nSpanning)
		{
			GetCell( nRow, nColumn ).ColumnSpanning = nSpanning;
		}

		public IColumnWidth GetColumnWidth(int nColumn)
		{
			return (ColumnWidth) _columns[nColumn];
		}

		/// <summary>
		/// This replaces the rule of an existing column and leaves the column count unchanged; null
		/// is rejected.
		/// </summary>
		public void SetColumnWidth(int nColumn, IColumnWidth width)
		{
			if ( width == null )
			{
				throw new ArgumentNullException( "width" );
			}
			_columns[nColumn] = width;
		}

		/// <summary>
		/// Heights are stored boxed in _rows and unboxed here.
		/// </summary>
		public int GetRowHeight(int nRow)
		{
			return (int) _rows[nRow];
		}

		public void SetRowHeight(int nRow, int nHeight)
		{
			// Zero and negative heights are rejected, so every row adds a positive amount to the
			// row offsets and to CalculateTotalHeight.
			if ( nHeight <= 0 )
			{
				throw new ArgumentOutOfRangeException( "nHeight" );
			}
			_rows[nRow] = nHeight;
		}

		public Font GetFont(int nRow, int nColumn)
		{
			return GetCell( nRow, nColumn ).Font;
		}

		public void SetFont(int nRow, int nColumn, Font font)
		{
			GetCell( nRow, nColumn ).Font = font;
		}

		public Color GetForeColor(int nRow, int nColumn)
		{
			return GetCell( nRow, nColumn ).ForeColor;
		}

		public void SetForeColor(int nRow, int nColumn, Color color)
		{
			GetCell( nRow, nColumn ).ForeColor = color;
		}

		/// <summary>
		/// A cell's left edge is vertical border [row][column], which is also the right edge of a
		/// one-column cell to its left, so setting one changes the other.
		/// </summary>
		public ICellBorder GetLeftBorder(int nRow, int nColumn)
		{
			return GetVerticalBorder( nRow, nColumn );
		}

		public void SetLeftBorder(int nRow, int nColumn, ICellBorder border)
		{
			SetVerticalBorder( nRow, nColumn, border );
		}

		/// <summary>
		/// A cell's top edge is horizontal border [row][column], which is shared with the bottom
		/// edge of a one-row cell directly above.
		/// </summary>
		public ICellBorder GetTopBorder(int nRow, int nColumn)
		{
			return GetHorizontalBorder( nRow, nColumn );
		}

		public void SetTopBorder(int nRow, int nColumn, ICellBorder border)
		{
			SetHorizontalBorder( nRow, nColumn, border );
		}

		/// <summary>
		/// The right edge sits at column index nColumn plus the span, clamped to Columns, which is
		/// the outermost border entry. Example: in a 3-column grid, a cell at column 1 with span 2
		/// uses index 3, and with span 5 the sum of 6 is clamped to 3.
		/// </summary>
		public ICellBorder GetRightBorder(int nRow, int nColumn)
		{
			Cell cell = GetCell( nRow, nColumn );
			nColumn += cell.ColumnSpanning;
			if ( nColumn > Columns )
			{
				nColumn = Columns;
			}
			return GetVerticalBorder( nRow, nColumn );
		}

		public void SetRightBorder(int nRow, int nColumn, ICellBorder border)
		{
			Cell cell = GetCell( nRow, nColumn );
			nColumn += cell.ColumnSpanning;
			if ( nColumn > Columns )
			{
				nColumn = Columns;
			}
			SetVerticalBorder( nRow, nColumn, border );
		}

		/// <summary>
		/// The bottom edge sits at row index nRow plus the row span, clamped to Rows. That index is
		/// valid because the border grids hold Rows+1 rows.
		/// </summary>
		public ICellBorder GetBottomBorder(int nRow, int nColumn)
		{
			Cell cell = GetCell( nRow, nColumn );
			nRow += cell.RowSpanning;
			if ( nRow > Rows )
			{
				nRow = Rows;
			}
			return GetHorizontalBorder( nRow, nColumn );
		}

		public void SetBottomBorder(int nRow, int nColumn, ICellBorder border)
		{
			Cell cell = GetCell( nRow, nColumn );
			nRow += cell.RowSpanning;
			if ( nRow > Rows )
			{
				nRow = Rows;
			}
			SetHorizontalBorder( nRow, nColumn, border );
		}

		public ICellInterior GetInterior(int nRow, int nColumn)
		{			
			return GetCell( nRow, nColumn ).Interior;
		}

		public void SetInterior(int nRow, int nColumn, ICellInterior interior)
		{
			GetCell( nRow, nColumn ).Interior = interior as CellInterior;
		}

		public bool GetWrapLines(int nRow, int nColumn)
		{
			return GetCell( nRow, nColumn ).WrapLines;
		}

		public void SetWrapLines(int nRow, int nColumn, bool bWrapLines)
		{
			GetCell( nRow, nColumn ).WrapLines = bWrapLines;
		}

		public bool GetClipText(int nRow, int nColumn)
		{
			return GetCell( nRow, nColumn ).ClipText;
		}

		public void SetClipText(int nRow, int nColumn, bool bClipText)
		{
			GetCell( nRow, nColumn ).ClipText = bClipText;
		}

		public ICellContent GetContent(int nRow, int nColumn)
		{
			return GetCell( nRow, nColumn ).Content;
		}

		public void SetContent(int nRow, int nColumn, ICellContent content)
		{
			GetCell( nRow, nColumn ).Content = content;
		}

		/// <summary>
		/// Absolute rules keep their width, relative rules take Width thousandths of nWidth with
		/// integer truncation, and every other rule is marked greedy. The space left after the
		/// fixed columns is split evenly among the greedy ones and never goes below zero. Example:
		/// nWidth 2000 with absolute 300, relative 250 and two greedy columns gives 300, 500, 600
		/// and 600.
		/// </summary>
		public int[] CalculateColumnWidths(int nWidth)
		{
			if ( nWidth <= 0 )
			{
				throw new ArgumentOutOfRangeException( "nWidth" );
			}

			int[] nColumnWidths = new int[ Columns ];

			int nTotalWidth = 0;
			int nGreedyColumns = 0;
			for ( int i = 0 ; i < Columns ; ++i )
			{
				IColumnWidth width = GetColumnWidth( i );
				Debug.Assert( width != null );
				if ( width is AbsoluteColumnWidth )
				{
					nColumnWidths[i] = ((AbsoluteColumnWidth) width).Width;
					nTotalWidth += nColumnWidths[i];
				}
				else if ( width is RelativeColumnWidth )
				{
					nColumnWidths[i] = ((RelativeColumnWidth) width).Width * nWidth / 1000;
					nTotalWidth += nColumnWidths[i];
				}
				else
				{
					// -1 marks a greedy column for the second pass below.
					nColumnWidths[i] = -1;
					++ nGreedyColumns;
				}
			}

			if ( nGreedyColumns > 0 )
			{
				// Integer division drops the remainder, so 1001 left over for two greedy columns
				// gives 500 each and leaves one unit unused. A negative remainder, when the fixed
				// columns exceed nWidth, becomes zero.
				int nGreedyColumnWidth = (nWidth - nTotalWidth) / nGreedyColumns;
				if ( nGreedyColumnWidth < 0 )
				{
					nGreedyColumnWidth = 0;
				}

				for ( int i = 0 ; i < Columns ; ++i )
				{
					if ( nColumnWidths[i] < 0 )
					{
						nColumnWidths[i] = nGreedyColumnWidth;
					}
				}
			}

			return nColumnWidths;
		}

		/// <summary>
		/// Adds up all row heights, giving 0 for a table with no rows.
		/// </summary>
		public int CalculateTotalHeight()
		{
			int nTotalHeight = 0;
			for ( int i  = 0 ; i < Rows ; ++i )
			{
				nTotalHeight += GetRowHeight( i );
			}
			return nTotalHeight;
		}

		/// <summary>
		/// Recomputes every column width just to place a single cell; the array overload takes
		/// widths computed once.
		/// </summary>
		public Rectangle CalculateBounds(int nRow, int nColumn, int nWidth)
		{
			int[] width = CalculateColumnWidths( nWidth );
			return CalculateBounds( nRow, nColumn, width );
		}

		/// <summary>
		/// A covered cell gets Rectangle.Empty. For a visible cell, x and y sum the widths and
		/// heights before it, and width and height add the columns and rows inside its span,
		/// skipping any past the grid edge. Example: with widths {100, 200, 300}, a cell at column
		/// 1 spanning 3 gets x 100 and width 500.
		/// </summary>
		public Rectangle CalculateBounds(int nRow, int nColumn, int[] columnWidths)
		{
			if ( columnWidths == null )
			{
				throw new ArgumentNullException( "columnWidths" );
			}

			if ( IsVisible( nRow, nColumn ) )
			{
				int x = 0, y = 0, width = 0, height = 0;

				for ( int i = 0 ; i < nRow ; ++i )
				{
					y += GetRowHeight( i );
				}

				for ( int i = 0 ; i < nColumn ; ++i )
				{
					x += columnWidths[i];
				}

				for ( int i = nRow ; i < nRow + GetRowSpanning( nRow, nColumn ) ; ++i )
				{
					if ( i < Rows )
					{
						height += GetRowHeight( i );
					}
				}

				for ( int i = nColumn ; i < nColumn + GetColumnSpanning( nRow, nColumn ) ; ++i )
				{
					if ( i < Columns )
					{
						width += columnWidths[i];
					}
				}

				return new Rectangle( x, y, width, height );
			}
			else
			{
				return Rectangle.Empty;
			}
		}

		/// <summary>
		/// Rebuilds a full visibility map on every call. Every position starts visible, then cells
		/// are scanned row by row, left to right, and each cell still visible hides every other
		/// position inside its span, clipped to the grid. An already hidden cell hides nothing, so
		/// the first cell in scan order claims an overlap. Example: (0,0) with column span 2 hides
		/// (0,1), and any span set on (0,1) is then ignored.
		/// </summary>
		public bool IsVisible(int nRow, int nColumn)
		{
			bool[,] result = new bool[ Rows, Columns ];

			for ( int i = 0 ; i < Rows ; ++i )
			{
				for ( int j = 0 ; j < Columns ; ++j )
				{
					result[i, j] = true;
				}
			}

			for ( int i = 0 ; i < Rows ; ++i )
			{
				for ( int j = 0 ; j < Columns ; ++j )
				{
					if ( result[i, j] )
					{
						int nRowSpanning = GetRowSpanning( i, j );
						int nColumnSpanning = GetColumnSpanning( i, j );

						for ( int m = i ; m < i + nRowSpanning ; ++m )
						{
							for ( int n = j ; n < j + nColumnSpanning ; ++n )
							{
								if ( m != i || n != j )
								{
									if ( m < Rows && n < Columns )
									{
										result[m, n] = false;
									}
								}
							}
						}
					}
				}
			}

			// Indexes outside the grid throw IndexOutOfRangeException from the array.
			return result[nRow, nColumn];
		}
		#endregion

		#region Privat members

		/// <summary>
		/// Holds one boxed int height per row; its Count is what Rows returns.
		/// </summary>
		[DefaultSerialization("Rows")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ArrayList _rows = new ArrayList();

		/// <summary>
		/// Holds one width rule per column; its Count is what Columns returns.
		/// </summary>
		[DefaultSerialization("Columns")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ArrayList _columns = new ArrayList();

		/// <summary>
		/// Holds one ArrayList of Cell objects per row, each with Columns entries.
		/// </summary>
		[DefaultSerialization("Cells")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ArrayList _cells = new ArrayList();

		/// <summary>
		/// Entry [r][c] is the line above row r in column c, and the grid has Rows+1 lists of
		/// Columns+1 borders. It starts with a single border, so the empty grid already has the
		/// extra row and column that the resize code keeps.
		/// </summary>
		[DefaultSerialization("HorizontalBorders")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ArrayList _horizontalBorders = new ArrayList(
			new ArrayList[]{ new ArrayList( new CellBorder[]{ new CellBorder() } ) }
		);

		/// <summary>
		/// Entry [r][c] is the line left of column c in row r, and entry [r][Columns] is the right
		/// outer edge. The grid has the same Rows+1 by Columns+1 shape as the horizontal borders.
		/// </summary>
		[DefaultSerialization("VerticalBorders")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ArrayList _verticalBorders = new ArrayList(
			new ArrayList[]{ new ArrayList( new CellBorder[]{ new CellBorder() } ) }
		);

		/// <summary>
		/// Looks up the row first, then the column; the casts rely on the lists holding the types
		/// the resize code inserts.
		/// </summary>
		private Cell GetCell( int nRow, int nColumn )
		{
			return (Cell) ((ArrayList) _cells[nRow])[nColumn];
		}

		private CellBorder GetVerticalBorder( int nRow, int nColumn )
		{
			return (CellBorder) ((ArrayList) _verticalBorders[nRow])[nColumn];
		}

		private CellBorder GetHorizontalBorder( int nRow, int nColumn )
		{
			return (CellBorder) ((ArrayList) _horizontalBorders[nRow])[nColumn];
		}

		/// <summary>
		/// Stores the border object itself, so passing the same instance for several edges makes
		/// them all share it.
		/// </summary>
		private void SetVerticalBorder( int nRow, int nColumn, ICellBorder border )
		{
			if ( border == null )
			{
				throw new ArgumentNullException( "border" );
			}
			((ArrayList) _verticalBorders[nRow])[nColumn] = border;
		}

		private void SetHorizontalBorder( int nRow, int nColumn, ICellBorder border )
		{
			if ( border == null )
			{
				throw new ArgumentNullException( "border" );
			}
			((ArrayList) _horizontalBorders[nRow])[nColumn] = border;
		}
		#endregion

		/// <summary>
		/// These factory methods let callers create the concrete rule, border, interior and content
		/// types through their interfaces. Each forwards its arguments to a constructor whose
		/// checks still apply, such as negative widths or null text throwing.
		/// </summary>
		public IAbsoluteColumnWidth CreateAbsoluteColumnWidth(int width)
		{
			return new AbsoluteColumnWidth( width );
		}

		public IRelativeColumnWidth CreateRelativeColumnWidth(int width)
		{
			return new RelativeColumnWidth( width );
		}

		public IGreedyColumnWidth CreateGreedyColumnWidth()
		{
			return new GreedyColumnWidth();
		}

		public ICellBorder CreateCellBorder(bool draw, float thickness, Color color)
		{
			return new CellBorder( draw, thickness, color );
		}

		public ICellInterior CreateCellInterior(bool draw, Color color)
		{
			return new CellInterior( draw, color );
		}

		public ITextCellContent CreateTextContent(string text)
		{
			return new TextCellContent( text );
		}

		public IPictureCellContent CreatePictureContent(byte[] imageData)
		{
			return new PictureCellContent( imageData );
		}
	}
}
