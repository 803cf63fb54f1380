/*
 * Synchronizes the symbol authorization page; HasData and Upload match the access rights
 * synchronizer. SynchronizeInternal first uploads the user management of the page's linked user
 * management configurator, runs Download only for a false direction, then always runs Upload.
 * Connect connects the page's online device and reloads the page unless downloading. When that
 * device is already disposed, Connect replaces it with the online manager's device for the edited
 * object and rewires the page's logout handler before connecting again.
 */
using PelreLin.FenlaRex.CommonUtilities;
using System;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    internal class SymbolAuthorizationSynchronizer : RightSettingsSynchronizer
    {
        private const string PROPERTY_SENTINEL = "Sentinel";
        private const string PROPERTY_CHILD_COUNT = "ChildCount";

        public SymbolAuthorizationSynchronizer(Control control, IDeviceEditor editor) : base(control, editor)
        {
        }

        private object RightsModel => Reflection.GetPrivateFieldValue(_control, "_rightsModel");

        private object ObjectsModel => Reflection.GetPrivateFieldValue(_control, "_objectsModel");

        private IDeviceRightsManagement RightsMgmt => Reflection.GetPrivateFieldValue(_control, "_rightsMgmt") as IDeviceRightsManagement;

        private Control UserMgmtPage => Reflection.GetPrivateFieldValue(_control, "_userMgmtConfigurator") as Control;

        public override bool HasData()
        {
            if (RightsModel == null || ObjectsModel == null)
            {
                return false;
            }
            var rightsSentinel = Reflection.GetProperty(RightsModel, PROPERTY_SENTINEL);
            var objectsSentinel = Reflection.GetProperty(ObjectsModel, PROPERTY_SENTINEL);
            if (rightsSentinel == null || objectsSentinel == null)
            {
                return false;
            }
            var rightsChildCount = (int)Reflection.GetProperty(rightsSentinel, PROPERTY_CHILD_COUNT);
            var objectsChildCount = (int)Reflection.GetProperty(objectsSentinel, PROPERTY_CHILD_COUNT);
            return rightsChildCount > 0 && objectsChildCount > 0;
        }

        public override void Connect()
        {
            var onlineDeviceField = Reflection.GetPrivateFieldInfo(_control, "_onlineDevice");
            var onlineDevice = onlineDeviceField.GetValue(_control) as IOnlineDevice5;
            try
            {
                onlineDevice.SharedConnect(_control);
                // Reload runs only for a null or true direction; Synchronize stores the direction
                // before InitConnection calls Connect.
                if (_isUpload == null || _isUpload.Value)
                {
                    Reflection.InvokePrivateMethod(_control, "Reload");
                }
            }
            catch (ObjectDisposedException)
            {
                // This path needs a non-null editor, since the device is looked up by the edited
                // object's GUID.
                onlineDeviceField.SetValue(_control, APEnvironment.OnlineMgr.GetOnlineDevice(_editor.DeviceEditorFrame.Editor.ObjectGuid));
                onlineDevice = GetOnlineDevice();
                var handler = Reflection.GetPrivateMethodInfo(_control, "_onlineDevice_AfterDeviceLogout");
                var eventInfo = onlineDevice.GetType().GetEvent("AfterDeviceLogout");
                // The delegate binds the page's private handler to the page instance, so the new
                // device's AfterDeviceLogout event reaches the page as before.
                var eventHandler = Delegate.CreateDelegate(eventInfo.EventHandlerType, _control, handler);
                eventInfo.AddEventHandler(onlineDevice, eventHandler);
                onlineDevice.SharedConnect(_control);
            }
            // Exceptions other than ObjectDisposedException propagate and leave IsConnected
            // unchanged.
            IsConnected = true;
        }

        protected override void Download()
        {
            // Unlike the access rights synchronizer, errors from the page's Download are not
            // caught here.
            Reflection.InvokePrivateMethod(_control, "Download", true);
        }

        protected override void Upload()
        {
            RightsMgmt?.Upload();
            var objectsModel = ObjectsModel;
            if (objectsModel != null)
            {
                Reflection.InvokePrivateMethod(objectsModel, "Refill");
            }
            var rightsModel = RightsModel;
            if (rightsModel != null)
            {
                Reflection.InvokePrivateMethod(rightsModel, "Refill");
            }
        }

        protected override void SynchronizeInternal()
        {
            var userMgmtPage = UserMgmtPage;
            // If the configurator or its field is missing, the cast and ?. skip the user
            // management upload.
            var userMgmt = userMgmtPage == null ? null : Reflection.GetPrivateFieldValue(userMgmtPage, "_userMgmt");
            (userMgmt as IDeviceUserManagement)?.Upload();
            if (_isUpload != null && _isUpload.Value == false)
            {
                Download();
            }
            Upload();
        }
    }
}
