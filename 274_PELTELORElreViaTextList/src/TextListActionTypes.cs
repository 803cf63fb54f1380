namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// The global defined actions correspondig to the textlist
    /// </summary>
    public enum TextListActionTypes : uint
    {
        /// <summary>
        /// Adds a row to a text list object
        /// </summary>
        AddTextListRowAction,
        /// <summary>
        /// Removes a row from a text list object
        /// </summary>
        RemoveTextListRowAction,
        /// <summary>
        /// Changes a row from a text list object
        /// </summary>
        ChangeTestListRowAction,
        /// <summary>
        /// Adds or removes a language from a text list object
        /// </summary>
        AddRemoveLanguageAction
    }
}
