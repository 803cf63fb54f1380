using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Views;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.Diagnosis
{
    /// <summary>
    /// Creates view to monitor diagnosis for each device
    /// </summary>
    [TypeGuid(STR_TYPE_GUIE)]
    public class DiagnosisViewFactory : IViewFactory
    {
        /// <summary>
        /// One constant feeds both the TypeGuid attribute and the TypeGuid property, so the two
        /// always agree; changing it changes the type's identity.
        /// </summary>
        private const string STR_TYPE_GUIE = "{B5F506B6-5E98-411F-8DAA-93E2EA7863EB}";

        /// <summary>
        /// typed guid of <c>DiagnosisViewFactory</c>
        /// </summary>
        public static Guid TypeGuid
        { get { return new Guid(STR_TYPE_GUIE); } }

        /// <summary>
        /// IViewFactory interface, description
        /// </summary>
        public string Description
        {
            get { return "View Factory for device diagnosis"; }
        }

        /// <summary>
        /// IViewFactory interface, large icon
        /// </summary>
        public Icon LargeIcon
        {
            get { return null; }
        }

        /// <summary>
        /// IViewFactory interface, name
        /// </summary>
        public string Name
        {
            get { return "View Factory for device diagnosis"; }
        }

        /// <summary>
        /// IViewFactory interface, small icon
        /// </summary>
        public Icon SmallIcon
        {
            get { return null; }
        }

        /// <summary>
        /// IViewFactory interface, create view
        /// </summary>
        /// <returns>IView</returns>
        public IView Create()
        {
            var selectedObject = GetSelectedObject();
            // Null when the tree has no selection or the selection is not a device; otherwise the
            // view gets only the object's GUID, not the object itself.
            return selectedObject == null ? null : new DiagnosisView(selectedObject.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// Gets selected object.
        /// </summary>
        /// <returns>The selected object.</returns>
        protected IDeviceObject5 GetSelectedObject()
        {
            ISVNode selectedNode = APEnvironment.PSHelper.GetSelectedNode();
            if (selectedNode == null)
            {
                return null;
            }
            // Both as-casts yield null instead of throwing when the stub is not an IMetaObject or
            // its object is not an IDeviceObject5.
            IMetaObject metaObject = selectedNode.GetMetaObjectStub() as IMetaObject;
            if (metaObject != null)
            {
                return metaObject.Object as IDeviceObject5;
            }
            return null;
        }

    }
}
