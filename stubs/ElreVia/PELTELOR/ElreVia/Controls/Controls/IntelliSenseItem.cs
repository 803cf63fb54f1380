// Stand-in of the host (IDE core) type IntelliSenseItem: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>An entry of the completion list of the text editor.</summary>
    public class IntelliSenseItem
    {
        public IntelliSenseItem(Icon icon, string stMainText, string stComment)
            : this(icon, stMainText, null, stMainText, stComment)
        {
        }

        public IntelliSenseItem(Icon icon, string stMainText, string stNamespace, string stDisplayText, string stComment)
        {
            Icon = icon;
            MainText = stMainText;
            Namespace = stNamespace;
            DisplayText = stDisplayText;
            Comment = stComment;
        }

        /// <summary>An entry that inserts <paramref name="stInsertionText"/> (e.g. a statement template) instead of its main text.</summary>
        public IntelliSenseItem(Icon icon, string stMainText, string stDecorationText, string stInsertionText, string stDescription, string[] filterScope)
            : this(icon, stMainText, null, stMainText, stDescription)
        {
            _stInsertionText = stInsertionText;
        }

        readonly string _stInsertionText;

        /// <summary>The text inserted when the entry is chosen: the main text unless the entry was made with its own.</summary>
        public string InsertionText
        {
            get { return _stInsertionText ?? MainText; }
        }

        public Icon Icon { get; }

        /// <summary>The text inserted when the entry is chosen.</summary>
        public string MainText { get; }

        public string Namespace { get; }

        /// <summary>The text shown in the list.</summary>
        public string DisplayText { get; }

        public string Comment { get; }
    }
}
