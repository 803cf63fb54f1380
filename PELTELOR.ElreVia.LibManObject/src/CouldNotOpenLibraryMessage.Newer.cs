// Missing code of part 180 (not shipped): the constructor of the message that the newer half (part 146) uses, written for this build.
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LibManObject
{
    public partial class CouldNotOpenLibraryMessage
    {
        /// <summary>The library that could not be opened, with why, where it is referenced (the message belongs to the category).</summary>
        internal CouldNotOpenLibraryMessage(UnavailableLibrary lib, IMessageCategory category)
            : this(lib.Library, lib.Reason ?? string.Empty, lib.ProjectHandle, lib.ObjectGuid, lib.ItemId)
        {
        }
    }
}
