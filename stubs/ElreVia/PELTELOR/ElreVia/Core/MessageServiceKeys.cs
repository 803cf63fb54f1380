// Stand-in of the host (IDE core): IMessageService.Error with a message key (and arguments, e.g. the exception), as an extension member (the interface has implementers in the repository without it).
namespace PELTELOR.ElreVia.Core
{
    public static class MessageServiceKeys
    {
        /// <summary>The error with its message key: a service that keeps keys (IMessageServiceWithKeys) gets them; another the message.</summary>
        public static void Error(this IMessageService service, string stMessage, string stMessageKey, params object[] messageArguments)
        {
            IMessageServiceWithKeys withKeys = service as IMessageServiceWithKeys;
            if (withKeys != null)
                withKeys.Error(stMessage, stMessageKey, messageArguments);
            else
                service.Error(stMessage);
        }
    }
}
