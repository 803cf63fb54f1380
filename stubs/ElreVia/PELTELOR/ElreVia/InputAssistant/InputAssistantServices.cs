// Stand-in of the host (IDE core): IInputAssistantService.Invoke without an owner window, as an extension member (the interface has implementers in the repository without it).
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    public static class InputAssistantServices
    {
        /// <summary>Invoke with the main window as the owner.</summary>
        public static string Invoke(this IInputAssistantService service, IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter inputFormatter, IInputAssistantArgumentsFormatter outputFormatter,
            IInputAssistantArgumentsFormatter inOutFormatter, IInputAssistantArgumentsFormatter returnFormatter, IInputAssistantArgumentsFormatter instanceFormatter,
            int nProjectHandle, Guid applicationGuid)
        {
            return service.Invoke(categories, inputFormatter, outputFormatter, inOutFormatter, returnFormatter, instanceFormatter, nProjectHandle, applicationGuid, null);
        }
    }
}
