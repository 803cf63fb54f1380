// Stand-in of the host (IDE core) type IHeaderFooter: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>The table of cells printed as the header, the footer or the title page of a printout.</summary>
    public interface IHeaderFooter
    {
        int Rows { get; set; }

        int Columns { get; set; }

        IColumnWidth GetColumnWidth(int nColumn);

        void SetColumnWidth(int nColumn, IColumnWidth width);

        /// <summary>The height of the row in tenths of a millimetre.</summary>
        int GetRowHeight(int nRow);

        void SetRowHeight(int nRow, int nHeight);

        ICellContent GetContent(int nRow, int nColumn);

        void SetContent(int nRow, int nColumn, ICellContent content);

        Font GetFont(int nRow, int nColumn);

        void SetFont(int nRow, int nColumn, Font font);

        ICellBorder GetLeftBorder(int nRow, int nColumn);

        void SetLeftBorder(int nRow, int nColumn, ICellBorder border);

        ICellBorder GetTopBorder(int nRow, int nColumn);

        void SetTopBorder(int nRow, int nColumn, ICellBorder border);

        ICellBorder GetRightBorder(int nRow, int nColumn);

        void SetRightBorder(int nRow, int nColumn, ICellBorder border);

        ICellBorder GetBottomBorder(int nRow, int nColumn);

        void SetBottomBorder(int nRow, int nColumn, ICellBorder border);

        ICellInterior GetInterior(int nRow, int nColumn);

        void SetInterior(int nRow, int nColumn, ICellInterior interior);

        IAbsoluteColumnWidth CreateAbsoluteColumnWidth(int width);

        IRelativeColumnWidth CreateRelativeColumnWidth(int width);

        IGreedyColumnWidth CreateGreedyColumnWidth();

        ICellBorder CreateCellBorder(bool draw, float thickness, Color color);

        ICellInterior CreateCellInterior(bool draw, Color color);

        ITextCellContent CreateTextContent(string text);
    }
}
