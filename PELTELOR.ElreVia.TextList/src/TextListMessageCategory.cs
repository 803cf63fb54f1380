// Written for this build: the message category of the text list plug-in (not shipped with 274).
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>The "Text list" page of the message view; every instance is the same category.</summary>
    [TypeGuid("{0DEE55A4-3319-4A6C-90CF-3E2391EB490B}")]
    public class TextListMessageCategory : IMessageCategory
    {
        public string Text
        {
            get { return "Text list"; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public override bool Equals(object obj)
        {
            return obj is TextListMessageCategory;
        }

        public override int GetHashCode()
        {
            return typeof(TextListMessageCategory).GetHashCode();
        }
    }
}
