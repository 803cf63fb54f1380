/*
 * Template for synchronizing a rights settings page with the online device, working on the page
 * control's private fields and methods through reflection. Synchronize stores the direction, then
 * InitConnection connects, or disconnects and stops the sync if the page is already connected.
 * After connecting, SynchronizeInternal runs Upload for null or true and Download for false.
 * CompleteSynchronize then clears the page's changed flag and refreshes its control states.
 * Subclasses supply HasData, Upload and Download and may replace the connection steps.
 */
using PelreLin.FenlaRex.CommonUtilities;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    public abstract class RightSettingsSynchronizer
    {
        protected Control _control;
        protected IDeviceEditor _editor;
        protected bool? _isUpload;

        protected RightSettingsSynchronizer(Control control, IDeviceEditor editor)
        {
            _control = control;
            _editor = editor;
        }

        public bool IsConnected
        {
            get => (bool)Reflection.GetPrivateFieldValue(_control, "_bConnectionEstablished");
            // If the field can't be found, the setter does nothing.
            set => Reflection.GetPrivateFieldInfo(_control, "_bConnectionEstablished")?.SetValue(_control, value);
        }

        public virtual void Synchronize(bool? isUpload)
        {
            _isUpload = isUpload;
            // Called while connected, Synchronize acts as a toggle: it disconnects and returns
            // without syncing.
            if (!InitConnection())
            {
                return;
            }
            SynchronizeInternal();
            CompleteSynchronize();
        }

        public abstract bool HasData();

        public virtual void Disconnect()
        {
            var device = GetOnlineDevice();
            if (IsConnected)
            {
                try
                {
                    // Disconnect errors are swallowed so the page's flag and view are still reset
                    // below.
                    if (device != null && device.IsConnected)
                    {
                        device.SharedDisconnect(_control);
                    }
                }
                catch
                {
                }

                // 更新当前状态
                IsConnected = false;
                Reflection.InvokePrivateMethod(_control, "Clear");
                Reflection.InvokePrivateMethod(_control, "UpdateControlStates");
            }
        }

        public virtual void Connect()
        {
            RightSettingsPageHelper.Instance.Connect(_control);
            // The flag is set only after the helper's connect returns; if that call throws, the
            // flag keeps its old value.
            IsConnected = true;
        }

        #region framework methods compare with OnlineUserPageControl
        protected abstract void Download();

        protected abstract void Upload();

        protected virtual void SynchronizeInternal()
        {
            if (_isUpload == null || _isUpload.Value)
            {
                Upload();
            }
            else
            {
                Download();
            }
        }

        protected bool InitConnection()
        {
            if (IsConnected)
            {
                Disconnect();
                return false;
            }
            Connect();
            return true;
        }

        protected void CompleteSynchronize()
        {
            Reflection.SetPrivateFieldValue(_control, "_bChanged", false);
            Reflection.InvokePrivateMethod(_control, "UpdateControlStates");
        }

        protected IOnlineDevice5 GetOnlineDevice()
        {
            return Reflection.GetPrivateFieldValue(_control, "_onlineDevice") as IOnlineDevice5;
        }
        #endregion
    }
}
