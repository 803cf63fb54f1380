// Stand-in of the host (IDE core) type IMessageService5: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Adds messages with a details action.</summary>
    public interface IMessageService5 : IMessageService4
    {
        void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

        void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

        void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

        PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

        PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

        PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs);

        void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

        void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

        void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

        PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

        PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

        PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);

        int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments);
    }
}
