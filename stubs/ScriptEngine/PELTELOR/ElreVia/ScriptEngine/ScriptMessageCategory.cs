// Stand-in of the host's script engine plug-in (type ScriptMessageCategory): a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>
    /// The category of the messages that scripts write (the launcher prints its Script messages as plain text).
    /// Every instance is the same category.
    /// </summary>
    [TypeGuid("{194B48A9-AB51-43ae-B9A9-51D3EDAADDF3}")]
    public class ScriptMessageCategory : IMessageCategory
    {
        public string Text => "Script";

        public Icon Icon => null;

        public override bool Equals(object obj) => obj is ScriptMessageCategory;

        public override int GetHashCode() => typeof(ScriptMessageCategory).GetHashCode();
    }
}
