using System;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.MessageStorage;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.CodeMeter;
using System.Diagnostics;

namespace PelreLin.FenlaRex
{
    /// <summary>
    /// Class to handle callbacks from ElreVia during Initialization
    /// </summary>
    /// <remarks></remarks>
    class ConsoleMessageService : IMessageService5, IMessageService4, IMessageService3, IMessageService2, IMessageService, ISilencableMessageService
    {
        private bool _bSilent;

        /// <summary>
        /// bSilent sets whether prompts take their default answers without reading the console.
        /// </summary>
        internal ConsoleMessageService(bool bSilent)
        {
            _bSilent = bSilent;
        }

        /// <summary>
        /// Displays an error message with option details dialog.
        /// </summary>
        /// <param name="stMessage">A localized string containing the error message.</param>
        /// <param name="detailsClickHandler">The function that is called when the user requests the 'details/help' action.</param>
        /// <param name="detailsClickArgs">The function parameters. Use it to display a help file for example.</param>
        /// <remarks>When the specified <paramref name="detailsClickHandler"/> is null the 'details/help' user action shall be disabled.</remarks>
        public void ErrorWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
        {
            // The details handler and its arguments are dropped because the console offers no
            // details action. Only the message text is shown.
            Error(stMessage);
        }

        /// <summary>
        /// Displays a warning message with option details dialog.
        /// </summary>
        /// <param name="stMessage">A localized string containing the warning message.</param>
        /// <param name="detailsClickHandler">The function that is called when the user requests the 'details/help' action.</param>
        /// <param name="detailsClickArgs">The function parameters. Use it to display a help file for example.</param>
        /// <remarks>When the specified <paramref name="detailsClickHandler"/> is null the 'details/help' user action shall be disabled.</remarks>
        public void WarningWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
        {
            Warning(stMessage);
        }

        /// <summary>
        /// Displays an information message with option details dialog.
        /// </summary>
        /// <param name="stMessage">A localized string containing the information message.</param>
        /// <param name="detailsClickHandler">The function that is called when the user requests the 'details/help' action.</param>
        /// <param name="detailsClickArgs">The function parameters. Use it to display a help file for example.</param>
        /// <remarks>When the specified <paramref name="detailsClickHandler"/> is null the 'details/help' user action shall be disabled.</remarks>
        public void InformationWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
        {
            Information(stMessage);
        }

        /// <summary>
        /// Displays a question message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the question message.</param>
        /// <param name="choice">The selection of supported user responses.</param>
        /// <param name="defaultResult">The value to be used for automatic responses.</param>
        /// <param name="detailsClickHandler">The function that is called when the user requests the 'details/help' action.</param>
        /// <param name="detailsClickArgs">The function parameters. Use it to display a help file for example.</param>
        /// <remarks>When the specified <paramref name="detailsClickHandler"/> is null the 'details/help' user action shall be disabled.</remarks>
        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs)
        {
            // The details handler is dropped and the plain console prompt answers the question.
            return Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>
        /// Displays a question message with an item list.
        /// </summary>
        /// <param name="stMessage">A localized string containing the question message.</param>
        /// <param name="items">The items that the message refers to.</param>
        /// <param name="choice">The selection of supported user responses.</param>
        /// <param name="defaultResult">The value to be used for automatic responses.</param>
        /// <param name="selection">On return, contains the array of flags indicating which of the specified <paramref name="items"/> are marked with the check-box. Reflects the chosen result for <paramref name="items"/>.</param>
        /// <param name="detailsClickHandler">The function that is called when the user requests the 'details/help' action.</param>
        /// <param name="detailsClickArgs">The function parameters. Use it to display a help file for example.</param>
        /// <remarks>When the specified <paramref name="detailsClickHandler"/> is null the 'details/help' user action shall be disabled.</remarks>
        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            // The details handler is dropped. The item prompt fills selection with the ticked
            // items.
            return Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        /// <summary>
        /// Displays a question message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the question message.</param>
        /// <param name="choice">The selection of supported user responses.</param>
        /// <param name="defaultResult">The value to be used for automatic responses.</param>
        /// <param name="stStoreResultText">A localized string describing the store choice. This additional choice informs the calling application that the result is to be stored for next calls.</param>
        /// <param name="stStoredResultKey">A unique string that identifies the categorie of message.</param>
        /// <param name="detailsClickHandler">The function that is called when the user requests the 'details/help' action.</param>
        /// <param name="detailsClickArgs">The function parameters. Use it to display a help file for example.</param>
        /// <returns>
        /// The value the user selected in the dialog.
        /// </returns>
        /// <remarks>When the specified <paramref name="detailsClickHandler"/> is null the 'details/help' user action shall be disabled.</remarks>
        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs)
        {
            // The store-result text and key are ignored, so the question is asked every time and
            // no answer is remembered.
            return Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>
        /// Displays an error message with option details dialog.
        /// </summary>
        /// <param name="stMessage">A localized string containing the error message.</param>
        /// <param name="detailsClickHandler">The function that is called when the user requests the 'details/help' action.</param>
        /// <param name="detailsClickArgs">The function parameters. Use it to display a help file for example.</param>
        /// <param name="stMessageKey">A unique string that identifies the localization of the message.</param>
        /// <param name="messageArguments">Arguments specifying the culture independent context of the message. You can use these when saving the message / error information to an external file or on logging files.</param>
        /// <remarks>When the specified <paramref name="detailsClickHandler"/> is null the 'details/help' user action shall be disabled.</remarks>
        public void ErrorWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            // The message key and arguments are not printed. Only the localized text reaches the
            // console.
            Error(stMessage);
        }

        /// <summary>
        /// Displays a warning message with option details dialog.
        /// </summary>
        /// <param name="stMessage">A localized string containing the warning message.</param>
        /// <param name="detailsClickHandler">The function that is called when the user requests the 'details/help' action.</param>
        /// <param name="detailsClickArgs">The function parameters. Use it to display a help file for example.</param>
        /// <param name="stMessageKey">A unique string that identifies the localization of the message.</param>
        /// <param name="messageArguments">Arguments specifying the culture independent context of the message. You can use these when saving the message / error information to an external file or on logging files.</param>
        /// <remarks>When the specified <paramref name="detailsClickHandler"/> is null the 'details/help' user action shall be disabled.</remarks>
        public void WarningWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            Warning(stMessage);
        }

        /// <summary>
        /// Displays an information message with option details dialog.
        /// </summary>
        /// <param name="stMessage">A localized string containing the information message.</param>
        /// <param name="detailsClickHandler">The function that is called when the user requests the 'details/help' action.</param>
        /// <param name="detailsClickArgs">The function parameters. Use it to display a help file for example.</param>
        /// <param name="stMessageKey">A unique string that identifies the localization of the message.</param>
        /// <param name="messageArguments">Arguments specifying the culture independent context of the message. You can use these when saving the message / error information to an external file or on logging files.</param>
        /// <remarks>When the specified <paramref name="detailsClickHandler"/> is null the 'details/help' user action shall be disabled.</remarks>
        public void InformationWithDetails(string stMessage, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            Information(stMessage);
        }

        /// <summary>
        /// Displays a question message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the question message.</param>
        /// <param name="choice">The selection of supported user responses.</param>
        /// <param name="defaultResult">The value to be used for automatic responses.</param>
        /// <param name="detailsClickHandler">The function that is called when the user requests the 'details/help' action.</param>
        /// <param name="detailsClickArgs">The function parameters. Use it to display a help file for example.</param>
        /// <param name="stMessageKey">A unique string that identifies the localization of the message.</param>
        /// <param name="messageArguments">Arguments specifying the culture independent context of the message. You can use these when saving the message / error information to an external file or on logging files.</param>
        /// <remarks>When the specified <paramref name="detailsClickHandler"/> is null the 'details/help' user action shall be disabled.</remarks>
        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, System.EventHandler detailsClickHandler, System.EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            // The message key and arguments are not used for the console prompt.
            return Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>
        /// Displays a question message with an item list.
        /// </summary>
        /// <param name="stMessage">A localized string containing the question message.</param>
        /// <param name="items">The items that the message refers to.</param>
        /// <param name="choice">The selection of supported user responses.</param>
        /// <param name="defaultResult">The value to be used for automatic responses.</param>
        /// <param name="selection">On return, contains the array of flags indicating which of the specified <paramref name="items"/> are marked with the check-box. Reflects the chosen result for <paramref name="items"/>.</param>
        /// <param name="detailsClickHandler">The function that is called when the user requests the 'details/help' action.</param>
        /// <param name="detailsClickArgs">The function parameters. Use it to display a help file for example.</param>
        /// <param name="stMessageKey">A unique string that identifies the localization of the message.</param>
        /// <param name="messageArguments">Arguments specifying the culture independent context of the message. You can use these when saving the message / error information to an external file or on logging files.</param>
        /// <remarks>When the specified <paramref name="detailsClickHandler"/> is null the 'details/help' user action shall be disabled.</remarks>
        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        /// <summary>
        /// Displays a question message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the question message.</param>
        /// <param name="choice">The selection of supported user responses.</param>
        /// <param name="defaultResult">The value to be used for automatic responses.</param>
        /// <param name="stStoreResultText">A localized string describing the store choice. This additional choice informs the calling application that the result is to be stored for next calls.</param>
        /// <param name="stStoredResultKey">A unique string that identifies the categorie of message.</param>
        /// <param name="detailsClickHandler">The function that is called when the user requests the 'details/help' action.</param>
        /// <param name="detailsClickArgs">The function parameters. Use it to display a help file for example.</param>
        /// <param name="stMessageKey">A unique string that identifies the localization of the message.</param>
        /// <param name="messageArguments">Arguments specifying the culture independent context of the message. You can use these when saving the message / error information to an external file or on logging files.</param>
        /// <returns>
        /// The value the user selected in the dialog.
        /// </returns>
        /// <remarks>When the specified <paramref name="detailsClickHandler"/> is null the 'details/help' user action shall be disabled.</remarks>
        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            // Storing is not supported, and the key, arguments and details are dropped before the
            // plain prompt is shown.
            return Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>
        /// Displays a multiple choice message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the question message.</param>
        /// <param name="options">The text of the possible options.</param>
        /// <param name="nInitialSelection">The initial option to be selected. Passing 0 would select the first option in the list.</param>
        /// <param name="bCancellable">Indicates if the user can cancel the dialog without making a choice.</param>
        /// <param name="detailsClickHandler">The function that is called when the user requests the 'details/help' action.</param>
        /// <param name="detailsClickArgs">The function parameters. Use it to display a help file for example.</param>
        /// <param name="stMessageKey">A unique string that identifies the localization of the message.</param>
        /// <param name="messageArguments">Arguments specifying the culture independent context of the message. You can use these when saving the message / error information to an external file or on logging files.</param>
        /// <returns>The index of the selected option, or -1 if the user cancelled the dialog.</returns>
        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments)
        {
            // The details handler is dropped. The key and arguments are passed on but do not
            // change the output.
            return MultipleChoicePrompt(stMessage, options, nInitialSelection, bCancellable, stMessageKey, messageArguments);
        }

        /// <summary>
        /// Displays a multiple choice message without details dialog.
        /// </summary>
        /// <param name="stMessage">A localized string containing the question message.</param>
        /// <param name="options">The text of the possible options.</param>
        /// <param name="nInitialSelection">The initial option to be selected. Passing 0 would select the first option in the list.</param>
        /// <param name="bCancellable">Indicates if the user can cancel the dialog without making a choice.</param>
        /// <param name="stMessageKey">A unique string that identifies the localization of the message.</param>
        /// <param name="messageArguments">Arguments specifying the culture independent context of the message. You can use these when saving the message / error information to an external file or on logging files.</param>
        /// <returns>The index of the selected option, or -1 if the user cancelled the dialog.</returns>
        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments)
        {
            int result;

            // At least two options are needed, because a single option leaves nothing to choose.
            // Both checks run before the silent check, so bad arguments throw even when nothing is
            // shown.
            if (null == options)
            {
                throw new ArgumentNullException("options");
            }
            if (options.Length < 2)
            {
                throw new ArgumentException("There must be at least two options.");
            }

            // No interaction in silent mode.
            if (Silent)
            {
                return nInitialSelection;
            }

            Console.WriteLine(stMessage);
            // The header shows the option at nInitialSelection, so a value outside 0..Length-1
            // throws here in interactive mode.
            Console.WriteLine(Properties.Resources.MultipleChoicePromptHeader, options[nInitialSelection]);
            if (bCancellable)
            {
                Console.WriteLine(Properties.Resources.PromptCancelHeader);
            }
            for (int index = 0; index < options.Length; index++)
            {
                Console.WriteLine("{0}: {1}", index, options[index]);
            }

            while (true)
            {
                int number;
                Console.Write("->");
                // A null result means the user cancelled. That can only be taken as cancel when
                // bCancellable is set, and otherwise it falls through to the invalid-input
                // message.
                string input = ConsoleUtils.ReadLine(bCancellable, char.IsNumber, false);
                if (bCancellable && input == null)
                {
                    result = -1;
                    break;
                }
                else if (input != null && input.Length == 0)
                {
                    result = nInitialSelection;
                    break;
                }
                else if (input != null && int.TryParse(input.Trim(), out number) && number >= 0 && number < options.Length)
                {
                    result = number;
                    break;
                }

                // The loop repeats until a valid answer is given, so interactive use blocks until
                // the user answers.
                Console.WriteLine(Properties.Resources.PromptInvalidInput, input, options.Length - 1);
            }

            return result;
        }

        /// <summary>
        /// Displays an error message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the error message.</param>
        /// <param name="stMessageKey">A unique string that identifies the localization of the message.</param>
        /// <param name="messageArguments">Arguments specifying the culture independent context of the message. You can use these when saving the message / error information to an external file or on logging files.</param>
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            // The message key and arguments are ignored, and output goes through the
            // single-argument form.
            Error(stMessage);
        }

        /// <summary>
        /// Displays a warning message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the warning message.</param>
        /// <param name="stMessageKey">A unique string that identifies the localization of the message.</param>
        /// <param name="messageArguments">Arguments specifying the culture independent context of the message. You can use these when saving the message / error information to an external file or on logging files.</param>
        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Warning(stMessage);
        }

        /// <summary>
        /// Displays an information message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the error message.</param>
        /// <param name="stMessageKey">A unique string that identifies the localization of the message.</param>
        /// <param name="messageArguments">Arguments specifying the culture independent context of the message. You can use these when saving the message / error information to an external file or on logging files.</param>
        public void Information(string stMessage, string stMessageKey, params object[] messageArguments)
        {
            Information(stMessage);
        }

        /// <summary>
        /// Displays a question message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the question message.</param>
        /// <param name="choice">The selection of supported user responses.</param>
        /// <param name="defaultResult">The value to be used for automatic responses.</param>
        /// <param name="stMessageKey">A unique string that identifies the localization of the message.</param>
        /// <param name="messageArguments">Arguments specifying the culture independent context of the message. You can use these when saving the message / error information to an external file or on logging files.</param>
        /// <returns>The value the user selected in the dialog.</returns>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments)
        {
            // The message key and arguments have no effect on the console prompt.
            return Prompt(stMessage, choice, defaultResult);
        }

        /// <summary>
        /// Displays a question message with an item list.
        /// </summary>
        /// <param name="stMessage">A localized string containing the question message.</param>
        /// <param name="items">The items that the message refers to.</param>
        /// <param name="choice">The selection of supported user responses.</param>
        /// <param name="defaultResult">The value to be used for automatic responses.</param>
        /// <param name="selection">On return, contains the array of flags indicating which of the specified <paramref name="items"/> are marked with the check-box. Reflects the chosen result for <paramref name="items"/>.</param>
        /// <param name="stMessageKey">A unique string that identifies the localization of the message.</param>
        /// <param name="messageArguments">Arguments specifying the culture independent context of the message. You can use these when saving the message / error information to an external file or on logging files.</param>
        /// <returns>
        /// The value the user selected in the dialog.
        /// </returns>
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments)
        {
            return Prompt(stMessage, items, choice, defaultResult, out selection);
        }

        /// <summary>
        /// Displays a question message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the question message.</param>
        /// <param name="choice">The selection of supported user responses.</param>
        /// <param name="defaultResult">The value to be used for automatic responses.</param>
        /// <param name="stStoreResultText">A localized string describing the store choice. This additional choice informs the calling application that the result is to be stored for next calls.</param>
        /// <param name="stStoredResultKey">A unique string that identifies the categorie of message.</param>
        /// <param name="stMessageKey">A unique string that identifies the localization of the message.</param>
        /// <param name="messageArguments">Arguments specifying the culture independent context of the message. You can use these when saving the message / error information to an external file or on logging files.</param>
        /// <returns>
        /// The value the user selected in the dialog.
        /// </returns>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments)
        {
            // The stored-result options are ignored, so every call asks again.
            return Prompt(stMessage, choice, defaultResult);
        }

        #region Interface IMessageService2
        /// <summary>
        /// Displays a question message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the question message.</param>
        /// <param name="choice">The selection of supported user responses.</param>
        /// <param name="defaultResult">The value to be used for automatic responses.</param>
        /// <param name="stStoreResultText">A localized string describing the store choice. This additional choice informs the calling application that the result is to be stored for next calls.</param>
        /// <param name="stStoredResultKey">A unique string that identifies the categorie of message.</param>
        /// <returns>The value the user selected in the dialog.</returns>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey)
        {
            // The store-result choice is not offered, so the question is asked each time.
            return Prompt(stMessage, choice, defaultResult);
        }
        #endregion

        #region Interface IMessageService3
        /// <summary>
        /// Resets the stored result.
        /// </summary>
        /// <param name="stStoredResultKey">A unique string that identifies the categorie of message.</param>
        public void ResetStoredResult(string stStoredResultKey)
        {
        }
        #endregion

        #region Interface IMessageService
        /// <summary>
        /// Displays an error message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the error message.</param>
        public void Error(string stMessage)
        {
            // Errors, warnings and information all go to standard error, so standard output
            // carries only the prompt text and the user's answers.
            System.Console.Error.WriteLine(Properties.Resources.Error, stMessage);
        }

        /// <summary>
        /// Displays a warning message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the warning message.</param>
        public void Warning(string stMessage)
        {
            System.Console.Error.WriteLine(Properties.Resources.Warning, stMessage);
        }

        /// <summary>
        /// Displays an information message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the information message.</param>
        public void Information(string stMessage)
        {
            System.Console.Error.WriteLine(Properties.Resources.Inforrmation, stMessage);
        }

        /// <summary>
        /// Displays a question message.
        /// </summary>
        /// <param name="stMessage">A localized string containing the question message.</param>
        /// <param name="choice">The selection of supported user responses.</param>
        /// <param name="defaultResult">The value to be used for automatic responses.</param>
        /// <returns>The value the user selected in the dialog.</returns>
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            // Silent mode never reads the console and hands back the caller's default unchanged,
            // so automated runs cannot block on a question.
            if (Silent)
            {
                return defaultResult;
            }

            switch (choice)
            {
                // A single OK choice has nothing to choose, so the message is shown as information
                // and any line of input continues.
                case PromptChoice.OK:
                    {
                        Information(stMessage);
                        // The OK prompt blocks until a line is read, even though the answer is
                        // always OK.
                        System.Console.WriteLine(Properties.Resources.EnterToContinue);
                        Console.ReadLine();
                        return PromptResult.OK;
                    }
                case PromptChoice.OKCancel:
                    // Each response list is shown in the order given here, so the index the user
                    // types maps straight back to the PromptResult at that position.
                    return PromptInternal(stMessage, defaultResult, PromptResult.OK, PromptResult.Cancel);
                case PromptChoice.YesNo:
                    return PromptInternal(stMessage, defaultResult,
                        PromptResult.Yes,
                        PromptResult.No);
                case PromptChoice.YesNoCancel:
                    return PromptInternal(stMessage, defaultResult,
                        PromptResult.Yes,
                        PromptResult.No,
                        PromptResult.Cancel);
                case PromptChoice.RetryCancel:
                    return PromptInternal(stMessage, defaultResult, PromptResult.Retry, PromptResult.Cancel);
                case PromptChoice.AbortRetryIgnore:
                    return PromptInternal(stMessage, defaultResult,
                        PromptResult.Abort,
                        PromptResult.Retry,
                        PromptResult.Ignore);
                default:
                    // Choices without a mapping here are rejected instead of being answered with a
                    // guess.
                    throw new ArgumentException("choice");
            }
        }

        /// <summary>
        /// Displays the prompt.
        /// </summary>
        /// <param name="stMessage">The st message.</param>
        /// <param name="defaultResult">The default result.</param>
        /// <param name="choices">The choices.</param>
        /// <returns>The prompt result.</returns>
        private PromptResult PromptInternal(string stMessage, PromptResult defaultResult, params PromptResult[] choices)
        {
            // Localized labels line up with choices by index, so choices[index] below is the
            // result behind the label the user picked.
            string[] localizedChoices = Array.ConvertAll(choices, Localize);
            // The default's position becomes the initial selection that Enter accepts.
            int selectedIndex = Array.IndexOf(choices, defaultResult);
            // Cancelling is disabled here, so the multiple-choice prompt always returns a valid
            // index into choices.
            int index = MultipleChoicePrompt(stMessage, localizedChoices, selectedIndex, false, "");

            return choices[index];
        }

        /// <summary>
        /// Localizes the specified result.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>The localized result.</returns>
        /// <exception cref="System.ArgumentException">result</exception>
        private string Localize(PromptResult result)
        {
            // Every PromptResult that PromptInternal or the item prompt can offer needs a label
            // here. Any other value throws.
            switch (result)
            {
                case PromptResult.OK:
                    return Properties.Resources.Option_OK;
                case PromptResult.Abort:
                    return Properties.Resources.Option_Abort;
                case PromptResult.Cancel:
                    return Properties.Resources.Option_Cancel;
                case PromptResult.Ignore:
                    return Properties.Resources.Option_Ignore;
                case PromptResult.No:
                    return Properties.Resources.Option_No;
                case PromptResult.Retry:
                    return Properties.Resources.Option_Retry;
                case PromptResult.Yes:
                    return Properties.Resources.Option_Yes;
            }

            throw new ArgumentException("result");
        }

        /// <summary>
        /// Displays a question message with an item list.
        /// </summary>
        /// <param name="stMessage">A localized string containing the question message.</param>
        /// <param name="items">The items that the message refers to.</param>
        /// <param name="choice">The selection of supported user responses.</param>
        /// <param name="defaultResult">The value to be used for automatic responses.</param>
        /// <param name="selection">On return, contains the array of flags indicating which of the specified <paramref name="items"/> are marked with the check-box. 
        /// Reflects the chosen result for <paramref name="items"/>.</param>
        /// <returns>The value the user selected in the dialog.</returns>
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            // Only a null item list is rejected. An empty list still prompts, with nothing to
            // tick.
            if (null == items)
            {
                throw new ArgumentNullException("options");
            }

            // In silent mode every item is left unticked and the default result is returned
            // without any check on choice or defaultResult.
            if (Silent)
            {
                selection = new bool[items.Length];
                return defaultResult;
            }

            selection = new bool[items.Length];
            string[] Keys;
            string[] helpNames;

            PromptResult[] results;
            // YesNoCancel and AbortRetryIgnore are not offered with an item list and throw here,
            // unlike in the plain Prompt.
            switch (choice)
            {
                case PromptChoice.OK:
                    {
                        Keys = new string[] { Properties.Resources.Key_OK };
                        helpNames = new string[] { Properties.Resources.Help_OK };
                        results = new PromptResult[] { PromptResult.OK };
                        break;
                    }
                case PromptChoice.OKCancel:
                    {
                        Keys = new string[] { Properties.Resources.Key_OK, Properties.Resources.Key_Cancel };
                        helpNames = new string[] { Properties.Resources.Help_OK, Properties.Resources.Help_Cancel };
                        results = new PromptResult[] { PromptResult.OK, PromptResult.Cancel };
                        break;
                    }
                case PromptChoice.YesNo:
                    {
                        Keys = new string[] { Properties.Resources.Key_Yes, Properties.Resources.Key_No };
                        helpNames = new string[] { Properties.Resources.Help_Yes, Properties.Resources.Help_No };
                        results = new PromptResult[] { PromptResult.Yes, PromptResult.No };
                        break;
                    }
                case PromptChoice.RetryCancel:
                    {
                        Keys = new string[] { Properties.Resources.Key_Retry, Properties.Resources.Key_Cancel };
                        helpNames = new string[] { Properties.Resources.Help_Retry, Properties.Resources.Help_Cancel };
                        results = new PromptResult[] { PromptResult.Retry, PromptResult.Cancel };
                        break;
                    }
                default:
                    throw new ArgumentException("choice");
            }

            // The default must be one of the responses offered for this choice, because both the
            // header and the cancel branch rely on it being in results.
            if (Array.IndexOf(results, defaultResult) == -1)
            {
                throw new ArgumentException("defaultResult");
            }

            // The item index field is as wide as the largest index needs: 10 items give Log10(10)
            // = 1 digit (indices 0 to 9), 11 items give ceil(1.04) = 2 digits, and 100 items give
            // 2 digits (0 to 99). Max(..., 2) keeps a single item at 1 digit and keeps an empty list
            // away from Log10(0); Min(...) then gives an empty list 0 digits, so no digit is accepted.
            double numDigits = Math.Min(selection.Length, Math.Ceiling(Math.Log10(Math.Max(selection.Length, 2))));
            // This per-keystroke filter lets digits into the buffer only up to numDigits. A letter
            // that matches the first character of a response key, ignoring case, replaces the
            // buffer with that result's enum name and ends input at once. Any other key is passed
            // on to the buffer.
            Func<StringBuilder, ConsoleKeyInfo, ConsoleUtils.ProcessState> ProcessChar =
                delegate (StringBuilder buffer, ConsoleKeyInfo key)
                {
                    if (char.IsDigit(key.KeyChar))
                    {
                        if (buffer.Length < numDigits)
                        {
                            return ConsoleUtils.ProcessState.UpdateBufferContents;
                        }

                        return ConsoleUtils.ProcessState.DoNothing;
                    }
                    else
                    {
                        for (int index = 0; index < Keys.Length; index++)
                        {
                            // Only the first character of each localized key is compared, so two
                            // keys that share a first letter make the later one unreachable from
                            // the keyboard.
                            if (char.ToLower(Keys[index][0]) == char.ToLower(key.KeyChar))
                            {
                                buffer.Clear();
                                // The enum name is written, not the key, so that Enum.TryParse
                                // below can turn the returned text back into a PromptResult
                                // whatever the display language.
                                buffer.Append(results[index].ToString());
                                return ConsoleUtils.ProcessState.ExitLoop;
                            }
                        }
                        return ConsoleUtils.ProcessState.UpdateBufferContents;
                    }
                };
            // The list is printed again after every toggle so the star markers show the current
            // ticks. Only an empty line, a null input or a typed result ends the loop.
            while (true)
            {
                System.Console.WriteLine(stMessage);
                if (results.Length == 1)
                {
                    System.Console.WriteLine(Properties.Resources.MultiSelectHeader, string.Join(" ", helpNames), Localize(defaultResult));
                }
                else if (results.Length >= 2)
                {
                    // With two or more results, the header names the default and one alternative.
                    // The alternative is the second result, or the first one when the default is
                    // itself the second. For YesNo with default No this gives "No" as the default
                    // and "Yes" as the alternative.
                    System.Console.WriteLine(Properties.Resources.MultiSelectHeaderCancellable, string.Join(" ", helpNames),
                        Localize(defaultResult), Localize(defaultResult == results[1] ? results[0] : results[1]));
                }
                for (int index = 0; index < items.Length; index++)
                {
                    if (selection[index] == true)
                    {
                        System.Console.WriteLine("*{0}*: {1}", index, items[index]);
                    }
                    else
                    {
                        System.Console.WriteLine(" {0} : {1}", index, items[index]);
                    }
                }
                Console.Write("->");
                // Cancelling is offered only when there are at least two results. This keeps the
                // null branch below from reaching results[1] on the single-result OK choice.
                string input = ConsoleUtils.ReadLine(results.Length > 1, char.IsDigit, false, ProcessChar);
                // A null input counts as cancel and returns the same alternative result that the
                // header shows, not necessarily PromptResult.Cancel.
                if (input == null)
                {
                    return defaultResult == results[1] ? results[0] : results[1];
                }
                else if (input.Length == 0)
                {
                    return defaultResult;
                }

                int number;
                // A number toggles the tick of that item. An index past the end only beeps, so the
                // user can fix it without leaving the prompt.
                if (int.TryParse(input, out number))
                {
                    // A negative number does not get here, because the keystroke filter lets in
                    // only digits and no minus sign.
                    if (number < selection.Length)
                    {
                        selection[number] = !selection[number];
                    }
                    else
                    {
                        System.Console.Beep();
                    }
                }
                else
                {
                    PromptResult result;
                    // Text that is not a number must be an enum name, which the key filter writes,
                    // to end the prompt. Any other text beeps and the list is shown again.
                    if (Enum.TryParse<PromptResult>(input, out result))
                    {
                        return result;
                    }
                    else
                    {
                        System.Console.Beep();
                    }
                }
            }
        }
        #endregion

        #region Interface IMessageService4
        /// <summary>
        /// This flag is settable, so callers can switch between automatic defaults and interactive
        /// prompts on the same instance at run time.
        /// </summary>
        public bool Silent
        {
            get => _bSilent;
            set => _bSilent = value;
        }
        #endregion 
    }

    /// <summary>
    /// Option for a profile to be handled
    /// </summary>
    /// <remarks></remarks>
    class ElreViaOptionProfile : PELTELOR.ElreVia.Core.Commands.ICommandLineOptionDescription, PELTELOR.ElreVia.Core.Commands.ICommandLineDescription
    {
        #region ICommandLineOptionDescription Members
        /// <summary>
        /// Each option and switch may appear only once on the command line and none is required.
        /// </summary>
        public bool Unique => true;

        public string CmdName
        {
            get
            {
                // This is the command-line name of the profile option. It takes a value, defaults
                // to empty and has no alias.
                return "profile";
            }
        }

        public string CmdDescription
        {
            get
            {
                return PelreLin.FenlaRex.Properties.Resources.ElreViaOptionProfile_Description;
            }
        }

        public bool Mandatory
        {
            get
            {
                return false;
            }
        }

        public string AliasFor
        {
            get
            {
                return string.Empty;
            }
        }

        public string DefaultValue
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Any value is accepted here, so this description does no checking of its own.
        /// </summary>
        public void Check(string value)
        {
        }
        #endregion
    }

    /// <summary>
    /// Option for a culture to be handled
    /// </summary>
    /// <remarks></remarks>
    class ElreViaOptionCulture : PELTELOR.ElreVia.Core.Commands.ICommandLineOptionDescription, PELTELOR.ElreVia.Core.Commands.ICommandLineDescription
    {
        #region ICommandLineOptionDescription Members
        public bool Unique => true;

        public string CmdName
        {
            get
            {
                // This is the command-line name of the culture option. It takes a value, defaults
                // to empty and has no alias.
                return "culture";
            }
        }

        public string CmdDescription
        {
            get
            {
                return PelreLin.FenlaRex.Properties.Resources.ElreViaOptionCulture_Description;
            }
        }

        public bool Mandatory
        {
            get
            {
                return false;
            }
        }

        public string AliasFor
        {
            get
            {
                return string.Empty;
            }
        }

        public string DefaultValue
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Any culture string is accepted here, and this description does no validation.
        /// </summary>
        public void Check(string value)
        {
        }
        #endregion
    }

    /// <summary>
    /// Switch for a NoUI handler
    /// </summary>
    /// <remarks></remarks>
    class ElreViaSwitchNoUI : PELTELOR.ElreVia.Core.Commands.ICommandLineSwitchDescription, PELTELOR.ElreVia.Core.Commands.ICommandLineDescription
    {
        #region ICommandLineSwitchDescription Members
        public bool Unique => true;

        public string CmdName
        {
            get
            {
                // The noUI switch takes no value. Its presence alone has effect.
                return "noUI";
            }
        }

        public string CmdDescription
        {
            get
            {
                return PelreLin.FenlaRex.Properties.Resources.ElreViaSwitchNoUI_Description;
            }
        }

        public bool Mandatory
        {
            get
            {
                return false;
            }
        }

        public string AliasFor
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion
    }

    /// <summary>
    /// Switch for skipping unlicensed plugins.
    /// </summary>
    class ElreViaSwitchSkipUnlicensedPlugins : PELTELOR.ElreVia.Core.Commands.ICommandLineSwitchDescription, PELTELOR.ElreVia.Core.Commands.ICommandLineDescription
    {
        #region ICommandLineSwitchDescription Members
        public bool Unique => true;

        public string CmdName
        {
            get
            {
                // This switch takes no value. The name is all lower case and has no alias.
                return "skipunlicensedplugins";
            }
        }

        public string CmdDescription
        {
            get
            {
                return PelreLin.FenlaRex.Properties.Resources.ElreViaSwitchsSkipUnlicensedPlugins_Description;
            }
        }

        public bool Mandatory
        {
            get
            {
                return false;
            }
        }

        public string AliasFor
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion
    }
}
