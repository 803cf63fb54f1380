// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ComposerMessageCategory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The message category of the composer's messages (every instance is the same category).</summary>
    [TypeGuid("{D5A03E8B-6F12-4C49-A7B1-93E2F40C8D66}")]
    public class ComposerMessageCategory : IMessageCategory
    {
        public string Text
        {
            get { return "Application Composer"; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public override bool Equals(object obj)
        {
            return obj is ComposerMessageCategory;
        }

        public override int GetHashCode()
        {
            return typeof(ComposerMessageCategory).GetHashCode();
        }
    }
}
