// Missing code of part 146 (not shipped): the message category of the library documentation, written for this build from its callers.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The messages of the library documentation creation (shown with the library manager's icon).</summary>
    [TypeGuid("{3E9C52A1-7D04-4B6F-8A13-C5E2F0D9B471}")]
    internal class LibDocMessageCategory : IMessageCategory
    {
        public Icon Icon
        {
            get { return LibManObjectMessageCategory.Singleton.Icon; }
        }

        public string Text
        {
            get { return Strings.LibDocMessageCategory; }
        }
    }
}
