// Stand-in of the host (IDE core) type ResourceManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The engine's resource manager: .NET resource managers per type, icons from the manifest resources.</summary>
    internal class ResourceManager : IResourceManager
    {
        readonly Dictionary<Type, System.Resources.ResourceManager> _managers = new Dictionary<Type, System.Resources.ResourceManager>();

        public string GetString(Type type, string stName)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            System.Resources.ResourceManager manager;
            lock (_managers)
            {
                if (!_managers.TryGetValue(type, out manager))
                {
                    manager = new System.Resources.ResourceManager(type);
                    _managers.Add(type, manager);
                }
            }
            return manager.GetString(stName, CultureInfo.CurrentUICulture);
        }

        public Icon GetIcon(Type type, string stResourceName)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            using (Stream stream = type.Assembly.GetManifestResourceStream(stResourceName))
            {
                return stream == null ? null : new Icon(stream);
            }
        }

        /// <summary>The cursor stored as the manifest resource of the type's assembly, or null.</summary>
        public System.Windows.Forms.Cursor GetCursor(Type type, string stResourceName)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            using (Stream stream = type.Assembly.GetManifestResourceStream(stResourceName))
            {
                return stream == null ? null : new System.Windows.Forms.Cursor(stream);
            }
        }

        public Bitmap GetBitmap(Type type, string stResourceName)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            using (Stream stream = type.Assembly.GetManifestResourceStream(stResourceName))
            {
                return stream == null ? null : new Bitmap(stream);
            }
        }
    }
}
