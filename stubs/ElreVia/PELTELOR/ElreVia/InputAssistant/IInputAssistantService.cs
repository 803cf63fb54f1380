// Stand-in of the host (IDE core) type IInputAssistantService: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>The input assistant (its implementation is part 179's InputAssistantService).</summary>
    public interface IInputAssistantService
    {
        /// <summary>Lets the user pick an item of the categories; the text chosen, or null when cancelled.</summary>
        string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter inputFormatter, IInputAssistantArgumentsFormatter outputFormatter,
            IInputAssistantArgumentsFormatter inOutFormatter, IInputAssistantArgumentsFormatter returnFormatter, IInputAssistantArgumentsFormatter instanceFormatter,
            int nProjectHandle, Guid applicationGuid, IWin32Window owner);
    }
}
