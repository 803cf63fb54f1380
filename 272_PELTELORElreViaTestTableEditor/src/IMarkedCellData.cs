namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>
    /// Interface for the marked items of the cells.
    /// </summary>
    internal interface IMarkedCellData : ICellData
    {
        #region Public properties

        /// <summary>
        /// Gets if the cell is marked.
        /// </summary>
        bool IsMarked { get; }
        #endregion
    }
}
