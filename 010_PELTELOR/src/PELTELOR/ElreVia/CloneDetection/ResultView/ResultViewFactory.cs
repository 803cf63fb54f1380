/*
 * Creates ResultView instances for the view framework and supplies the view's name, description
 * and icons from resources and Utils. TypeGuid exposes the GUID from the class's own attribute.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ObjectStorage;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CloneDetection.ResultView
{
    [TypeGuid("{DBEF4840-E334-4479-BE02-138ACA9BEC11}")]
    public class ResultViewFactory : PELTELOR.ElreVia.Core.Views.IViewFactory
    {
        /// <summary>
        /// Reads the class's TypeGuid attribute through reflection on every access, so the value
        /// always matches the attribute above the class.
        /// </summary>
        internal static Guid TypeGuid { get { return (Attribute.GetCustomAttribute(typeof(ResultViewFactory), typeof(TypeGuidAttribute)) as TypeGuidAttribute).Guid; } }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get
            {
                return Resources.ResultViewFactory_Description;
            }
        }

        public IView Create()
        {
            // Each call builds a new view, and that view creates its own controller.
            return new PELTELOR.ElreVia.CloneDetection.ResultView.ResultView(); // PRQA S 3000, 3799
        }

        public string Name
        {
            get
            {
                return Resources.ResultViewFactory_Name;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return Utils.GetIcon(Utils.ICON_CLONE);
            }
        }
    }
}
