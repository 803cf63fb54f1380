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

        public Icon Icon { get; }

        /// <summary>The text inserted when the entry is chosen.</summary>
        public string MainText { get; }

        public string Namespace { get; }

        /// <summary>The text shown in the list.</summary>
        public string DisplayText { get; }

        public string Comment { get; }
    }
}
