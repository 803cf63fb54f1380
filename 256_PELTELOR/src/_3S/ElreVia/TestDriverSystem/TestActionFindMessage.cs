/*
 * Implements the FindMessage test action, which searches the system message storage for a message
 * that passes optional text, key, severity and category filters. The test then fails depending on
 * whether a match was expected. Execute reads its parameters through Helpers.Configuration,
 * collects messages from the chosen categories, and keeps the first match. It writes an HTML
 * filter summary and the related messages to the report, and only then checks the outcome.
 * ValidateConfiguration checks the stored severity and check-for values without input arguments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Messages;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.TestDriverSystem.ConfigPages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    internal class TestActionFindMessage : TestActionBase
    {
        public const string VERB = "FindMessage";
        
        public const string CFG_MSGTEXT = "MsgText";
        public const string CFG_MSGKEY = "MsgKey";
        public const string CFG_SEVERITY = "Severity";
        public const string CFG_CATEGORY = "Category";

        public const string CFG_CHECKFOR = "CheckFor";
        
        /// <summary>
        /// Built once per instance when TestRunner creates the action, which triggers
        /// Factories.ConfigEntry on first use; each description pairs a CFG_ key with its localized
        /// text.
        /// </summary>
        private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[]
        {
            Factories.ConfigEntry.CreateDescription(CFG_MSGTEXT, Strings.Description_CFG_MSGTEXT),
            Factories.ConfigEntry.CreateDescription(CFG_MSGKEY, Strings.Description_CFG_MSGKEY),
            Factories.ConfigEntry.CreateDescription(CFG_SEVERITY, Strings.Description_CFG_SEVERITY),
            Factories.ConfigEntry.CreateDescription(CFG_CATEGORY, Strings.Description_CFG_CATEGORY),
            Factories.ConfigEntry.CreateDescription(CFG_CHECKFOR, Strings.Description_CFG_CHECKFOR)
        };

        // IDriver.ConfigurationDescription
        public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
        {
            get { return _configDescriptions; }
        }

        public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            return new ITestCaseConfiguratorPage[]{ new FindMessagePage(action)};
        }

        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs,
            ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            //validate input parameters.
            string stMsgText = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_MSGTEXT, inputArgs);
            string stMsgKey = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_MSGKEY, inputArgs);

            bool bAllSeverities = false;
            Severity severity = Severity.CriticalError; //default value
            string stSeverity = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_SEVERITY, inputArgs);
            // An empty severity or the all value turns off severity filtering. Any other value
            // must parse as a Severity (Enum.TryParse also accepts numeric text), otherwise the
            // severity entry is reported as invalid.
            if (String.IsNullOrEmpty(stSeverity) || stSeverity.Equals(CONFIG_VALUE_ALL) )
            {
                bAllSeverities = true;
            }
            else if (!Enum.TryParse(stSeverity, out severity))
            {
                throw new TestActionConfigurationEntryException(Strings.Error_InvalidSeverity + stSeverity, CFG_SEVERITY);
            }

            string stCategory = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_CATEGORY, inputArgs);
            bool bCheckFor = Helpers.Configuration.GetBoolParameterValue(action, CFG_CHECKFOR, inputArgs);
            try
            {
                // GetCategories returns a fresh list, so clearing it below leaves the storage's
                // own collection untouched. It throws when no category exists, and the catch below
                // wraps that exception.
                List<IMessageCategory> categories = Utilities.GetCategories();

                IMessageCategory setCategory = null;
                if (!string.IsNullOrEmpty(stCategory) && !stCategory.Equals(CONFIG_VALUE_ALL))
                {

                    bool bCatFound = false;
                    // The loop does not stop at the first hit, so if several categories share the
                    // same text the last one is kept; the comparison is case-sensitive.
                    foreach (var category in categories)
                    {
                        if(category.Text.Equals(stCategory))
                        {
                            bCatFound = true;
                            setCategory = category;
                        }
                    }
                    if (!bCatFound)
                    {
                        throw new TestFailedException(Strings.Error_CategoryNotFound + stCategory);
                    }
                    // if a valid category is available -> use only this messages...
                    categories.Clear();
                    categories.Add(setCategory);
                }

                //get all messages of available categories
                LList<IMessageWithCategory> messages = new LList<IMessageWithCategory>();
                // Messages are gathered in category order and then in storage order, and this
                // order decides which message counts as the first match.
                foreach(var category in categories)
                {
                    foreach(var msg in Core.SystemInstances.MessageStorage.GetMessages(category))
                    {
                        messages.Add(new MessageWithCategory(msg, category.Text));
                    }
                }

                IMessageWithCategory result = null;

                //---find message------------------------------------------------------------------
                foreach (var msg in messages)
                {
                    var internalMsg = msg.Message;

                    // Filters are applied in the order severity, text, key. An empty text or key
                    // filter accepts every message, and the text filter uses the * and ? wildcards
                    // of MatchWildCards without regard to case.
                    if (bAllSeverities || (internalMsg.Severity == severity))
                    {
                        if (string.IsNullOrEmpty(stMsgText) || Utilities.MatchWildCards(stMsgText, internalMsg.Text))
                        {
                            // Without a key filter, messages that carry no prefix or number can
                            // still match; with a key filter, such messages are skipped.
                            if (!string.IsNullOrEmpty(stMsgKey))
                            {
                                var m4 = internalMsg as IMessage4;
                                if (m4 == null || m4.Prefix == null)
                                {
                                    continue; //no key available, go on with the next message
                                }
                                if (m4.Number == null)
                                {
                                    continue; //no key available, go on with the next message
                                }
                                // The key is the prefix followed by the number padded to four
                                // digits when the number is an integer. For example, prefix E and
                                // number 12 give E0012, which the filter E00* matches.
                                string stMessageKey = string.Format("{0}{1:d4}", m4.Prefix, m4.Number);
                                if (!Utilities.MatchWildCards(stMsgKey, stMessageKey))
                                {
                                    continue; //filter set, but doesn't match -> go on with the next message
                                }
                            }
                            // Only the first matching message is kept, and the search stops there.
                            result = msg;
                            break;
                        }
                    }
                }
                //---------------------------------------------------------------------------------

                // write filter information
                var sb = new StringBuilder();
                // The summary always lists the expectation, then one item per active filter. For
                // example, text Err* with no other filter gives two list items.
                sb.AppendFormat("<h3>{0}</h3>\n", Strings.Title_Filters);
                sb.AppendLine("<ul>");
                if (bCheckFor)
                {
                    sb.AppendFormat("\t<li>{0}</li>\n", Strings.Filter_AtLeastOneMessageMustMatch);
                }
                else
                {
                    sb.AppendFormat("\t<li>{0}</li>\n", Strings.Filter_NoMessageShouldMatch);
                }
                if (!String.IsNullOrEmpty(stMsgText))
                {
                    sb.AppendFormat("\t<li>{0}: {1}</li>\n", Strings.Filter_Text, stMsgText);
                }
                if (!String.IsNullOrEmpty(stMsgKey))
                {
                    sb.AppendFormat("\t<li>{0}: {1}</li>\n", Strings.Filter_Key, stMsgKey);
                }
                if (!bAllSeverities)
                {
                    sb.AppendFormat("\t<li>{0}: {1}</li>\n", Strings.Filter_Severity, MsgSeverity.GetTranslatedSeverity(severity));
                }
                if (!string.IsNullOrEmpty(stCategory) && !stCategory.Equals(CONFIG_VALUE_ALL))
                {
                    sb.AppendFormat("\t<li>{0}: {1}</li>\n", Strings.Filter_Category, stCategory);
                }
                sb.AppendLine("</ul>");
                // Written before the outcome check so the report keeps the filter summary even
                // when the action fails below.
                context.ReportHelper.AddResultInformation(sb.ToString());

                // Only report helpers that also implement IReportHelper2 receive message lists;
                // others get just the summary.
                var extendedReport = context.ReportHelper as IReportHelper2;
                if (extendedReport != null)
                {
                    if (bCheckFor)
                    {
                        if (result != null)
                        {
                            extendedReport.AddMessages(Strings.Title_MatchingMessage, new IMessageWithCategory[1] { result });
                        }
                        else
                        {
                            // When a required message is missing, the collected messages are
                            // listed in place of a match.
                            extendedReport.AddMessages(Strings.Title_AvailableMessages, messages.ToArray(), 20);
                        }
                    }
                    else
                    {
                        if (result != null)
                        {
                            extendedReport.AddMessages(Strings.Title_MatchingMessage, new IMessageWithCategory[1] { result });
                        }

                        // When no match is wanted, the collected messages are listed whether or
                        // not one matched, after the match itself if there is one.
                        extendedReport.AddMessages(Strings.Title_AvailableMessages, messages.ToArray(), 20);
                    }
                }


                //check condition
                if (result == null && bCheckFor)
                {
                    throw new TestFailedException(Strings.Error_MessageNotFoundButShouldBeThere);
                }
                if (result != null && !bCheckFor)
                {
                    throw new TestFailedException(Strings.Error_MessageFoundButShouldNotBeThere);
                }
            }
            catch (Exception ex)
            {
                // Every exception from the try block is rethrown as a new TestFailedException,
                // including the TestFailedException instances thrown above. The new message starts
                // with the storage-failure text and keeps the original exception as its inner
                // exception.
                throw new TestFailedException(Strings.Error_FindMessageInMessageStorageFailed + ex.Message, ex);
            }
        }

        // IDriver.ValidateConfiguration
        public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            // Uses the extended helper overload, which reads stored values without input
            // arguments.
            ITestConfigurationHelper2 cfgHelper = Helpers.Configuration as ITestConfigurationHelper2;

            List<IMessage> messages = new List<IMessage>();

            IConfigurationMessage message;

            string stSeverity = cfgHelper.GetOptionalStringParameterValue(action, CFG_SEVERITY); //allows null!
            // Values containing a brace are skipped here and left to Execute, which reads them
            // through the input arguments. Empty text and the all value are also valid, so only
            // other text that does not parse as a Severity produces an error message.
            if (!String.IsNullOrEmpty(stSeverity) && !stSeverity.Contains("{") && stSeverity != CONFIG_VALUE_ALL)
            {
                Severity severity;
                if (!Enum.TryParse(stSeverity, out severity))
                {
                    messages.Add(Factories.MessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_InvalidSeverity + stSeverity, CFG_SEVERITY, stSeverity));
                }
            }
            // The helper validates the check-for flag and supplies the message to add when it
            // reports failure.
            if (!cfgHelper.ValidateBoolParameterValue(action, CFG_CHECKFOR, out message))
            {
                messages.Add(message);
            }

            return messages;
        }
    }
}
