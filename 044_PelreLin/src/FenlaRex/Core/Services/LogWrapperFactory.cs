/*
 * Create returns the single shared LogWrapper instance rather than a new object, so repeated calls
 * give the same wrapper.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface.Services;

namespace PelreLin.FenlaRex.Core.Services
{
    /// <summary>
    /// 用于创建日志记录器工厂
    /// </summary>
    [TypeGuid("{A9A2D375-ED6E-4394-B669-2EBAB0637C47}")]
    public class LogWrapperFactory : ILogWrapperFactory
    {
        public ILogWrapper Create()
        {
            return LogWrapper.Instance;
        }
    }
}
