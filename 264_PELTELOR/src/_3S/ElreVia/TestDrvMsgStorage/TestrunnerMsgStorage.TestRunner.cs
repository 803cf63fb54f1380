/*
 * Implements a test driver with three verbs on the message storage: FindMsg, Clear and StoreMsgs.
 * Execute and CreateConfigPages dispatch on action.Command.Verb, and both first check
 * APActivator.Singleton.CheckForActiveActivator(). If that check fails, Execute throws and the
 * configuration calls return empty arrays. FindMsg collects messages per category, picks the first
 * one that matches the severity, text and key filters, reports the filters and the messages, and
 * then fails or passes depending on CheckFor. StoreMsgs loads a StoreMsgsModel, filters the
 * storage entries the same way, and writes their text to a file or to the clipboard. Clear empties
 * either one category or all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.APTestDriverActivator;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Messages;
using APEnvironment = PELTELOR.ElreVia.TestDrvLogMsgStorage.APEnvironment;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.TestDrvMsgStorage
{
    /// <summary>
    /// Runner registered under RUNNER_NAME. Every verb handler reads its settings from
    /// action.Configuration or from a StoreMsgsModel when it is called, and keeps no state between
    /// calls.
    /// </summary>
    [TypeGuid("{4D66E03B-122B-4167-A558-46A61CD80FA9}")]
    class MsgStorageTestRunner : ITestRunner2, ITestCaseConfigurator
    {
        #region fields
        public const string RUNNER_NAME = "ElreVia.MsgStorage";
        
        // Verbs
        private const string VERB_MSGSTORAGEFINDMSG = "FindMsg";
        /// <summary>
        /// These verb strings are matched in the switches of CreateConfigPages and Execute and are
        /// listed in LIST_OF_VERBS. Renaming one means changing it in all three places.
        /// </summary>
        private const string VERB_MSGSTORAGECLEAR = "Clear";
        private const string VERB_MSGSTORAGESTORE = "StoreMsgs";
        
        // Configuration Entries
        public const string CFG_MSGTEXT = "MsgText";
        /// <summary>
        /// Keys into action.Configuration. FindMsg reads the first five. CategoryClear is read only
        /// by Clear.
        /// </summary>
        public const string CFG_SEVERITY = "Severity";
        public const string CFG_CATEGORY = "Category";
        public const string CFG_CHECKFOR = "CheckFor";
        public const string CFG_MSGKEY = "MsgKey";
        public const string CFG_CATEGORYCLEAR = "CategoryClear";

        #endregion

        #region ITestRunner+-
        /// <summary>
        /// Name of the test runner.
        /// </summary>
        public string Name
        {
            get { return RUNNER_NAME; }
        }

        /// <summary>
        /// Description of the test runner.
        /// </summary>
        public string Description
        {
            get { return "Provides functionality for searching messages in the message storage"; }
        }
        
        /// <summary>
        /// Creating config pages for the test action. Each page is responsible for editing one specific action verb.
        /// </summary>
        /// <param name="action">Test action for editing.</param>
        /// <returns>Configuration pages which can modify the test action.</returns>
        public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            // Returns different things in different cases: an empty array when the driver is not
            // active, null for an unknown verb, and a single page otherwise.
            if (APActivator.Singleton.CheckForActiveActivator())
            {
                switch (action.Command.Verb)
                {
                    case VERB_MSGSTORAGEFINDMSG:
                        return new ITestCaseConfiguratorPage[] { new MsgStorageFindMsg(action) };

                    case VERB_MSGSTORAGECLEAR:
                        return new ITestCaseConfiguratorPage[] { new MsgStorageClear(action) };

                    case VERB_MSGSTORAGESTORE:
                        return new ITestCaseConfiguratorPage[] { new MsgStorageStoreMsgs(action) };

                    default:
                        return null;
                }
            }
            else
            {
                return new ITestCaseConfiguratorPage[0];
            }
        }
        #endregion

        #region ITestRunner+
        /// <summary>
        /// Executes the specified action.
        /// </summary>
        /// <param name="action">Action to execute.</param>
        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
        {
            // Forwards the call with a null execution context.
            Execute(action, inputArgs, outputArgs, null);
        }

        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            // The activator is checked on every call, before dispatch, so no verb runs while the
            // driver is disabled.
            if (APActivator.Singleton.CheckForActiveActivator())
            {
                switch (action.Command.Verb)
                {
                    case VERB_MSGSTORAGEFINDMSG:
                        MsgStorageFindMsg(action, context);
                        break;

                    case VERB_MSGSTORAGECLEAR:
                        MsgStorageClear(action);
                        break;

                    case VERB_MSGSTORAGESTORE:
                        MsgStorageStore(action, inputArgs);
                        break;

                    default:
                        throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
                }
            }
            else
            {
                throw new TestPreconditionsException("TestDriver is not enabled.");
            }
        }
        #endregion

        #region private Runner Methods
        /// <summary>
        /// First gathers the candidate messages: from every category, or from the one named in
        /// Category. It then scans them in order and keeps the first message that passes the
        /// severity, text and key filters. Next it writes an HTML summary of the filters and the
        /// relevant messages to the report. Last, it decides the result from CheckFor: when
        /// CheckFor is true a match is required, and otherwise a match makes the test fail.
        /// </summary>
        private void MsgStorageFindMsg(ITestAction action, IExecutionContext context)
        {
            try
            {
                ITestActionConfigurationEntry categoryCfg = action.Configuration[CFG_CATEGORY];

                //Generate list of message categories
                List<IMessageCategory> allCategories = MsgStorageHelper.GetCategories();
                IMessageCategory currentCategory = null;

                // An empty value or "All" keeps every category. Otherwise the loop does not break,
                // so if several categories share the name, the last one wins. A name with no
                // category fails the test.
                if ((!categoryCfg.Value.Equals("")) && (!categoryCfg.Value.Equals("All")))
                {
                    bool categoryFound = false;
                    foreach (IMessageCategory mc in allCategories)
                    {
                        if (mc.Text.Equals(categoryCfg.Value)) {
                            categoryFound = true;
                            currentCategory = mc;
                        }
                    }
                    if (!categoryFound)
                    {
                        throw new TestFailedException("Category not found: " + categoryCfg.Value);
                    }
                    // The list from GetCategories is emptied and refilled with the single chosen
                    // category.
                    allCategories.Clear();
                    allCategories.Add(currentCategory);
                }

                //Create message to be analyzed
                List<IMessageWithCategory> messages = new List<IMessageWithCategory>();
                foreach (IMessageCategory messageCategory in allCategories) {

                    // Messages are flattened category by category, in storage order. This order
                    // decides which message counts as "first" when several match.
                    IMessage[] categoryMessages = APEnvironment.MessageStorage.GetMessages(messageCategory);
                    foreach (IMessage message in categoryMessages) {
                        messages.Add(new MessageWithCategory(message, messageCategory.Text));
                    }
                }


                ITestActionConfigurationEntry msgEntryText = action.Configuration[CFG_MSGTEXT];
                ITestActionConfigurationEntry msgEntrySeverity = action.Configuration[CFG_SEVERITY];
                ITestActionConfigurationEntry msgEntryCategory = action.Configuration[CFG_CATEGORY];
                ITestActionConfigurationEntry msgEntryEntryKey = action.Configuration[CFG_MSGKEY];



                IMessageWithCategory message_match = null;
                foreach (IMessageWithCategory messageWithCategory in messages)
                {
                    IMessage message = messageWithCategory.Message;
                    // An empty severity or "All" lets every severity through. Any other value must
                    // equal message.Severity.ToString() exactly, including case.
                    if (!msgEntrySeverity.Value.Equals(""))
                    {
                        if (!msgEntrySeverity.Value.Equals("All"))
                        {
                            if (!msgEntrySeverity.Value.Equals(message.Severity.ToString()))
                            {
                                continue;
                            }
                        }
                    }

                    // A missing or empty text filter matches every message. Otherwise the text
                    // must match the wildcard pattern through
                    // MessageHelper.MatchWildCards(pattern, text).
                    if (msgEntryText == null || String.IsNullOrEmpty(msgEntryText.Value) || MessageHelper.MatchWildCards(msgEntryText.Value, message.Text))
                    {
                        // With a key filter set, a message qualifies only if it is an IMessage4
                        // with a non-null Prefix and a Number. The key is the prefix followed by
                        // the number padded to at least four digits. For example, prefix "AB" with
                        // number 7 gives "AB0007", and number 12345 gives "AB12345".
                        if (msgEntryEntryKey != null && !String.IsNullOrEmpty(msgEntryEntryKey.Value))
                        {
                            IMessage4 message4 = message as IMessage4;
                            if (message4 == null || message4.Prefix == null)
                            {
                                continue;
                            }
                            if (!message4.Number.HasValue)
                            {
                                continue;
                            }
                            string stMessageKey = String.Format("{0}{1:d4}", message4.Prefix, message4.Number);
                            if (!MessageHelper.MatchWildCards(msgEntryEntryKey.Value, stMessageKey))
                            {
                                continue;
                            }
                        }
                        // The search stops at the first match, so at most one message is ever
                        // reported as matching.
                        message_match = messageWithCategory;
                        break;
                    }
                }

                //Generate results
                bool checkFor = action.Configuration[CFG_CHECKFOR].Value.Equals("true");

                // CheckFor is true only for the exact lowercase string "true". The HTML list
                // states the expectation, and then each active filter, using the same
                // empty-or-"All" rules as the matching above.
                StringBuilder filters = new StringBuilder();
                filters.AppendFormat("<h3>{0}</h3>\n", "Filters");
                filters.AppendLine("<ul>");
                if (checkFor)
                {
                    filters.AppendFormat("\t<li>{0}</li>\n", "At least one message must match");
                }
                else
                {
                    filters.AppendFormat("\t<li>{0}</li>\n", "No messages should match");
                }
                if (msgEntryText != null && !String.IsNullOrEmpty(msgEntryText.Value))
                {
                    filters.AppendFormat("\t<li>{0}: {1}</li>\n", "Text", msgEntryText.Value);
                }
                if (msgEntryEntryKey != null && !String.IsNullOrEmpty(msgEntryEntryKey.Value))
                {
                    filters.AppendFormat("\t<li>{0}: {1}</li>\n", "Key", msgEntryEntryKey.Value);
                }
                if (!msgEntrySeverity.Value.Equals("") && !msgEntrySeverity.Value.Equals("All"))
                {
                    filters.AppendFormat("\t<li>{0}: {1}</li>\n", CFG_SEVERITY, msgEntrySeverity.Value);
                }
                if ((!msgEntryCategory.Value.Equals("")) && (!msgEntryCategory.Value.Equals("All")))
                {
                    filters.AppendFormat("\t<li>{0}: {1}</li>\n", CFG_CATEGORY, msgEntryCategory.Value);
                }
                filters.AppendLine("</ul>");
                context.ReportHelper.AddResultInformation(filters.ToString(), Scope.Execution);

                // Message lists are added only when the report helper also implements
                // IReportHelper2. With an expected match, the report shows either that match or
                // the available messages. With no match expected, it shows any match and always
                // the available messages.
                IReportHelper2 reportHelper = context.ReportHelper as IReportHelper2;
                if (reportHelper != null)
                {
                    if (checkFor)
                    {
                        if (message_match != null)
                        {
                            reportHelper.AddMessages("Matching Message", new IMessageWithCategory[] { message_match }, Scope.Execution);
                        }
                        else
                        {
                            reportHelper.AddMessages("Available Messages", messages.ToArray(), 20, Scope.Execution);
                        }
                    }
                    else
                    {
                        if (message_match != null)
                        {
                            reportHelper.AddMessages("Matching Message", new IMessageWithCategory[] { message_match }, Scope.Execution);
                        }
                        reportHelper.AddMessages("Available Messages", messages.ToArray(), 20, Scope.Execution);
                    }

                }
 
                // The verdict comes after the reporting so the report holds the evidence. These
                // exceptions are caught below and wrapped again, so the final text reads, for
                // example, "Find message in message storage failed: Expected message not found".
                if (message_match == null && checkFor)
                {
                    throw new TestFailedException("Expected message not found");
                }
                if (message_match != null && !checkFor)
                {
                    throw new TestFailedException("Unexpected message found");
                }
            }
            catch (Exception ex)
            {
                throw new TestFailedException("Find message in message storage failed: " + ex.Message, ex);
            }

        }

        /// <summary>
        /// Clears every category of APEnvironment.MessageStorage when CategoryClear is empty or
        /// "All". An unknown category name returns without clearing anything and without failing,
        /// whereas FindMsg and StoreMsgs throw in that case.
        /// </summary>
        private void MsgStorageClear(ITestAction action)
        {
            try
            {
                ITestActionConfigurationEntry categoryCfg = action.Configuration[CFG_CATEGORYCLEAR];
                IList<IMessageCategory> categories = APEnvironment.MessageStorage.Categories;
                IMessageCategory currentCategory = null;
                if ((!categoryCfg.Value.Equals("")) && (!categoryCfg.Value.Equals("All")))
                {
                    bool categoryFound = false;
                    foreach (IMessageCategory mc in categories)
                    {
                        if (mc.Text.Equals(categoryCfg.Value))
                        {
                            categoryFound = true;
                            currentCategory = mc;
                        }
                    }
                    if (!categoryFound)
                    {
                        return;
                    }
                    // Only the local variable is reassigned, so the storage's Categories list is
                    // not changed here.
                    categories = new IMessageCategory[] { currentCategory };
                }
                foreach (IMessageCategory mc in categories)
                {
                    APEnvironment.MessageStorage.ClearMessages(mc);
                }
            }
            catch (Exception ex)
            {
                throw new TestFailedException("Clear message storage failed: " + ex.Message, ex);
            }
        }


        /// <summary>
        /// Loads the settings with placeholder substitution, narrows the categories, and collects
        /// their MsgStorageMessage entries. It keeps the entries that pass the key, severity and
        /// text filters, in that order. It then writes the kept entries with the chosen backend.
        /// This method has no outer catch, so its TestFailedExceptions reach the caller unwrapped.
        /// </summary>
        private void MsgStorageStore(ITestAction action, ITestCaseInputArguments inputArgs)
        {
            StoreMsgsModel model = new StoreMsgsModel();
            model.Load(TestrunnerHelper.CreateDataWrapper(action), inputArgs);
            List<IMessageCategory> allCategories = MsgStorageHelper.GetCategories();
            IMessageCategory currentCategory = null;
            // Uses the same category rule as FindMsg: empty or "All" means all categories, the
            // last category with a matching name wins, and an unknown name fails.
            if (!model.Category.Equals(String.Empty) && !model.Category.Equals("All"))
            {
                bool categoryFound = false;
                foreach (IMessageCategory mc in allCategories)
                {
                    if (mc.Text.Equals(model.Category))
                    {
                        categoryFound = true;
                        currentCategory = mc;
                    }
                }
                if (!categoryFound)
                {
                    throw new TestFailedException("Category not found: " + model.Category);
                }
                allCategories.Clear();
                allCategories.Add(currentCategory);
            }
            List<MsgStorageMessage> msgsCategory = new List<MsgStorageMessage>();
            foreach (IMessageCategory mc in allCategories)
            {
                msgsCategory.AddRange(MsgStorageHelper.GetMsgStorageEntries(mc));
            }

            List<MsgStorageMessage> lomsgsToBeStored = new List<MsgStorageMessage>();

            foreach (MsgStorageMessage msg in msgsCategory)
            {
                string messageKey;
                // The key filter is applied only when MessageKey is non-empty. It uses the same
                // prefix plus four-digit-number format as FindMsg, and skips entries that lack
                // either part.
                if (!model.MessageKey.Equals(String.Empty))
                {
                    if (msg.Prefix == null)
                    {
                        continue;
                    }
                    if (!msg.Number.HasValue)
                    {
                        continue;
                    }
                    messageKey = String.Format("{0}{1:d4}", msg.Prefix, msg.Number);
                    if (!MessageHelper.MatchWildCards(model.MessageKey, messageKey))
                    {
                        continue;
                    }
                }
                // Severity is compared with Equals against msg.Severity, and empty or "All"
                // accepts any severity. An empty MessageFilter accepts any text; otherwise the
                // text is matched with wildcards.
                if (model.Severity.Equals(String.Empty) || (model.Severity.Equals("All")) || model.Severity.Equals(msg.Severity))
                {
                    if (model.MessageFilter.Equals(String.Empty) || (MessageHelper.MatchWildCards(model.MessageFilter, msg.Text)))
                    {
                        lomsgsToBeStored.Add(msg);
                    }
                }
            }

            // Backend names are matched exactly and with case. Any other value, including an empty
            // one, fails after filtering has already run.
            switch (model.Backend)
            {
                case "PlainTextFile":
                    if (model.BackendOptions.Equals(String.Empty))
                    {
                        throw new TestFailedException("Empty options are invalid for backend \"PlainTextFile\"");
                    }
                    else
                    {
                        // The ToString results are joined with no separator, so any line breaks in
                        // the output come from MsgStorageMessage.ToString.
                        StringBuilder stBuilder = new StringBuilder();
                        foreach (MsgStorageMessage msg in lomsgsToBeStored)
                        {
                            stBuilder.Append(msg.ToString());
                        }
                        try
                        {
                            // BackendOptions is used as the file path. StreamWriter(path) creates
                            // the file or overwrites one that exists.
                            using (StreamWriter writer = new StreamWriter(model.BackendOptions))
                            {
                                writer.Write(stBuilder.ToString());
                                writer.Close();
                            }
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            // File errors become TestFailedException carrying only the original
                            // message. Other exceptions, such as ArgumentException for an invalid
                            // path, pass through unchanged.
                            throw new TestFailedException(ex.Message);
                        }
                        catch (DirectoryNotFoundException ex)
                        {
                            throw new TestFailedException(ex.Message);
                        }
                        catch (IOException ex)
                        {
                            throw new TestFailedException(ex.Message);
                        }
                    }
                    break;

                case "Clipboard":
                    // The clipboard is cleared first, so a run with no matching entries leaves it
                    // empty instead of keeping old content. SetText is called only for non-empty
                    // text, because it rejects an empty string.
                    Clipboard.Clear();
                    StringBuilder sb = new StringBuilder();
                    foreach (MsgStorageMessage msg in lomsgsToBeStored)
                    {
                        sb.Append(msg.ToString());
                    }
                    if (sb.Length > 0)
                    {
                        Clipboard.SetText(sb.ToString());
                    }
                    break;

                default:
                    throw new TestFailedException(String.Format("Unkown backend \"{0}\" used.", model.Backend));
            }
        }
        #endregion

        /// <summary>
        /// Offers the three verbs only while the driver is active, and an empty array otherwise.
        /// </summary>
        public string[] Verbs
        {
            get
            {
                if (APActivator.Singleton.CheckForActiveActivator())
                {                    
                    return LIST_OF_VERBS;
                }
                else
                {
                    return new string[0];
                }
            }
        }

        /// <summary>
        /// Returns no entry descriptions for any verb.
        /// </summary>
        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
        {
            return new ITestConfigurationEntryDescription[0];
        }

        /// <summary>
        /// Returned by Verbs in the order FindMsg, Clear, StoreMsgs.
        /// </summary>
        string[] LIST_OF_VERBS = new string[]
        {	VERB_MSGSTORAGEFINDMSG,
            VERB_MSGSTORAGECLEAR,
            VERB_MSGSTORAGESTORE
        };
    }
}
