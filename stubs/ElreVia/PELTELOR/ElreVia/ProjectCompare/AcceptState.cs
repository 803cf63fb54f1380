// Stand-in of the host (IDE core) type AcceptState: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Which differences of an item have been taken over into the left side: its content (also named Yes, Accepted,
    /// DiffAccepted), its folder, its access rights, its properties. None (No, Undecided): nothing taken over.
    /// </summary>
    [Flags]
    public enum AcceptState
    {
        None = 0,
        No = None,
        Undecided = None,

        ContentAccepted = 0x1,
        Yes = ContentAccepted,
        Accepted = ContentAccepted,
        DiffAccepted = ContentAccepted,

        FolderAccepted = 0x2,

        AccessRightsAccepted = 0x4,

        PropertiesAccepted = 0x8
    }
}
