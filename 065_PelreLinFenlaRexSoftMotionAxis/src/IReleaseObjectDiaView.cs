using System;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    /// <summary>
    /// 资源释放
    /// </summary>
    public interface IReleaseObjectDiaView : IDiaView, IDisposable
    {
        /// <summary>
        /// 释放设备对象存取接口
        /// </summary>
        void ReleaseDeviceObjectAccess();
    }
}
