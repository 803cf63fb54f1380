/*
 * Hands a device object, typed only as object, to an online service.
 */
namespace PelreLin.FenlaRex.Core.Interface.CustomizedOnlineService
{
    public interface ISetControllerObjToOnlineService
    {
        void SetDeviceObject(object deviceObject);
    }
}
