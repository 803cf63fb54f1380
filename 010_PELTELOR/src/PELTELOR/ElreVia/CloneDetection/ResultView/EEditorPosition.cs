namespace PELTELOR.ElreVia.CloneDetection.ResultView
{
    /// <summary>
    /// Allows access to various positions of the code editors
    /// </summary>
    public enum EEditorPosition
    {
        /// <summary>
        /// Undefined Editor.
        /// </summary>
        Undefined,

        /// <summary>
        /// This is the editor pane that displays the clone containing object
        /// (left pane next to the mass table entries)
        /// </summary>
        Mass,

        /// <summary>
        /// This is the editor pane that displays the clone containing object
        /// (left pane next to the filter formula text field)
        /// </summary>
        Filter,

        /// <summary>
        /// Panes for side-by-side comparison of selected clones. Left and Right are the two
        /// compared panes.
        /// </summary>
        CompareClones,
        ComparisonLeft,
        ComparisonRight
   }
}
