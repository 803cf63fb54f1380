/*
 * Registers the resource monitor view with the frame under a fixed type Guid. Each Create call
 * returns a new ResourceMonitorView.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    [TypeGuid("{E7209331-528D-4EE6-B50E-B43EE89ACA8B}")]
    public class ResourceMonitorViewFactory : IViewFactory
    {
        /// <summary>
        /// Holds the same Guid as the TypeGuid attribute, so ResourceMonitorCommand can open this
        /// view by it. Both must change together.
        /// </summary>
        private const string TYPE_GUIE = "{E7209331-528D-4EE6-B50E-B43EE89ACA8B}";

        public static Guid TypeGuid
        {
            // Builds a new Guid from the string on every read.
            get { return new Guid(TYPE_GUIE); }
        }

        public string Description
        {
            get
            {
                return "Resource Monitor for device memory";
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        public string Name
        {
            get
            {
                return "Resource Monitor for device memory";
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public IView Create()
        {
            return new ResourceMonitorView();
        }
    }
}
