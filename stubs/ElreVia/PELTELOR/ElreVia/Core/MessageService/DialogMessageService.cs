// Stand-in of the host (IDE core) type DialogMessageService: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.MessageService
{
    /// <summary>
    /// The message service of the stand-in host's main window: message boxes, owned by the main
    /// window when there is one. Keys, arguments and details actions are not shown.
    /// </summary>
    public class DialogMessageService : IMessageService5, ISilencableMessageService
    {
        readonly Func<IWin32Window> _owner;

        public DialogMessageService(Func<IWin32Window> owner)
        {
            _owner = owner;
        }

        /// <summary>When set, prompts return their default answer without a dialog.</summary>
        public bool Silent { get; set; }

        public void Error(string stMessage)
        {
            Show(stMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void Warning(string stMessage)
        {
            Show(stMessage, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public void Information(string stMessage)
        {
            Show(stMessage, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            if (Silent)
                return defaultResult;
            MessageBoxButtons buttons;
            switch (choice)
            {
                case PromptChoice.OK: buttons = MessageBoxButtons.OK; break;
                case PromptChoice.OKCancel: buttons = MessageBoxButtons.OKCancel; break;
                case PromptChoice.YesNo: buttons = MessageBoxButtons.YesNo; break;
                case PromptChoice.YesNoCancel: buttons = MessageBoxButtons.YesNoCancel; break;
                case PromptChoice.RetryCancel: buttons = MessageBoxButtons.RetryCancel; break;
                case PromptChoice.AbortRetryIgnore: buttons = MessageBoxButtons.AbortRetryIgnore; break;
                // a message box has no button named More: its third button (Cancel) stands for it
                case PromptChoice.YesNoMore: buttons = MessageBoxButtons.YesNoCancel; break;
                default: throw new ArgumentException("choice");
            }
            switch (Show(stMessage, buttons, MessageBoxIcon.Question))
            {
                case DialogResult.OK: return PromptResult.OK;
                case DialogResult.Yes: return PromptResult.Yes;
                case DialogResult.No: return PromptResult.No;
                case DialogResult.Abort: return PromptResult.Abort;
                case DialogResult.Retry: return PromptResult.Retry;
                case DialogResult.Ignore: return PromptResult.Ignore;
                case DialogResult.Cancel: return choice == PromptChoice.YesNoMore ? PromptResult.More : PromptResult.Cancel;
                default: return defaultResult;
            }
        }

        /// <summary>The items are listed in the message; none of them is selected.</summary>
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            selection = new bool[items == null ? 0 : items.Length];
            string text = items == null ? stMessage : stMessage + Environment.NewLine + string.Join(Environment.NewLine, items.Select(i => "  " + i));
            return Prompt(text, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public void ResetStoredResult(string stStoredResultKey)
        {
        }

        public void Error(string stMessage, string stMessageKey, params object[] messageArguments) { Error(stMessage); }

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { Warning(stMessage); }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { Information(stMessage); }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>Offers the options numbered in the message, answered by Yes (the initial one) or No (cancel).</summary>
        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            if (Silent)
                return nInitialSelection;
            string text = stMessage + Environment.NewLine + string.Join(Environment.NewLine, options.Select((o, i) => (i == nInitialSelection ? "> " : "  ") + o));
            PromptResult result = Prompt(text, bCancellable ? PromptChoice.OKCancel : PromptChoice.OK, PromptResult.OK);
            return result == PromptResult.OK ? nInitialSelection : -1;
        }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) { Error(stMessage); }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) { Warning(stMessage); }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) { Information(stMessage); }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) { Error(stMessage); }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) { Warning(stMessage); }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) { Information(stMessage); }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, choice, defaultResult);
        }

        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
        }

        DialogResult Show(string stMessage, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Console.Error.WriteLine("{0}: {1}", icon, stMessage);
            if (Silent && buttons == MessageBoxButtons.OK)
                return DialogResult.OK;
            return MessageBox.Show(_owner?.Invoke(), stMessage, System.Windows.Forms.Application.ProductName, buttons, icon);
        }
    }
}
