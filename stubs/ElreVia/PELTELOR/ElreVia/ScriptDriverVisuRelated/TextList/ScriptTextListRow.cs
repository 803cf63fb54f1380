// Stand-in of the host (IDE core) type ScriptTextListRow: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.TextList
{
    /// <summary>A row of a script text list object; each kind of text list says how its default text is set.</summary>
    public abstract class ScriptTextListRow
    {
        protected ScriptTextListRow(ScriptTextListObject owner, ITextListRow row)
        {
            Owner = owner;
            Row = row;
        }

        protected ScriptTextListObject Owner { get; private set; }

        protected ITextListRow Row { get; private set; }

        /// <summary>Sets the default text of the row; false where the kind of text list does not support it.</summary>
        public abstract bool setdefaulttext(string defaulttext);
    }
}
