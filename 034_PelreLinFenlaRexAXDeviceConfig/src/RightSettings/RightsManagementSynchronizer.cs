/*
 * Synchronizes the access rights page, reading its rights model, objects model and rights
 * management object from the page's private fields on each access. HasData needs both models to
 * have a sentinel with at least one child. Upload pushes the rights object and then refills both
 * models. Download reports failures to the user, except cancellations and login failures marked to
 * be handled silently.
 */
using PelreLin.FenlaRex.CommonUtilities;
using System;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    internal class RightsManagementSynchronizer : RightSettingsSynchronizer
    {
        private const string PROPERTY_SENTINEL = "Sentinel";
        private const string PROPERTY_CHILD_COUNT = "ChildCount";

        public RightsManagementSynchronizer(Control control, IDeviceEditor editor) : base(control, editor)
        {
        }

        private object RightsModel => Reflection.GetPrivateFieldValue(_control, "_rightsModel");

        private object ObjectsModel => Reflection.GetPrivateFieldValue(_control, "_objectsModel");

        private IDeviceRightsManagement RightsMgmt => Reflection.GetPrivateFieldValue(_control, "_rightsMgmt") as IDeviceRightsManagement;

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
            // For example, 3 rights and 0 objects gives false.
            return rightsChildCount > 0 && objectsChildCount > 0;
        }

        protected override void Download()
        {
            try
            {
                RightsMgmt?.Download();
            }
            catch (Exception ex)
            {
                // Cancellations by the operation or by the user are dropped without a message.
                if (!(ex is OperationCanceledException) && !(ex is CancelledByUserException))
                {
                    // A login failure is shown only when it is not marked to be handled silently;
                    // any other error is always shown.
                    if (!(ex is InteractiveLoginFailedException loginFailedException) || loginFailedException.ShouldBeHandledSilently == false)
                    {
                        APEnvironment.MessageService.Error(ex.Message, "Error_RightsDownloadFailed");
                    }
                }
            }
        }

        protected override void Upload()
        {
            RightsMgmt?.Upload();
            var objectsModel = ObjectsModel;
            if (objectsModel != null)
            {
                // Each model is refilled only if its field is set, after the device upload.
                Reflection.InvokePrivateMethod(objectsModel, "Refill");
            }
            var rightsModel = RightsModel;
            if (rightsModel != null)
            {
                Reflection.InvokePrivateMethod(rightsModel, "Refill");
            }
        }

        /// <summary>
        /// Unlike the base, Upload always runs: false means Download followed by Upload, while null
        /// or true means Upload alone.
        /// </summary>
        protected override void SynchronizeInternal()
        {
            if (_isUpload != null && _isUpload.Value == false)
            {
                Download();
            }
            Upload();
        }
    }
}
