// Stand-in of the host (IDE core) type LibManObjects: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Members of the host's library manager interfaces that the stand-in's interfaces leave out (their implementers stay as they are).</summary>
    public static class LibManObjects
    {
        extension(ILibManObject libMan)
        {
            /// <summary>Removes the top-level reference of that id (nothing when there is none).</summary>
            public void Remove(long nItemId)
            {
                ILibManItem item = libMan.Cast<ILibManItem>().FirstOrDefault(i => i.Id == nItemId);
                if (item != null)
                    libMan.Remove(item);
            }
        }

        extension(IPlaceholderLibManItem5 item)
        {
            /// <summary>
            /// The resolutions of the placeholder per device (device object guid, library file); null when it resolves the
            /// same for every device (the stand-in's devices resolve no placeholder on their own).
            /// </summary>
            public IDictionary<Guid, string> GetDeviceResolutions(ILibraryResolutionContext context)
            {
                return null;
            }
        }
    }
}
