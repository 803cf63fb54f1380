/*
 * Records each message, warning and prompt sent through the message service interfaces as an
 * "Unexpected ..." text in the inherited _errors list, without showing anything. Each class
 * derives from the previous one and adds the members of the next IMessageService interface, from 3
 * through 6, so UnexpectedMessageService6 covers all of them. Prompts answer with the caller's
 * defaultResult, item prompts report nothing selected, and multiple choice prompts return -1 or
 * the initial selection, so calling code keeps running with predictable answers. Only stMessage
 * and, where given, stMessageKey reach the recorded text; messageArguments and the details
 * handlers are not used.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TMMonitoring
{
  class UnexpectedMessageService3 : UnexpectedMessageService2, IMessageService3
  {
    /// <summary>
    /// Only forwards the engine to UnexpectedMessageService2; _errors, filled by every method
    /// below, is inherited through that base.
    /// </summary>
    public UnexpectedMessageService3(IEngine engine) : base(engine)
    {
    }

    public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
    {
      // A message "Disk full" with key "E1" is stored as "Unexpected error: Disk full <Key: E1>";
      // the other methods differ only in the words after "Unexpected".
      _errors.Add(String.Format("Unexpected error: {0} <Key: {1}>", stMessage, stMessageKey));
    }

    public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
    {
      _errors.Add(String.Format("Unexpected information: {0} <Key: {1}>", stMessage, stMessageKey));
    }

    /// <summary>
    /// Returns defaultResult unchanged, so the caller proceeds as if that answer had been given;
    /// choice is ignored.
    /// </summary>
    public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
    {
      _errors.Add(String.Format("Unexpected prompt: {0} <Key: {1}>", stMessage, stMessageKey));
      return defaultResult;
    }

    public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
    {
      _errors.Add(String.Format("Unexpected prompt: {0} <Key: {1}>", stMessage, stMessageKey));
      return defaultResult;
    }

    /// <summary>
    /// The text is added first, then selection gets one false entry per item, so the caller sees an
    /// array as long as items with nothing chosen; a null items array makes items.Length throw
    /// after the text is already recorded.
    /// </summary>
    public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
    {
      _errors.Add(String.Format("Unexpected prompt: {0} <Key: {1}>", stMessage, stMessageKey));
      selection = new bool[items.Length];
      for (int i = 0; i < selection.Length; i++)
        selection[i] = false;
      return defaultResult;
    }

    public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
    {
      _errors.Add(String.Format("Unexpected warning: {0} <Key: {1}>", stMessage, stMessageKey));
    }
  }

  class UnexpectedMessageService4 : UnexpectedMessageService3, IMessageService4
  {
    public UnexpectedMessageService4(IEngine engine) : base(engine)
    {
    }

    /// <summary>
    /// A cancellable prompt answers -1, otherwise nInitialSelection is returned without a range
    /// check; with three options and nInitialSelection 1 the result is -1 when bCancellable is true
    /// and 1 when false.
    /// </summary>
    public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
    {
      _errors.Add(String.Format("Unexpected multiple choice prompt: {0} <Key: {1}>", stMessage, stMessageKey));
      return bCancellable ? -1 : nInitialSelection;
    }
  }

  class UnexpectedMessageService5 : UnexpectedMessageService4, IMessageService5
  {
    public UnexpectedMessageService5(IEngine engine) : base(engine)
    {
    }

    /// <summary>
    /// Overloads without a message key store only the prefix and stMessage, with no "&lt;Key:
    /// ...&gt;" suffix; detailsClickHandler and detailsClickArgs are never used.
    /// </summary>
    public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
    {
      _errors.Add("Unexpected error with details: " + stMessage);
    }

    public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      _errors.Add(String.Format("Unexpected error with details: {0} <Key: {1}>", stMessage, stMessageKey));
    }

    public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
    {
      _errors.Add("Unexpected information with details: " + stMessage);
    }

    public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      _errors.Add(String.Format("Unexpected information with details: {0} <Key: {1}>", stMessage, stMessageKey));
    }

    /// <summary>
    /// Same -1 or nInitialSelection rule as MultipleChoicePrompt.
    /// </summary>
    public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      _errors.Add(String.Format("Unexpected multiple choice prompt with details: {0} <Key: {1}>", stMessage, stMessageKey));
      return bCancellable ? -1 : nInitialSelection;
    }

    public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
    {
      _errors.Add("Unexpected prompt with details: " + stMessage);
      return defaultResult;
    }

    public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
    {
      _errors.Add("Unexpected prompt with details: " + stMessage);
      return defaultResult;
    }

    public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      _errors.Add(String.Format("Unexpected prompt with details: {0} <Key: {1}>", stMessage, stMessageKey));
      return defaultResult;
    }

    /// <summary>
    /// Same all-false selection rule as the Prompt overload with items.
    /// </summary>
    public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
    {
      _errors.Add("Unexpected prompt with details: " + stMessage);
      selection = new bool[items.Length];
      for (int i = 0; i < selection.Length; i++)
        selection[i] = false;
      return defaultResult;
    }

    public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      _errors.Add(String.Format("Unexpected prompt with details: {0} <Key: {1}>", stMessage, stMessageKey));
      return defaultResult;
    }

    public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      _errors.Add(String.Format("Unexpected prompt with details: {0} <Key: {1}>", stMessage, stMessageKey));
      selection = new bool[items.Length];
      for (int i = 0; i < selection.Length; i++)
        selection[i] = false;
      return defaultResult;
    }

    public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
    {
      _errors.Add("Unexpected warning with details: " + stMessage);

    }

    public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      _errors.Add(String.Format("Unexpected warning with details: {0} <Key: {1}>", stMessage, stMessageKey));
    }
  }

  class UnexpectedMessageService6 : UnexpectedMessageService5, IMessageService6
  {
    public UnexpectedMessageService6(IEngine engine) : base(engine)
    {
    }

    /// <summary>
    /// controlProvider is not consulted, so no custom controls are created; only the message and
    /// key are recorded and defaultResult is returned.
    /// </summary>
    public PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
    {
      _errors.Add(String.Format("Unexpected prompt with custom control: {0} <Key: {1}>", stMessage, stMessageKey));
      return defaultResult;
    }
  }
}
