// Stand-in of the host (IDE core) type IMessageService6: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Adds a prompt with custom controls.</summary>
    public interface IMessageService6 : IMessageService5
    {
        PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);
    }
}
