// Written for this build: 082's message services that stand in for the program's own while a script runs (not shipped).
namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

    /// <summary>
    /// Wraps the program's message service while a script runs. Messages go on to it. A prompt is answered by the script
    /// when its prompt handling processes prompts: the answer in its prompt_answers under the prompt's key (message key or
    /// stored-result key), else under the prompt's text, else the prompt's default. A prompt without an answer goes on to
    /// the program's service when the handling forwards prompts; otherwise it gets its default. Processed prompts are
    /// printed when the handling asks for it.
    /// </summary>
    class MessageServiceImpl<T> : IMessageService where T : IMessageService
    {
        protected delegate PromptResult ItemsPrompt(out bool[] selection);

        protected readonly T Original;
        readonly MessageServiceHandler _handler;

        internal MessageServiceImpl(T original, MessageServiceHandler handler)
        {
            Original = original;
            _handler = handler;
        }

        public void Error(string stMessage) { Original.Error(stMessage); }

        public void Warning(string stMessage) { Original.Warning(stMessage); }

        public void Information(string stMessage) { Original.Information(stMessage); }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            return Answer(stMessage, null, defaultResult, () => Original.Prompt(stMessage, choice, defaultResult));
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            return Answer(stMessage, null, items, defaultResult, out selection, (out bool[] s) => Original.Prompt(stMessage, items, choice, defaultResult, out s));
        }

        bool Processing { get { return _handler.PromptHandling.HasFlag(PromptHandling.process_simple_prompts); } }

        bool Forwarding { get { return _handler.PromptHandling.HasFlag(PromptHandling.forward_simple_prompts); } }

        /// <summary>False when the prompt goes on to the program's service; else the script's answer (null: none).</summary>
        bool TryAnswer(string stMessage, string stKey, out object answer)
        {
            answer = null;
            if (Processing && ((stKey != null && _handler.Dictionary.TryGetValue(stKey, out answer))
                || (stMessage != null && _handler.Dictionary.TryGetValue(stMessage, out answer))))
                return true;
            return !Forwarding;
        }

        void Print(string stMessage, object result)
        {
            if (_handler.PromptHandling.HasFlag(PromptHandling.print_simple_prompts))
                Console.WriteLine(Resource1.ProcessedPrompt, stMessage, result);
        }

        protected PromptResult Answer(string stMessage, string stKey, PromptResult defaultResult, Func<PromptResult> forward)
        {
            object answer;
            if (!TryAnswer(stMessage, stKey, out answer))
                return forward();
            PromptResult result = answer == null ? defaultResult : ToPromptResult(answer);
            Print(stMessage, result);
            return result;
        }

        /// <summary>A processed prompt with items chooses none of them.</summary>
        protected PromptResult Answer(string stMessage, string stKey, object[] items, PromptResult defaultResult, out bool[] selection, ItemsPrompt forward)
        {
            object answer;
            if (!TryAnswer(stMessage, stKey, out answer))
                return forward(out selection);
            selection = new bool[items == null ? 0 : items.Length];
            PromptResult result = answer == null ? defaultResult : ToPromptResult(answer);
            Print(stMessage, result);
            return result;
        }

        /// <summary>The answer is the index of an option or the option itself; without one, the initial selection.</summary>
        protected int AnswerChoice(string stMessage, string stKey, string[] options, int nInitialSelection, Func<int> forward)
        {
            object answer;
            if (!TryAnswer(stMessage, stKey, out answer))
                return forward();
            int nResult = answer == null ? nInitialSelection
                : answer is string ? Array.IndexOf(options, (string)answer)
                : Convert.ToInt32(answer);
            Print(stMessage, nResult);
            return nResult;
        }

        /// <summary>An answer is a PromptResult, its name (e.g. "Yes") or its number.</summary>
        static PromptResult ToPromptResult(object answer)
        {
            if (answer is PromptResult)
                return (PromptResult)answer;
            if (answer is string)
                return (PromptResult)Enum.Parse(typeof(PromptResult), (string)answer, true);
            return (PromptResult)Convert.ToInt32(answer);
        }
    }

    class MessageService2Impl<T> : MessageServiceImpl<T>, IMessageService2 where T : IMessageService2
    {
        internal MessageService2Impl(T original, MessageServiceHandler handler) : base(original, handler) { }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            return Answer(stMessage, stStoredResultKey, defaultResult, () => Original.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey));
        }

        public void ResetStoredResult(string stStoredResultKey) { Original.ResetStoredResult(stStoredResultKey); }
    }

    class MessageService3Impl<T> : MessageService2Impl<T>, IMessageService3 where T : IMessageService3
    {
        internal MessageService3Impl(T original, MessageServiceHandler handler) : base(original, handler) { }

        public void Error(string stMessage, string stMessageKey, params object[] messageArguments) { Original.Error(stMessage, stMessageKey, messageArguments); }

        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) { Original.Warning(stMessage, stMessageKey, messageArguments); }

        public void Information(string stMessage, string stMessageKey, params object[] messageArguments) { Original.Information(stMessage, stMessageKey, messageArguments); }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            return Answer(stMessage, stMessageKey, defaultResult, () => Original.Prompt(stMessage, choice, defaultResult, stMessageKey, messageArguments));
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
        {
            return Answer(stMessage, stMessageKey, items, defaultResult, out selection, (out bool[] s) => Original.Prompt(stMessage, items, choice, defaultResult, out s, stMessageKey, messageArguments));
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
        {
            return Answer(stMessage, stMessageKey ?? stStoredResultKey, defaultResult, () => Original.Prompt(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, stMessageKey, messageArguments));
        }
    }

    class MessageService4Impl<T> : MessageService3Impl<T>, IMessageService4 where T : IMessageService4
    {
        internal MessageService4Impl(T original, MessageServiceHandler handler) : base(original, handler) { }

        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            return AnswerChoice(stMessage, stMessageKey, options, nInitialSelection, () => Original.MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments));
        }
    }

    class MessageService5Impl<T> : MessageService4Impl<T>, IMessageService5 where T : IMessageService5
    {
        internal MessageService5Impl(T original, MessageServiceHandler handler) : base(original, handler) { }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) { Original.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs); }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) { Original.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs); }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) { Original.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs); }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Answer(stMessage, null, defaultResult, () => Original.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs));
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Answer(stMessage, null, items, defaultResult, out selection, (out bool[] s) => Original.PromptWithDetails(stMessage, items, choice, defaultResult, out s, detailsClickHandler, detailsClickArgs));
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            return Answer(stMessage, stStoredResultKey, defaultResult, () => Original.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs));
        }

        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) { Original.ErrorWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments); }

        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) { Original.WarningWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments); }

        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) { Original.InformationWithDetails(stMessage, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments); }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Answer(stMessage, stMessageKey, defaultResult, () => Original.PromptWithDetails(stMessage, choice, defaultResult, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments));
        }

        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Answer(stMessage, stMessageKey, items, defaultResult, out selection, (out bool[] s) => Original.PromptWithDetails(stMessage, items, choice, defaultResult, out s, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments));
        }

        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Answer(stMessage, stMessageKey ?? stStoredResultKey, defaultResult, () => Original.PromptWithDetails(stMessage, choice, defaultResult, stStoreResultText, stStoredResultKey, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments));
        }

        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return AnswerChoice(stMessage, stMessageKey, options, nInitialSelection, () => Original.MultipleChoicePromptWithDetails(stMessage, options, nInitialSelection, bCancellable, detailsClickHandler, detailsClickArgs, stMessageKey, messageArguments));
        }
    }
}
