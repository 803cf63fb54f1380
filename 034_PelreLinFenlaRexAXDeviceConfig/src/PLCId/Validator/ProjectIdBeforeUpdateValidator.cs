/*
 * Guards a device update in the project tree. GetMatch claims identifications the project-ID
 * service reports as target devices. ValidateBeforeUpdate prompts only when the service reports
 * the current node's device object as existing and the new identification is not itself a target.
 * The prompt is a modal verification dialog owned by the main frame window. A failed or cancelled
 * dialog adds an error to the validation result and blocks the update. The virtual getters let
 * subclasses replace the service, the helper and the dialog step.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.View;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using System.Windows.Interop;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Validator
{
    /// <summary>
    /// Verify the plcid being updated when user want to update the device, the validator for Windows type
    /// device has been updated to this.
    /// </summary>
    [TypeGuid("{9B21A9E6-7880-4345-A870-9CE1D9161459}")]
    internal class ProjectIdBeforeUpdateValidator : IBeforeUpdateValidator
    {
        public MatchCode GetMatch(IDeviceIdentification id)
        {
            return GetService().IsTargetDevice(id) ? MatchCode.Device : MatchCode.Unknown;
        }

        public bool ValidateBeforeUpdate(IPSNode currentNode, IDeviceIdentification newId,
            IValidationResult result)
        {
            var originalDeviceObject = currentNode.GetObject(false) as IDeviceObject5;
            // A node whose object is not an IDeviceObject5 fails validation rather than being let
            // through.
            if (originalDeviceObject == null) return false;

            //Don't need to check if the original device is not exists
            if (!GetService().IsExists(originalDeviceObject) || GetService().IsTargetDevice(newId))
            {
                // A new identification that is itself a target device also skips the prompt, so
                // updating to any device GetMatch would claim passes without asking for the ID.
                return true;
            }

            string msg;
            // This is the only path that prompts the user; the out message becomes the error text
            // in the validation result.
            if (!ValidateId(originalDeviceObject, out msg))
            {
                GetValidationHelper().AddMessage(result, PELTELOR.ElreVia.Core.Messages.Severity.Error, msg);
                return false;
            }

            return true;
        }

        protected virtual IProjectIdService GetService()
        {
            return ProjectIdService.Instance;
        }

        protected virtual IValidationHelper GetValidationHelper()
        {
            return APEnvironment.ValidationHelper;
        }

        protected virtual bool ValidateId(IDeviceObject originalDeviceObject,
            out string msg)
        {
            msg = string.Empty;
            var crentialdiag = new VerifyIdDialog();
            // The view model is built from the original device object, not from newId, in
            // DisplayCurrentId mode.
            var vm = new VerifyIdDlgVm(originalDeviceObject,
                SetIdType.DisplayCurrentId);
            crentialdiag.DataContext = vm;
            var intr = new WindowInteropHelper(crentialdiag);
            // Setting the owner to the main frame's handle keeps this WPF dialog modal above that
            // window.
            intr.Owner = SystemInstances.FrameForm.Handle;

            var ret = crentialdiag.ShowDialog();
            // Both null and false from ShowDialog count as failure and get the project-ID failure
            // text; only true leaves msg empty.
            if (ret == null || ret == false)
            {
                msg = Resource.PROJECT_ID_VERIFY_FAILED;
            }

            return ret == true;
        }
    }
}
