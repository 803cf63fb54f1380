namespace PELTELOR.ElreVia.CNCEditor {

    /// <summary>Event on changes in a table node.</summary>
    /// <param name="iNr">Entry number.</param>
    /// <param name="node">The table node.</param>
    /// <param name="teOld">Old value.</param>
    internal delegate void NodeChangeEvent(int iNr, TableNode node, ITableElem teOld);

}
