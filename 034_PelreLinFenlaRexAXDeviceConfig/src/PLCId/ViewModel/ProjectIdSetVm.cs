/*
 * Edits the project ID of one device object, backed by the project ID service. VerifyCurrentId and
 * UpdateId refuse to act without a device object. UpdateId checks the current ID again, writes,
 * and then checks the result by reading it back. GetService is the single point where the service
 * is obtained.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel
{
    public class ProjectIdSetVm : SetIdVm
    {
        public ProjectIdSetVm(IDeviceObject devObj, SetIdType viewId) : base(SetIdType.ProjectId, viewId)
        {
            DevObj = devObj;
        }

        /// <summary>
        /// Uses ProjectId for both the kind and the view, whereas the other constructor lets the
        /// caller pick the view.
        /// </summary>
        public ProjectIdSetVm(IDeviceObject devObj) : base(SetIdType.ProjectId, SetIdType.ProjectId)
        {
            DevObj = devObj;
        }

        public override bool IsIdExist => DevObj != null && GetService().IsExists(DevObj);

        public override string CurrentIdLabel => Resource.CURRENT_PROJECT_ID_LABEL;

        public override string NewIdLabel => Resource.NEW_PROJECT_ID_LABEL;

        public override string ConfirmIdLabel => Resource.CONFIRM_PROJECT_ID_LABEL;

        public override bool CanUpdateId
        {
            get
            {
                if (DevObj == null)
                    return false;

                return base.CanUpdateId;
            }
        }

        private IDeviceObject DevObj { get; }

        public override bool VerifyCurrentId()
        {
            if (DevObj == null)
                return false;

            // A device with no project ID has nothing to match, so any entered current ID is
            // accepted.
            if (!IsIdExist)
                return true;

            return GetService().VerifyProjectId(DevObj, CurrentId);
        }

        /// <summary>
        /// Success means the new identifier reads back through VerifyProjectId after the write, not
        /// just that the write call returned; for a clear (empty newId), that no identifier is left.
        /// </summary>
        public override bool UpdateId(string newId)
        {
            // The current ID is checked again here, so a direct call without the dialog's own
            // check still verifies it.
            if (!VerifyCurrentId())
                return false;

            GetService().SetProjectId(DevObj, newId);
            return newId.Length == 0 ? !IsIdExist : GetService().VerifyProjectId(DevObj, newId);
        }

        protected virtual IProjectIdService GetService()
        {
            return ProjectIdService.Instance;
        }
    }
}
