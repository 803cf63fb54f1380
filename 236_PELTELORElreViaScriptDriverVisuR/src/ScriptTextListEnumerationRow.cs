using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.TextList
{
    /// <summary>
    /// Provides ScriptTextListEnumerationRow class, represents row entry in ScriptTextList object.
    /// </summary>
    class ScriptTextListEnumerationRow : ScriptTextListRow
    {
        /// <summary>
        /// Creates new instance of ScriptTextListEnumerationRow class.
        /// </summary>
        /// <param name="owner">Script text list object owner.</param>
        public ScriptTextListEnumerationRow(ScriptTextListObject owner, ITextListRow row) 
            : base(owner, row)
        {
        }

        /// <summary>
        /// Sets default text to a text list entry of enumeration type.
        /// </summary>
        /// <param name="defaulttext">Default text.</param>
        /// <returns>Returns false if not supported.</returns>
        public override bool setdefaulttext(string defaulttext)
        {
            // The argument is never read, so null, empty or any other text all give false and
            // leave the row untouched; callers must check the result rather than assume success.
            return false;
        }
    }
}
