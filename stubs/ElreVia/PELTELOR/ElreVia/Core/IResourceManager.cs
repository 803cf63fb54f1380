// Stand-in of the host (IDE core) type IResourceManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Reads the resources of the plug-ins (the engine's resource manager).</summary>
    public interface IResourceManager
    {
        /// <summary>The string of that name from the resources of the type (its .resources of the same full name), for the current UI culture.</summary>
        string GetString(Type type, string stName);

        /// <summary>The icon embedded in the assembly of the type under that resource name, or null when there is none.</summary>
        Icon GetIcon(Type type, string stResourceName);

        /// <summary>The picture embedded in the assembly of the type under that resource name, or null when there is none.</summary>
        Bitmap GetBitmap(Type type, string stResourceName);


        System.Windows.Forms.Cursor GetCursor(Type type, string stResourceName);
    }
}
