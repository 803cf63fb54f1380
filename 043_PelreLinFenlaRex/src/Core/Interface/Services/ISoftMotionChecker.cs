namespace PelreLin.FenlaRex.Core.Interface.Services
{
    /// <summary>
    /// 判断 SoftMotion 版本号。
    /// </summary>
    public interface ISoftMotionChecker
    {
        /// <summary>
        /// 判断 SoftMotion 版本号(3.5.0.0以上)。
        /// </summary>
        void CheckSoftMotionVersion();
    }
}
