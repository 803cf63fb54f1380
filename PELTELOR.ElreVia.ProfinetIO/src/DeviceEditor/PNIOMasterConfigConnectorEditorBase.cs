// Written for this build: the PROFINET IO plug-in's base of its connector editors (the editor of the PROFINET connector of a controller or device).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Edits the PROFINET connector of a controller or device in the host's device editor with its pages; a page reads the
    /// configuration of the edited object's controller through <see cref="GetPNConfig"/>.
    /// </summary>
    internal abstract class PNIOMasterConfigConnectorEditorBase : IConnectorEditor
    {
        IEditorPage[] _pages;

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        public bool HideGenericEditor
        {
            get { return false; }
        }

        /// <summary>The pages, made and registered with this editor when first asked for (the frame is set by then).</summary>
        public IEditorPage[] Pages
        {
            get { return _pages ?? (_pages = CreatePages().ToArray()); }
        }

        protected abstract List<IEditorPage> CreatePages();

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public abstract void Reload();

        public abstract void Save(bool bCommit);

        IMetaObject EditedObject
        {
            get
            {
                IDeviceObject device = ConnectorEditorFrame == null ? null : ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                return device == null ? null : device.MetaObject;
            }
        }

        internal int projectHandle
        {
            get { return EditedObject == null ? -1 : EditedObject.ProjectHandle; }
        }

        internal Guid objectGuid
        {
            get { return EditedObject == null ? Guid.Empty : EditedObject.ObjectGuid; }
        }

        /// <summary>The configuration of the edited controller, or of the controller of the edited device; null for none.</summary>
        internal PNIOConfig GetPNConfig()
        {
            int handle = projectHandle;
            return handle < 0 ? null : APEnvironment.ConfigController.FindPNConfigByDevice(handle, objectGuid);
        }

        /// <summary>Writes the edited port configuration of the control into the edited object and stores it (no page reloads in its midst).</summary>
        internal void SaveData(PortConfigControl control)
        {
            APEnvironment.ConfigController.WriteFromPage(() => Store(control));
        }

        void Store(PortConfigControl control)
        {
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            IMetaObject mo = objectMgr.GetObjectToModify(projectHandle, objectGuid);
            bool stored = false;
            try
            {
                foreach (IConnector con in ((IDeviceObject)mo.Object).Connectors)
                {
                    if (con.ConnectorId == ConnectorId)
                    {
                        control.SaveData(con);
                        stored = true;
                    }
                }
            }
            finally
            {
                objectMgr.SetObject(mo, stored, null);
            }
        }
    }
}
