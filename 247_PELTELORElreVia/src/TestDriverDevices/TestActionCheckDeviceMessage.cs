/*
 * Checks a device's logger messages for a match and fails the test when the outcome differs from
 * what the configuration asks for. Execute reads the configured entries and opens a shared online
 * connection to the device that CheckDeviceExistant finds. For each logger it then reverses the
 * entries and removes those outside the range, severity, component and search filters, gathering
 * the rest. After releasing the connection it writes an HTML summary of the active filters and the
 * matching or available messages into the report, decides pass or fail, and may store the found
 * message text in an output variable. ValidateConfiguration checks the same entries without a
 * device and returns the problems as messages instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Online;
using System.Text.RegularExpressions;
using System.Globalization;

namespace PELTELOR.ElreVia.TestDriverDevices
{
    /// <summary>
    /// Holds the action's entry names, option values and two entry points as constants and static
    /// methods only. All run state lives in Execute's locals.
    /// </summary>
    internal static class TestActionCheckDeviceMessage
    {
        public const string VERB = "CheckDeviceMessage";

        #region test configuration entries
        /// <summary>
        /// Entry keys read through TestConfigurationHelper. Some keys also serve as option values:
        /// Range takes SinceMsgText, SinceMsgID or SinceTime, and ComponentMatchType takes
        /// Components or ComponentIds. The chosen value is therefore also the key of the entry
        /// Execute reads next.
        /// </summary>
        public const string CFG_SEARCH_TYPE = "SearchType";
        public const string CFG_SEARCH_PATTERN = "SearchPattern";
        public const string CFG_SEARCH_ID = "SearchID";
        public const string CFG_SEARCH_RAW_MSG_INCL_PARAMS = "RawMsgIncludingParams";
        public const string CFG_RANGE_TYPE = "Range";
        public const string CFG_RANGE_SINCEMSGTEXT = "SinceMsgText";
        public const string CFG_RANGE_SINCEMSGID = "SinceMsgID";
        public const string CFG_RANGE_SINCETIME = "SinceTime";
        public const string CFG_LOGGER = "Logger";
        public const string CFG_SEVERITY = "Severity";
        public const string CFG_COMPONENTMATCHTYPE = "ComponentMatchType";
        public const string CFG_COMPONENTS = "Components";
        public const string CFG_COMPONENTIDS = "ComponentIds";
        public const string CFG_CHECKFOR = "CheckFor";
        public const string CFG_VARIABLE = "Variable";
        public const string CFG_CHOICE_TYPE = "Choice";
        /// <summary>
        /// Read only when Choice equals TYPE_ALL; its value picks CHOICE_TYPE_ALL_STRING or
        /// CHOICE_TYPE_ALL_ARRAY.
        /// </summary>
        public const string CFG_CHOICE_TYPE_ALL = "Type";

        /// <summary>
        /// Shared option value meaning no restriction. Range, Logger, Severity, Components,
        /// ComponentIds and Choice accept it; for Choice it means every found message is returned.
        /// </summary>
        public const string TYPE_ALL = "All";
        /// <summary>
        /// Values of SearchType. Execute treats any unknown value like Exact, while
        /// ValidateConfiguration reports it as an error.
        /// </summary>
        public const string SEARCH_TYPE_EXACT = "Exact";
        public const string SEARCH_TYPE_SUBSTRING = "Substring";
        public const string SEARCH_TYPE_MSG_GLOB = "MessageGlob";
        public const string SEARCH_TYPE_REGEX = "Regex";
        public const string SEARCH_TYPE_ID = "ID";
        /// <summary>
        /// Choice values. Latest takes index 0 of the found list and Eldest takes its last index,
        /// where the list holds each logger's entries in reversed order.
        /// </summary>
        public const string CHOICE_TYPE_LATEST = "Latest";
        public const string CHOICE_TYPE_ELDEST = "Eldest";
        public const string CHOICE_TYPE_ALL_STRING = "String";
        public const string CHOICE_TYPE_ALL_ARRAY = "Array";
        #endregion

        /// <summary>
        /// Pairs each entry key, including the literal DeviceName, with its description text from
        /// Strings.
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]
        {
            APEnvironment.TestConfigurationFactory.CreateDescription("DeviceName", Strings.Description_CFG_DEVICE_NAME),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_SEARCH_TYPE, Strings.Description_CFG_SEARCH_TYPE),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_SEARCH_PATTERN, Strings.Description_CFG_SEARCH_PATTERN),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_SEARCH_ID, Strings.Description_CFG_SEARCH_ID),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_SEARCH_RAW_MSG_INCL_PARAMS, Strings.Description_CFG_SEARCH_RAW_MSG_INCL_PARAMS),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_RANGE_TYPE, Strings.Description_CFG_RANGE_TYPE),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_RANGE_SINCEMSGTEXT, Strings.Description_CFG_RANGE_SINCEMSGTEXT),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_RANGE_SINCEMSGID, Strings.Description_CFG_RANGE_SINCEMSGID),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_RANGE_SINCETIME, Strings.Description_CFG_RANGE_SINCETIME),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_LOGGER, Strings.Description_CFG_LOGGER),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_SEVERITY, Strings.Description_CFG_SEVERITY),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_COMPONENTMATCHTYPE, Strings.Description_CFG_COMPONENTMATCHTYPE),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_COMPONENTS, Strings.Description_CFG_COMPONENTS),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_COMPONENTIDS, Strings.Description_CFG_COMPONENTIDS),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_CHECKFOR, Strings.Description_CFG_CHECKFOR),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_VARIABLE, Strings.Description_CFG_VARIABLE),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_CHOICE_TYPE, Strings.Description_CFG_CHOICE_TYPE),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_CHOICE_TYPE_ALL, Strings.Description_CFG_CHOICE_TYPE_ALL)
        };

        #region Execute
        /// <summary>
        /// Runs the check in three stages. Configuration is read before the try block, so an
        /// invalid ComponentMatchType throws TestActionConfigurationEntryException straight to the
        /// caller. Device work, filtering, reporting and the verdict all run inside the try. The
        /// check passes when the found list is non-empty with CheckFor true, or empty with CheckFor
        /// false.
        /// </summary>
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            // The return value is unused here; CheckDeviceExistant calls it again to obtain the
            // project.
            TestActionBase.CheckProjectLoaded();
            string deviceName = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, "DeviceName", true, inputArgs);
            string searchType = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_SEARCH_TYPE, true, inputArgs);
            bool searchRawMessageInclParams = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, CFG_SEARCH_RAW_MSG_INCL_PARAMS, inputArgs);
            string strSearchPattern = null;
            string strTestID = null;
            // SearchType ID reads SearchID and leaves the pattern null. Every other value, even an
            // unknown one, requires SearchPattern. Equals is case-sensitive ordinal, so "id"
            // counts as a pattern search.
            if (!searchType.Equals(SEARCH_TYPE_ID)) {
                strSearchPattern = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_SEARCH_PATTERN, true, inputArgs);
            }
            else {
                strTestID = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_SEARCH_ID, true, inputArgs);
            }
            string rangeType = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_RANGE_TYPE, true, inputArgs);
            string rangeSinceMessageText = null;
            string rangeSinceMessageID = null;
            string rangeAfterTime = null;
            // Only the entry named by the Range value is read and the others stay null. All and
            // any unknown value apply no range limit, because each removal branch below also tests
            // rangeType.
            switch (rangeType)
            {
                case CFG_RANGE_SINCEMSGTEXT:
                    rangeSinceMessageText = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_RANGE_SINCEMSGTEXT, true, inputArgs);
                    break;
                case CFG_RANGE_SINCEMSGID:
                    rangeSinceMessageID = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_RANGE_SINCEMSGID, true, inputArgs);
                    break;
                case CFG_RANGE_SINCETIME:
                    rangeAfterTime = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_RANGE_SINCETIME, true, inputArgs);
                    break;
                case TYPE_ALL:
                default:
                    break;
            }

            // Optional entries: null, empty or All means every logger or every severity.
            string loggerToSearch = APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action, CFG_LOGGER, inputArgs);
            string severity = APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action, CFG_SEVERITY, inputArgs);

            #region filters
            // Required; its value decides whether the ComponentIds or the Components entry is
            // read.
            string matchType = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_COMPONENTMATCHTYPE, true, inputArgs);
            string components = null;
            string componentIDs = null;
            // Set when the chosen component entry is All, which skips the component filter for
            // every message.
            bool         showAllComponents = false;

            switch (matchType)
            {
                case CFG_COMPONENTIDS:
                    componentIDs = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_COMPONENTIDS, true, inputArgs);
                    if (componentIDs.Equals(TYPE_ALL))
                    {
                        showAllComponents = true;
                    }
                    break;
                case CFG_COMPONENTS:
                    components = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_COMPONENTS, true, inputArgs);
                    if (components.Equals(TYPE_ALL))
                    {
                        showAllComponents = true;
                    }
                    break;
                default:
                    // Thrown before the device is touched and outside the try, so it is not
                    // rewrapped.
                    throw new TestActionConfigurationEntryException(Strings.Error_InvalidMatchTypeForTheComponent + matchType, CFG_COMPONENTMATCHTYPE);
            }
            #endregion

            #region behaviour
            // CheckFor true means at least one message must match; false means none may. Variable,
            // Choice and Type are read only in the true case, so strOutputArgName stays null
            // otherwise and no output is written.
            bool shouldContainSearchedItem = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, CFG_CHECKFOR, inputArgs);
            string strOutputArgName = null;
            string strChoiceType = null;
            string strChoiceTypeAll = null;
            if (shouldContainSearchedItem) {
                strOutputArgName = APEnvironment.TestConfigurationHelper.GetOptionalStringParameterValue(action, CFG_VARIABLE, inputArgs);
                if (!string.IsNullOrEmpty(strOutputArgName)) {
                    strChoiceType = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_CHOICE_TYPE, true, inputArgs);
                    // The Type entry is required only when Choice is All.
                    if (strChoiceType.Equals(TYPE_ALL)) {
                        strChoiceTypeAll = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_CHOICE_TYPE_ALL, true, inputArgs);
                    }
                }
            }
            #endregion

            // Declared outside the try so the finally block can release a connection that is still
            // held when an exception escapes.
            IOnlineDevice6   dev = null;
            bool bShared = false;
            try
            {
                // Tick 0 is DateTime.MinValue, so no timestamp is earlier. The SinceTime branch
                // removes nothing until a cutoff is computed.
                DateTime dateTimeSinceValue = new DateTime(0);
                // Fails the test when no project object has this name.
                dev = CheckDeviceExistant(deviceName);
                // bShared is set only after SharedConnect returns, so a failed connect is never
                // followed by a disconnect.
                dev.SharedConnect(action);
                bShared = true;
                ILoggerServiceHandler loggerMgr;
                loggerMgr = dev.CreateLoggerServiceHandler();

                List<string> loggersToSearch = new List<string>();
                // Starts with every logger name and is narrowed to one name below when Logger
                // names a specific logger.
                loggersToSearch.AddRange(APEnvironment.LoggerHelper.GetLoggerNames(loggerMgr));
                if (!string.IsNullOrEmpty(loggerToSearch) && !loggerToSearch.Equals(TYPE_ALL))
                {
                    // For an unknown logger name, the available names go into the report first so
                    // the failure can be diagnosed, then the test fails.
                    if (!loggersToSearch.Contains(loggerToSearch))
                    {
                        context.ReportHelper.AddResultInformation(string.Format("<p>{0}: {1}</p>", Strings.Label_AvailableLoggerNameS, string.Join(", ", loggersToSearch)));
                        throw new TestFailedException(Strings.Error_LoggerNameNotFound + loggerToSearch);
                    }
                    loggersToSearch.Clear();
                    loggersToSearch.Add(loggerToSearch);
                }

                // workingLoggerEntries is the per-logger copy that filtered-out entries are
                // removed from, and loggerEntries is the per-logger source iterated unchanged.
                // foundLoggerEntries gathers the survivors of all loggers in logger order.
                // compareLoggerEntries gathers every entry unfiltered for the available-messages
                // table.
                List<ILoggerMessage> workingLoggerEntries = new List<ILoggerMessage>();
                List<ILoggerMessage> loggerEntries = new List<ILoggerMessage>();
                List<ILoggerMessage> foundLoggerEntries = new List<ILoggerMessage>();
                List<ILoggerMessage> compareLoggerEntries = new List<ILoggerMessage>();
                foreach (string loggerToFilter in loggersToSearch)
                {
                    loggerEntries.AddRange(APEnvironment.LoggerHelper.GetLoggerEntries(loggerMgr, loggerToFilter));
                    // Reverses only this logger's entries, because loggerEntries is cleared at the
                    // end of each pass. After this step index 0 is the SinceTime reference entry.
                    loggerEntries.Reverse();
                    APEnvironment.LoggerHelper.ResolveComponentIDs(loggerMgr, loggerEntries);
                    compareLoggerEntries.AddRange(loggerEntries);
                    // The working list starts as a full copy. The loop enumerates loggerEntries
                    // and removes from the copy, so the list being enumerated is never modified.
                    workingLoggerEntries.AddRange(loggerEntries);


                    // The cutoff is SinceTime seconds before the timestamp at index 0. Example:
                    // index 0 stamped 10:00:30 with SinceTime 20 gives 10:00:10, and entries
                    // stamped before 10:00:10 are removed. A non-numeric value makes
                    // Convert.ToInt32 throw, which the outer catch turns into a test failure.
                    if (rangeType.Equals(CFG_RANGE_SINCETIME) && rangeAfterTime != null && loggerEntries.Count > 0) {
                        int rangeTime = Convert.ToInt32(rangeAfterTime);
                        DateTime dt = loggerEntries[0].TimeStamp;
                        dateTimeSinceValue = dt.AddSeconds(-rangeTime);
                    }

                    // Becomes true at the marker entry for SinceMsgText or SinceMsgID. The marker
                    // and every entry after it in the reversed list are then removed, so only
                    // entries before the marker remain. If the marker never occurs, the range
                    // drops nothing.
                    bool     messageSeen = false;
                    foreach (ILoggerMessage message in loggerEntries)
                    {
                        if (messageSeen)
                        {
                            workingLoggerEntries.Remove(message);
                        }
                        else if ((message.Info == rangeSinceMessageText) && (rangeType.Equals(CFG_RANGE_SINCEMSGTEXT)))
                        {
                            // The marker itself is excluded. The == operator compares Info
                            // ordinally with SinceMsgText; the ID branch below compares InfoID
                            // with SinceMsgID the same way.
                            workingLoggerEntries.Remove(message);
                            messageSeen = true;
                        }
                        else if ((message.InfoID == rangeSinceMessageID) && (rangeType.Equals(CFG_RANGE_SINCEMSGID)))
                        {
                            workingLoggerEntries.Remove(message);
                            messageSeen = true;
                        }
                        else if ((message.TimeStamp < dateTimeSinceValue) && (rangeType.Equals(CFG_RANGE_SINCETIME)))
                        {
                            workingLoggerEntries.Remove(message);
                        }
                        else if (!string.IsNullOrEmpty(severity) && !severity.Equals(TYPE_ALL) && !severity.Equals(message.Severity)) {
                            // Severity filter: any value other than null, empty or All keeps only
                            // messages whose Severity equals it.
                            workingLoggerEntries.Remove(message);
                        }
                        else
                        {
                            #region filters
                            // The component filter runs only for entries that passed the range and
                            // severity checks. ComponentIds compares the whole entry text with the
                            // ID printed in invariant culture, so "12" matches ID 12 but "12,13"
                            // matches neither 12 nor 13. Components compares ComponentName
                            // exactly. The continue skips the search step for an entry already
                            // removed.
                            if (!showAllComponents) {
                                if (matchType.Equals(CFG_COMPONENTIDS)) {
                                    if (!componentIDs.Equals(message.ComponentID.ToString(CultureInfo.InvariantCulture)))
                                    {
                                        workingLoggerEntries.Remove(message);
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (!components.Equals(message.ComponentName))
                                    {
                                        workingLoggerEntries.Remove(message);
                                        continue;
                                    }
                                }
                            }
                            #endregion
                            #region additional Filters
                            // ID search keeps only entries whose InfoID equals SearchID. It
                            // applies only when SearchType is ID, because strTestID is null
                            // otherwise.
                            if (!string.IsNullOrEmpty(strTestID) && searchType.Equals(SEARCH_TYPE_ID) && !message.InfoID.Equals(strTestID)) {
                                workingLoggerEntries.Remove(message);
                            }
                            else if (!string.IsNullOrEmpty(strSearchPattern)) {
                                // Pattern search: SearchType chooses a matcher over Info, and each
                                // entry it rejects is removed.
                                Predicate<string> match;
                                switch (searchType)
                                {
                                    case SEARCH_TYPE_REGEX:
                                        // Uses default options: case-sensitive and unanchored, so
                                        // the pattern may match anywhere in Info. A malformed
                                        // pattern throws ArgumentException, and a null Info makes
                                        // IsMatch throw; the outer catch wraps both.
                                        match = new Regex(strSearchPattern).IsMatch;
                                        break;
                                    case SEARCH_TYPE_MSG_GLOB: {
                                            // The pattern is escaped first, then the escaped \*
                                            // and \? become .* and ., and the result is anchored,
                                            // so the whole Info must match, ignoring case.
                                            // Singleline lets * span newlines. Example: "Err?r*"
                                            // becomes ^Err.r.*$, which matches "error 5" but not
                                            // "An error".
                                            Regex globRegex = new Regex("^" + Regex.Escape(strSearchPattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                                            match = globRegex.IsMatch;
                                            break;
                                        }
                                    case SEARCH_TYPE_SUBSTRING:
                                        // Case-sensitive ordinal containment; a null Info counts
                                        // as no match.
                                        match = (str) => (str != null) && str.Contains(strSearchPattern);
                                        break;
                                    case SEARCH_TYPE_EXACT:
                                    default:
                                        // Exact search, and any unknown SearchType, needs Info to
                                        // equal the pattern ordinally. A null Info counts as no
                                        // match.
                                        match = strSearchPattern.Equals;
                                        break;
                                }
                                if (!match(message.Info)) {
                                    workingLoggerEntries.Remove(message);
                                }
                            }
                            #endregion
                        }
                    }

                    // This logger's survivors are appended after those of earlier loggers, still
                    // in reversed per-logger order.
                    foundLoggerEntries.AddRange(workingLoggerEntries);

                    // Both lists must be emptied before the next logger. Otherwise its entries
                    // would be appended to this logger's, reversed together with them and filtered
                    // a second time.
                    loggerEntries.Clear();
                    workingLoggerEntries.Clear();
                    messageSeen = false;
                }
                // Releases the shared connection before the report is built. The finally block
                // releases it only if an error left it held.
                dev.SharedDisconnect(action);
                bShared = false;

                // Builds an HTML list of the filters in effect. Each item appears only when its
                // value is set and is not All.
                StringBuilder strResult = new StringBuilder();
                strResult.AppendFormat("<h3>{0}</h3>\n", Strings.Title_Filters);
                strResult.AppendLine("<ul>");
                if (shouldContainSearchedItem)
                {
                    strResult.AppendFormat("\t<li>{0}</li>\n", Strings.Label_OneOrMoreMessagesMustMatch);
                }
                else
                {
                    strResult.AppendFormat("\t<li>{0}</li>\n", Strings.Label_NoMessagesShouldMatch);
                }
                if (!string.IsNullOrEmpty(strSearchPattern))
                {
                    strResult.AppendFormat("\t<li>{0}: {1}</li>\n", Strings.Label_SearchPattern, strSearchPattern);
                }
                if (!string.IsNullOrEmpty(strTestID))
                {
                    strResult.AppendFormat("\t<li>{0}: {1}</li>\n", Strings.Label_SearchID, strTestID);
                }
                if (!string.IsNullOrEmpty(rangeSinceMessageText))
                {
                    strResult.AppendFormat("\t<li>{0}: {1}</li>\n", Strings.Label_RangeSinceMessageText, rangeSinceMessageText);
                }
                if (!string.IsNullOrEmpty(rangeSinceMessageID))
                {
                    strResult.AppendFormat("\t<li>{0}: {1}</li>\n", Strings.Label_RangeSinceMessageID, rangeSinceMessageID);
                }
                if (!string.IsNullOrEmpty(rangeAfterTime))
                {
                    strResult.AppendFormat("\t<li>{0}: {1}</li>\n", Strings.Label_RangeWithinTimeOf, rangeAfterTime);
                }
                if (!string.IsNullOrEmpty(loggerToSearch) && !loggerToSearch.Equals(TYPE_ALL))
                {
                    strResult.AppendFormat("\t<li>{0}: {1}</li>\n", Strings.Label_Logger, loggerToSearch);
                }
                if (!string.IsNullOrEmpty(severity) && !severity.Equals(TYPE_ALL))
                {
                    strResult.AppendFormat("\t<li>{0}: {1}</li>\n", Strings.Label_Severity, severity);
                }
                if (!string.IsNullOrEmpty(componentIDs) && !componentIDs.Equals(TYPE_ALL))
                {
                    strResult.AppendFormat("\t<li>{0}: {1}</li>\n", Strings.Label_ComponentIDs, componentIDs);
                }
                if (!string.IsNullOrEmpty(components) && !components.Equals(TYPE_ALL))
                {
                    strResult.AppendFormat("\t<li>{0}: {1}</li>\n", Strings.Label_ComponentNames, components);
                }
                strResult.AppendLine("</ul>");
                context.ReportHelper.AddResultInformation(strResult.ToString());
                
                // Message tables are added only when the report helper also implements
                // IReportHelper2, and the verdict below does not depend on this. With CheckFor
                // true the matches are shown if there are any, otherwise all available entries.
                // With CheckFor false the matches are shown if there are any, and the available
                // entries always.
                IReportHelper2 reportHelper = context.ReportHelper as IReportHelper2;
                if (reportHelper != null)
                {
                    if (shouldContainSearchedItem)
                    {
                        if (foundLoggerEntries.Count > 0)
                        {
                            reportHelper.AddDeviceMessages(Strings.Title_MatchingMessages, foundLoggerEntries.ToArray(), 20);
                        }
                        else
                        {
                            reportHelper.AddDeviceMessages(Strings.Title_AvailableMessages, compareLoggerEntries.ToArray(), 20);
                        }
                    }
                    else
                    {
                        if (foundLoggerEntries.Count > 0)
                        {
                            reportHelper.AddDeviceMessages(Strings.Title_MatchingMessages, foundLoggerEntries.ToArray(), 20);
                        }
                        reportHelper.AddDeviceMessages(Strings.Title_AvailableMessages, compareLoggerEntries.ToArray(), 20);
                    }
                }
                // Verdict. Both failure cases throw inside the try, so their text reaches the
                // caller with the catch's prefix.
                if ((foundLoggerEntries.Count == 0) && shouldContainSearchedItem)
                {
                    throw new TestFailedException(Strings.Error_MessageNotFoundInTheLogShouldBeThere);
                }
                else if ((foundLoggerEntries.Count > 0) && !shouldContainSearchedItem)
                {
                    throw new TestFailedException(Strings.Error_MessageFoundInTheLogShouldNotBeThere);
                }
                else
                {
                    // Reached with a Variable name only when CheckFor is true, and then
                    // foundLoggerEntries is non-empty, because an empty list has already failed
                    // above.
                    if (!string.IsNullOrEmpty(strOutputArgName))
                    {
                        ITestCaseOutputArgument OutputArg = outputArgs[strOutputArgName];
                        if (foundLoggerEntries.Count > 0)
                        {
                            switch (strChoiceType)
                            {
                                // Index 0 and the last index of the combined found list. With
                                // several loggers they come from the first and last logger that
                                // had a surviving entry.
                                case CHOICE_TYPE_LATEST:
                                    OutputArg.Value = foundLoggerEntries[0].Info;
                                    break;
                                case CHOICE_TYPE_ELDEST:
                                    OutputArg.Value = foundLoggerEntries[foundLoggerEntries.Count - 1].Info;
                                    break;
                                // Collects every found Info in list order. Array stores a string
                                // array and String joins the texts with Environment.NewLine; any
                                // other Type value leaves the variable unset.
                                case TYPE_ALL:
                                    List<string> allEntries = new List<string>();
                                    foreach (ILoggerMessage entry in foundLoggerEntries)
                                    {
                                        allEntries.Add(entry.Info);
                                    }
                                    switch (strChoiceTypeAll)
                                    {
                                        case CHOICE_TYPE_ALL_ARRAY:
                                            OutputArg.Value = allEntries.ToArray();
                                            break;
                                        case CHOICE_TYPE_ALL_STRING:
                                            OutputArg.Value = string.Join(Environment.NewLine, allEntries);
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every exception from the try, including this method's own TestFailedException,
                // is rewrapped with Error_FindMessageInLogFailed prefixed to its message. The
                // original is kept as the inner exception.
                throw new TestFailedException(Strings.Error_FindMessageInLogFailed + e.Message, e);
            }
            finally
            {
                if (dev != null && bShared)
                {
                    dev.SharedDisconnect(action);
                }
            }
        }
        #endregion Execute

        #region checking methods
        /// <summary>
        /// Looks up project objects named strDeviceName and returns the online device of the first
        /// match; further matches are ignored. No match fails the test. The as cast yields null,
        /// not an exception, when the online device does not implement IOnlineDevice6.
        /// </summary>
        public static IOnlineDevice6 CheckDeviceExistant(string strDeviceName)
        {
            IProject prj = TestActionBase.CheckProjectLoaded();
            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(prj.Handle, strDeviceName);
            if (guids.GetLength(0) == 0) {
                throw new TestFailedException(Strings.Error_Device0NotFound, strDeviceName);
            }
            return APEnvironment.OnlineMgr.GetOnlineDevice(guids[0]) as IOnlineDevice6;
        }
        #endregion

        #region Validate
        /// <summary>
        /// Collects one message per problem instead of throwing, and an empty result means nothing
        /// was found wrong. It mirrors Execute's conditional reads: SearchPattern or SearchID by
        /// SearchType, the range entry named by Range, the component entry named by
        /// ComponentMatchType, and Variable, Choice and Type only when CheckFor is true.
        /// </summary>
        internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 helper = APEnvironment.TestConfigurationHelper;
            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage msg;

            if (!helper.ValidateStringParameterValue(action, "DeviceName", true, out msg))
                messages.Add(msg);

            string searchType;
            if (helper.ValidateStringParameterValue(action, CFG_SEARCH_TYPE, true, out searchType, out msg))
            {
                // A SearchType that contains any character of Utilities.BRACKETS skips both the
                // type check and the pattern or ID check.
                if (searchType.IndexOfAny(Utilities.BRACKETS) == -1)
                {
                    switch (searchType)
                    {
                        case SEARCH_TYPE_EXACT:
                        case SEARCH_TYPE_SUBSTRING:
                        case SEARCH_TYPE_MSG_GLOB:
                        case SEARCH_TYPE_REGEX:
                            if (!helper.ValidateStringParameterValue(action, CFG_SEARCH_PATTERN, true, out msg))
                                messages.Add(msg);
                            break;
                        case SEARCH_TYPE_ID:
                            if (!helper.ValidateStringParameterValue(action, CFG_SEARCH_ID, true, out msg))
                                messages.Add(msg);
                            break;
                        default:
                            messages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Erroer_NoSuchSearchTypeAvailable, CFG_SEARCH_TYPE, searchType));
                            break;
                    }
                }
            }
            else
            {
                messages.Add(msg);
            }

            if (!helper.ValidateBoolParameterValue(action, CFG_SEARCH_RAW_MSG_INCL_PARAMS, out msg))
                messages.Add(msg);

            string rangeType;
            if (helper.ValidateStringParameterValue(action, CFG_RANGE_TYPE, true, out rangeType, out msg))
            {
                switch (rangeType)
                {
                    case TYPE_ALL:
                        break;
                    case CFG_RANGE_SINCEMSGTEXT:
                        if (!helper.ValidateStringParameterValue(action, CFG_RANGE_SINCEMSGTEXT, true, out msg))
                            messages.Add(msg);
                        break;
                    case CFG_RANGE_SINCEMSGID:
                        if (!helper.ValidateStringParameterValue(action, CFG_RANGE_SINCEMSGID, true, out msg))
                            messages.Add(msg);
                        break;
                    case CFG_RANGE_SINCETIME:
                        // Checked only as a required string; a non-numeric value fails later, at
                        // run time, in Convert.ToInt32 inside Execute.
                        if (!helper.ValidateStringParameterValue(action, CFG_RANGE_SINCETIME, true, out msg))
                            messages.Add(msg);
                        break;
                    default:
                        messages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_NoSuchRangeTypeAvailable, CFG_RANGE_TYPE, rangeType));
                        break;
                }
            }
            else
            {
                messages.Add(msg);
            }

            // Logger and Severity are optional. Execute treats an absent, empty or All value as no
            // restriction.
            if (!helper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_LOGGER, out msg))
                messages.Add(msg);

            if (!helper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_SEVERITY, out msg))
                messages.Add(msg);

            string matchType;
            if (helper.ValidateStringParameterValue(action, CFG_COMPONENTMATCHTYPE, true, out matchType, out msg))
            {
                switch (matchType)
                {
                    case CFG_COMPONENTS:
                        if (!helper.ValidateStringParameterValue(action, CFG_COMPONENTS, true, out msg))
                            messages.Add(msg);
                        break;
                    case CFG_COMPONENTIDS:
                        if (!helper.ValidateStringParameterValue(action, CFG_COMPONENTIDS, true, out msg))
                            messages.Add(msg);
                        break;
                    default:
                        messages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_NoSuchMatchTypeForCompontentsAvailable, CFG_COMPONENTMATCHTYPE, matchType));
                        break;
                }
            }
            else
            {
                messages.Add(msg);
            }

            bool checkForUsed;
            if (helper.ValidateBoolParameterValue(action, CFG_CHECKFOR, out checkForUsed, out msg))
            {
                if (checkForUsed)
                {
                    // checkForUsed is reused here to receive the helper's second out value. Choice
                    // and Type are validated only when that value comes back true.
                    if (!helper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_VARIABLE, out checkForUsed, out msg))
                        messages.Add(msg);

                    if (checkForUsed)
                    {
                        string optionType;
                        string optionTypeAll;
                        if (helper.ValidateStringParameterValue(action, CFG_CHOICE_TYPE, true, out optionType, out msg))
                        {
                            switch (optionType)
                            {
                                case CHOICE_TYPE_LATEST:
                                case CHOICE_TYPE_ELDEST:
                                    break;
                                case TYPE_ALL:
                                    // Type is checked only under Choice All, matching Execute,
                                    // which reads it only in that case.
                                    if (helper.ValidateStringParameterValue(action, CFG_CHOICE_TYPE_ALL, true, out optionTypeAll, out msg))
                                    {
                                        switch (optionTypeAll)
                                        {
                                            case CHOICE_TYPE_ALL_STRING:
                                            case CHOICE_TYPE_ALL_ARRAY:
                                                break;
                                            default:
                                                messages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_NoSuchChoiceForSavingTheMessageAvailable, CFG_CHOICE_TYPE, optionTypeAll));
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        messages.Add(msg);
                                    }
                                    break;
                                default:
                                    messages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_NoSuchChoiceForSavingTheMessageAvailable, CFG_CHOICE_TYPE, optionType));
                                    break;
                            }
                        }
                        else
                        {
                            messages.Add(msg);
                        }
                    }
                }
            }
            else
            {
                messages.Add(msg);
            }


            // Messages appear in the order the entries were checked.
            return messages;
        }
        #endregion
    }
}
