// Stand-in of the host (IDE core) type IInputAssistantService2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The input assistant, limited to the objects of a filter, that also returns the guid of the object chosen.</summary>
    public interface IInputAssistantService2 : IInputAssistantService
    {
        /// <summary>The text chosen (null when cancelled); objectGuid is the object it belongs to (empty when cancelled).</summary>
        string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter inputFormatter, IInputAssistantArgumentsFormatter outputFormatter,
            IInputAssistantArgumentsFormatter inOutFormatter, IInputAssistantArgumentsFormatter returnFormatter, IInputAssistantArgumentsFormatter instanceFormatter,
            int nProjectHandle, Guid applicationGuid, LList<Guid> filterObjects, IWin32Window owner, out Guid objectGuid);
    }
}
