/*
 * Runs the log-search test step: it connects to a named online device, reads entries from one or
 * all of its loggers, filters them, and passes or fails the test on whether any entry is left.
 * Execute dispatches the FindMsg verb to LogFindMsg, which reads the configuration and holds a
 * shared connection only while it reads the logs. LogFindMsg gets per-logger handlers from
 * GetLoggerInstancesByLoggerNames and then releases the connection. It then rewrites the kept
 * entries' info text through TranslateLoggerMessages and writes an HTML filter summary and message
 * tables to the report. It can also store the info text of the kept entries in an output variable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.TestManager.APTestDriverActivator;
using PELTELOR.ElreVia.TestDrvLogMsgStorage;
using PELTELOR.ElreVia.TestDrvLogMsgStorage.Design;
using PELTELOR.ElreVia.TestDrvLogMsgStorage.UserInterface;
using System.Text.RegularExpressions;


namespace PELTELOR.ElreVia.TestDrvLog
{
	/// <summary>
	/// Test runner for the log verb, also acting as the configurator for its editor pages; every
	/// public entry point first checks the activator singleton and offers nothing or throws when it
	/// is not active.
	/// </summary>
	[TypeGuid("{28730D9C-7921-45ab-B92C-1D8917CCB803}")]
	class LogTestRunner : ITestRunner2, ITestCaseConfigurator
	{
		/// <summary>
		/// The name of the TestRunner
		/// </summary>
		public const string RUNNER_NAME = "ElreVia.Log";

		/// <summary>
		/// The only verb this runner knows; CreateConfigPages, Execute and LIST_OF_VERBS all
		/// compare against this exact, case-sensitive string.
		/// </summary>
		private const string VERB_LOGFINDMSG = "FindMsg";

		/// <summary>
		///  Configuration data for TestScript
		/// </summary>
		/// <remarks>
		///  Possible values for verb FindMsg:
		///    Name			Type		Description
		///    DeviceName	string		Name of the device that will be searched.
		///    SearchBy		bool		To search messages by ID
		///  Type:	Excact, Substring, Regex
		///    MsgID		string		Search Message By ID
		///  Type:	Excact, Substring, Regex
		///    MsgText		string		Search Message By Text
		///    Range		radioGroup	Where to search messages
		///  Type:	All, From X(x)
		///    SinceMsgText	string		Search From(SinceMessageById)
		///    SinceMsgID	string		Search From(SinceMessageByID)
		///    SinceTime	string(seconds)	Search From(SinceTicks)
		///    			Bool		No specific time, one or more messages have to match
		///    MsgCom		String		ComponentName
		///    				Dropdown list with Components from device.
		/// </remarks>
		public const string CFG_DEVICENAME = "DeviceName";              // Device name
		/// <summary>
		/// The value "true" selects matching by message ID and any other value selects matching by
		/// text, both in the filter loop and in the report summary.
		/// </summary>
		public const string CFG_SEARCHBY = "SearchBy";                  // Message By name or by ID
		public const string CFG_MSGTEXT = "MsgText";                    // Search Message Text
		public const string CFG_MSGID = "MsgID";                        // Search Message ID
		/// <summary>
		/// Read as "1" (since a message text), "2" (since a message ID) or "3" (within seconds of
		/// the youngest entry); any other value applies no range.
		/// </summary>
		public const string CFG_RANGE = "Range";                        // Search range
		public const string CFG_SINCEMSGTEXT = "SinceMsgText";          // Search messages since message with entered ID/name (whole log)
		public const string CFG_SINCEMSGID = "SinceMsgID";              // Search messages since message with entered ID/name (whole log)
		public const string CFG_SINCETIME = "SinceTime";                // Search messages within the TimeRange, only available if time stamp on the device exists 
		/// <summary>
		/// An empty value or the value of CFG_CHOICE_ALL keeps every severity; otherwise the value
		/// must equal the message severity.
		/// </summary>
		public const string CFG_SEVERITY = "Severity";                  // Filtered by severity
		public const string CFG_COMPONENT = "Components";               // Filtered By ComponentName
		public const string CFG_COMPONENTID = "ComponentIds";           // Filtered By ComponentID
		/// <summary>
		/// Only when this entry equals the string "ComponentIds" are messages filtered by
		/// CFG_COMPONENTID; any other value, or a missing entry, filters by component name instead.
		/// </summary>
		public const string CFG_COMPONENTMATCHTYPE = "ComponentMatchType";  // Filterd by ComponentID or ComponentName 
		public const string CFG_LOGGER = "Logger";						// Name of the Logger, ignored if only one Logger
        /// <summary>
        /// "true" fails the test when nothing matches, "false" fails it when anything matches, and
        /// any other value fails in neither case.
        /// </summary>
        public const string CFG_CHECKFOR = "CheckFor";                  //Positive or negative check
        public const string CFG_INFOPATTERN = "InfoPattern";            //Patern for message text on the device - Position in ILoggerMessage2.Info
        public const string CFG_INFOTYPE = "InfoMatchType";             //How to analize InfoPattern
        public const string CFG_INFOTYPE_EXACT = "Exact";               //Info is used as an Exact value
        public const string CFG_INFOTYPE_SUBSTRING = "Substring";       //Indo is used as a Substring
        public const string CFG_INFOTYPE_REGEX = "Regex";               //Info is used as a RegEx
        public const string CFG_VARIABLE = "Variable";                  // Variable to save the message
        public const string CFG_CHOICE = "Choice";                      // Which matching messages are saved
        public const string CFG_CHOICE_LATEST = "Latest";               // The youngest message
        public const string CFG_CHOICE_ELDEST = "Eldest";               // The eldest message
        /// <summary>
        /// The same "All" string is also the wildcard for severity, component name, component ID
        /// and logger name.
        /// </summary>
        public const string CFG_CHOICE_ALL = "All";                     // All matching messages
        public const string CFG_CHOICE_ALL_TYPE = "Type";               // If "All" is chosen
        public const string CFG_CHOICE_ALL_TYPE_STRING = "String";      // All messages joined into one string, one line per message
        public const string CFG_CHOICE_ALL_TYPE_ARRAY = "Array";        // Messages as an array of strings
        
        #region ITestRunner	Members

        /// <summary>
        /// Constant runner name; Execute also puts it into the exception raised for an unknown
        /// verb.
        /// </summary>
        public string Name
		{
			get { return RUNNER_NAME; }
		}
        
        public string Description
        {
            get { return "Provides functionality for searching messages in the log"; }
        }

        /// <summary>
        /// Returns a single LogFindMsg page for the FindMsg verb when the activator is active, an
        /// empty array when it is not, and null for any other verb while it is active.
        /// </summary>
        public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
		    if ((APActivator.Singleton.CheckForActiveActivator()))
            {
                switch (action.Command.Verb)
                {
                    case VERB_LOGFINDMSG:
                        return new ITestCaseConfiguratorPage[] { new LogFindMsg(action) };
                }
            }
            else return new ITestCaseConfiguratorPage[0];
            return null;
        }

        /// <summary>
        /// Delegates to the four-argument overload with a null context.
        /// </summary>
        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
            // Without a context, LogFindMsg runs the search but does not report results.
            Execute(action, inputArgs, outputArgs, null);
		}

        /// <summary>
        /// Dispatches by verb once the activator is active; an unknown verb throws
        /// UnknownTestExecutorVerbException and an inactive activator throws
        /// TestPreconditionsException before any verb is looked at.
        /// </summary>
        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            if ((APActivator.Singleton.CheckForActiveActivator()))
            {
                switch (action.Command.Verb)
                { 
                    //----------------------------------------------------------------------------------------
                    case VERB_LOGFINDMSG:

                        LogFindMsg(action, inputArgs, outputArgs, context);

                        break;
                    default:
                        throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
                }
            }
            else throw new TestPreconditionsException("TestDriver is not enabled.");
        }

		/// <summary>
		/// Replaces the Info text of each message in place with the text returned by the device's
		/// logger translator; when no factory or translator is available the list is left
		/// unchanged.
		/// </summary>
		private static void TranslateLoggerMessages(string sDeviceName, List<ILoggerMessage> loggerMessageList)
		{
			try
			{
				// The device object is resolved by name from the project, so this step does not
				// need the online connection that LogFindMsg has already released.
				IDeviceObject3 deviceObj = TestrunnerHelper.GetDeviceObject(sDeviceName);
				ILoggerTextTranslatorFactory translatorFactory = APEnvironment.CreateLoggerTextTranslatorFactory();
				ILoggerTextTranslator translator =
					(translatorFactory == null) ? null : translatorFactory.CreateLoggerTextTranslator(deviceObj);
				if (translator != null)
				{
					foreach(ILoggerMessage loggerMessage in loggerMessageList)
					{
						// Only messages that also implement ILoggerMessage2 have a settable Info,
						// so other message types keep their original text.
						if (loggerMessage is ILoggerMessage2)
						{
							var componentName = loggerMessage.ComponentName;
							// InfoID is converted to an unsigned number for the translator; an ID
							// that is not a valid unsigned number throws here, and LogFindMsg
							// wraps that as a failed test.
							var infoId = Convert.ToUInt32(loggerMessage.InfoID);
							var info = loggerMessage.Info;
							var translatedInfo =
								translator.GetTranslatedLoggerText(componentName, infoId, info);
							((ILoggerMessage2) loggerMessage).Info = translatedInfo;
						}
					}
				}
			}
			catch
			{
				// Rethrows the original exception unchanged, keeping its stack trace.
				throw;
			}
		}

		/// <summary>
		/// Reads every configuration value with placeholders substituted from the input arguments,
		/// filters each logger's entries youngest-first, then reports and checks the result count.
		/// Any exception inside, including its own pass/fail exceptions, reaches the caller as a
		/// TestFailedException.
		/// </summary>
		private void LogFindMsg(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			// dev and bShared are declared outside the try so the finally block can see whether a
			// shared connection is still held.
			IOnlineDevice6 dev = null;
			bool bShared = false;
            try
            {
                // Starts at tick zero, the earliest DateTime, so no message is older than it and
                // the time filter removes nothing until range "3" sets a real bound.
                DateTime timeRange = new DateTime(0);  // declaration for searching messages in period of time
                TestrunnerHelper.CheckProjectLoaded();

                ITestActionConfigurationEntry entrySearchBy,
                                                entryRange,
                                                entrySeverity,
                                                entryComponentID,
                                                entryComponentMatchType, entryInfoUsage,
                                                entryInfoType,
                                                entryCheckFor, entryvariable, entryChoice,
                                                entryChoiceAllType;
                String sChoiceInfoStr, sChoice_Variable, sChoiceAllType, stRange;

                // DEVICE NAME
                string stDeviceName = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(action.Configuration[CFG_DEVICENAME].Value, inputArgs, CFG_DEVICENAME);

                // Resolves the named device, which must exist before it is connected.
                dev = TestrunnerHelper.CheckDeviceExistant(stDeviceName);

                // bShared is set right after connecting so that any exception from here on makes
                // the finally block disconnect.
                dev.SharedConnect(this);
                bShared = true;
                    string stLoggerName = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(action.Configuration[CFG_LOGGER].Value, inputArgs, CFG_LOGGER);
					// Loggers are resolved while connected; an unknown logger name throws here,
					// after the available names have been written to the report.
					Dictionary<string, ILoggerServiceHandler> loggerInstancesByLoggerNames = GetLoggerInstancesByLoggerNames(context, dev, stLoggerName);
                    entrySearchBy = action.Configuration[CFG_SEARCHBY];
                    string stMsgText = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(action.Configuration[CFG_MSGTEXT].Value, inputArgs, CFG_MSGTEXT);
                    string stMsgId = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(action.Configuration[CFG_MSGID].Value, inputArgs, CFG_MSGID);

                    entryRange = action.Configuration[CFG_RANGE];
                    string stMsgTxtSinceId = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(action.Configuration[CFG_SINCEMSGTEXT].Value, inputArgs, CFG_SINCEMSGTEXT);
                    string stMsgIdSinceId = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(action.Configuration[CFG_SINCEMSGID].Value, inputArgs, CFG_SINCEMSGID);
                    string stTimeSince = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(action.Configuration[CFG_SINCETIME].Value, inputArgs, CFG_SINCETIME);

                    entrySeverity = action.Configuration[CFG_SEVERITY];

                    string stComponentName = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(action.Configuration[CFG_COMPONENT].Value, inputArgs, CFG_COMPONENT);
                    entryComponentID = action.Configuration[CFG_COMPONENTID];
                    // The component ID and info pattern entries may be missing from older
                    // configurations; a missing entry becomes an empty string, which disables that
                    // filter.
                    string stComponentID = (entryComponentID != null) ? APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(action.Configuration[CFG_COMPONENTID].Value, inputArgs, CFG_COMPONENTID) : String.Empty;
                    entryComponentMatchType = action.Configuration[CFG_COMPONENTMATCHTYPE];
                    entryInfoUsage = action.Configuration[CFG_INFOPATTERN];
                    String stInfoPattern = (entryInfoUsage != null) ? APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(action.Configuration[CFG_INFOPATTERN].Value, inputArgs, CFG_INFOPATTERN) : String.Empty;
                    entryInfoType = action.Configuration[CFG_INFOTYPE];
                    entryCheckFor = action.Configuration[CFG_CHECKFOR];

                    // messages is the per-logger working copy that filters remove from,
                    // allMessages keeps every entry for the report, and matchingMessages collects
                    // the survivors of all loggers.
                    List<ILoggerMessage> messages = new List<ILoggerMessage>();
                    List<ILoggerMessage> matchingMessages = new List<ILoggerMessage>();
                    List<ILoggerMessage> loggerMessages = new List<ILoggerMessage>();
                    List<ILoggerMessage> allMessages = new List<ILoggerMessage>();

                    // Each pass handles one logger; loggerMessages and messages are cleared at the
                    // end of a pass, so the Reverse below only reorders the current logger's
                    // entries.
                    foreach (string loggerName in loggerInstancesByLoggerNames.Keys)
                    {
                        // get the entries
						loggerMessages.AddRange(APEnvironment.LoggerHelper.GetLoggerEntries(loggerInstancesByLoggerNames[loggerName], loggerName));
						// reverse the list, so we can show the youngest first
                        loggerMessages.Reverse();
						// resolve component names
						APEnvironment.LoggerHelper.ResolveComponentIDs(loggerInstancesByLoggerNames[loggerName], loggerMessages);

                        allMessages.AddRange(loggerMessages);
                        messages.AddRange(loggerMessages);
                        
                        // scan the messages 
                        Boolean Returner;
                        // test the messages starting with the youngest
                        // range "3": within the given seconds before the youngest message
                        if ((entryRange.Value.Equals("3")) && (!stTimeSince.Equals("")) && (loggerMessages.Count > 0))
                        {
                            int sinceTicks = Convert.ToInt32(stTimeSince);
                            // Range "3" counts back from the youngest message of this logger, not
                            // from the current time, because the list was reversed above. Example:
                            // youngest at 10:00:30 and SinceTime "20" gives a bound of 10:00:10,
                            // and older messages are dropped. An empty logger is skipped here, and a
                            // non-numeric value throws from Convert.ToInt32.
                            var lower_bound = loggerMessages[0].TimeStamp;
                            timeRange = lower_bound.AddSeconds(-sinceTicks);
                        }
                        // The since-marker flag starts false for each logger, so a marker found in
                        // one logger does not cut entries of the next.
                        Returner = false;
                        // The loop walks loggerMessages but removes from messages, a separate
                        // list, so removing inside the loop does not disturb the iteration.
                        foreach (ILoggerMessage Message in loggerMessages)
                        {
                            // Once the since-marker has been seen, every following entry is older
                            // than it and is dropped without further checks.
                            if (Returner)
                            {
                                messages.Remove(Message);
                            }
                            else
                            {
                                // range "1": since message text
                                if ((Message.Info == stMsgTxtSinceId) && (entryRange.Value.Equals("1")) && (!stMsgTxtSinceId.Equals("")))
                                {
                                    messages.Remove(Message);
                                    Returner = true;
                                }
                                // range "2": since message ID
                                else if ((Message.InfoID == stMsgIdSinceId) && (entryRange.Value.Equals("2")) && (!stMsgIdSinceId.Equals("")))
                                {
                                    messages.Remove(Message);
                                    Returner = true;
                                }
                                else if ((Message.TimeStamp < timeRange) && (entryRange.Value.Equals("3")) && (!stTimeSince.Equals("")))
                                {
                                    messages.Remove(Message);
                                }
                                else if ((!entrySeverity.Value.Equals("")) && (!entrySeverity.Value.Equals(CFG_CHOICE_ALL)) && (!entrySeverity.Value.Equals(Message.Severity)))
                                {
                                    messages.Remove(Message);
                                }
                                else
                                {
                                    // In ID mode the component ID is formatted with the invariant
                                    // culture before comparing, so a configured "5" matches ID 5
                                    // whatever the current culture is.
                                    if ((entryComponentMatchType != null) && (entryComponentMatchType.Value.Equals(CFG_COMPONENTID)))
                                    {
                                        if ((entryComponentID == null)
                                             || stComponentID.Equals("")
                                             || stComponentID.Equals(CFG_CHOICE_ALL)
                                             || stComponentID.Equals(Message.ComponentID.ToString(CultureInfo.InvariantCulture)))
                                        {
                                            // Component ID matches
                                        }
                                        else
                                        {
                                            // Filter by Component ID
                                            messages.Remove(Message);
                                            // Each failed filter removes the entry and moves on to
                                            // the next one, so later filters only see entries that
                                            // passed the earlier ones.
                                            continue; // skip the rest
                                        }
                                    }
                                    else
                                    {
                                        //Filter by Component Name
                                        if ((!stComponentName.Equals("")) && (!stComponentName.Equals(CFG_CHOICE_ALL)) && (!stComponentName.Equals(Message.ComponentName)))
                                        {
                                            messages.Remove(Message);
                                            continue; // skip the rest
                                        }
                                    }

                                    // In ID mode the InfoID must equal the configured ID exactly;
                                    // an empty ID accepts every entry.
                                    if (entrySearchBy.Value.Equals("true"))
                                    {  //Search Message By ID (DEFAULT)
                                        if ((stMsgId.Equals(""))
                                            || (Message.InfoID.Equals(stMsgId)))
                                        { }
                                        else
                                        {
                                            messages.Remove(Message);
                                            continue; // skip the rest
                                        }
                                    }
                                    else
                                    {  //Search Message By Text
                                        // In text mode the text is matched against Info through
                                        // MessageHelper.MatchWildCards; an empty text accepts
                                        // every entry.
                                        if ((!stMsgText.Equals(""))
                                            && (!MessageHelper.MatchWildCards(stMsgText, Message.Info)))
                                        {
                                            messages.Remove(Message);
                                            continue; // skip the rest
                                        }
                                    }
                                    // The info pattern is an extra filter applied after the ID or
                                    // text filter, and only when its entry exists and holds a
                                    // non-empty pattern.
                                    if ((entryInfoUsage != null)
                                        && (!string.IsNullOrEmpty(stInfoPattern)))
                                    {
                                        Predicate<string> infoPredicate;
                                        switch (entryInfoType.Value)
                                        {
                                            case CFG_INFOTYPE_REGEX:
                                                // A new Regex is built for each entry that reaches
                                                // this point; an invalid pattern throws here and
                                                // ends the step as a failed test.
                                                infoPredicate = new Regex(stInfoPattern).IsMatch;
                                                break;
                                            case CFG_INFOTYPE_SUBSTRING:
                                                // The substring predicate returns false for a null
                                                // Info instead of throwing.
                                                infoPredicate = (str => str != null && str.Contains(stInfoPattern));
                                                break;
                                            default: //case "Exact"
                                                // Exact mode uses string equality bound to the
                                                // pattern, so a null Info never matches and case
                                                // must agree.
                                                infoPredicate = stInfoPattern.Equals;
                                                break;
                                        }
                                        if (infoPredicate(Message.Info) == false)
                                        {
                                            messages.Remove(Message);
                                        }
                                    }
                                }
                            }
                        }

                        // What is left of this logger's entries is appended in youngest-first
                        // order, so with several loggers the combined list runs logger by logger,
                        // not by time.
                        matchingMessages.AddRange(messages);
                        loggerMessages.Clear();
                        messages.Clear();

                        Returner = false;
                    }
                    // The connection is released before translation and reporting; bShared is
                    // cleared so the finally block does not disconnect a second time.
                    dev.SharedDisconnect(this);
                    bShared = false;

                    // translate the messages
					TranslateLoggerMessages(stDeviceName, matchingMessages);

                    // Builds an HTML heading and bullet list that shows only the filters that were
                    // actually in effect.
                    StringBuilder analysis = new StringBuilder();
                    // start the table
                    analysis.AppendFormat("<h3>{0}</h3>\n", "Filters:");
                    analysis.AppendLine("<ul>");

                    String stCheckFor = entryCheckFor.Value;
                    if (stCheckFor.Equals("true"))
                    {  // one or more messages are requered
                        analysis.AppendFormat("\t<li>{0}</li>\n", "One or more messages must match");
                    }
                    else
                    {  // no message is allowed
                        analysis.AppendFormat("\t<li>{0}</li>\n", "No messages should match");
                    }
                    if (entrySearchBy.Value.Equals("true"))
                    {  // Search By Id
                        if (!String.IsNullOrEmpty(stMsgId))
                        {
                            analysis.AppendFormat("\t<li>{0}: {1}</li>\n", "Search ID", stMsgId);
                        }
                    }
                    else
                    {  //Search By Text
                        if (!String.IsNullOrEmpty(stMsgText))
                        {
                            analysis.AppendFormat("\t<li>{0}: {1}</li>\n", "Search text", stMsgText);
                        }
                    }
                    // Communicate the search range
                    stRange = entryRange.Value;
                    // Only ranges "1", "2" and "3" with a non-empty value are listed; other range
                    // values add no line.
                    if (!String.IsNullOrEmpty(stRange))
                    {
                        switch (stRange)
                        {
                            case "1":
                                // Search since Message Text
                                if (!String.IsNullOrEmpty(stMsgTxtSinceId))
                                {
                                    analysis.AppendFormat("\t<li>{0}: {1}</li>\n", "Range since message text", stMsgTxtSinceId);
                                }
                                break;
                            case "2":
                                // Search since Message ID
                                if (!String.IsNullOrEmpty(stMsgIdSinceId))
                                {
                                    analysis.AppendFormat("\t<li>{0}: {1}</li>\n", "Range since message ID", stMsgIdSinceId);
                                }
                                break;
                            case "3":
                                if (!String.IsNullOrEmpty(stTimeSince))
                                {
                                    analysis.AppendFormat("\t<li>{0}: {1}</li>\n", "Range within time space of", stTimeSince);
                                }
                                break;
                        }
                    }
                    // The logger line is left out when all loggers were searched, that is for an
                    // empty name or "All".
                    if ((!String.IsNullOrEmpty(stLoggerName)) && (!stLoggerName.Equals(CFG_CHOICE_ALL)))
                    {
                        analysis.AppendFormat("\t<li>{0}: {1}</li>\n", CFG_LOGGER, stLoggerName);
                    }
                    if ((!String.IsNullOrEmpty(entrySeverity.Value)) && (!entrySeverity.Value.Equals(CFG_CHOICE_ALL)))
                    {
                        analysis.AppendFormat("\t<li>{0}: {1}</li>\n", CFG_SEVERITY, entrySeverity.Value);
                    }
                    if ((entryComponentMatchType != null) && entryComponentMatchType.Value.Equals(CFG_COMPONENTID))
                    {  //Component ID 
                        if ((!String.IsNullOrEmpty(stComponentID)) && (!stComponentID.Equals(CFG_CHOICE_ALL)))
                        {
                            analysis.AppendFormat("\t<li>{0}: {1}</li>\n", "Component IDs", stComponentID);
                        }
                    }
                    else
                    {  //Component Name
                        if ((!String.IsNullOrEmpty(stComponentName)) && (!stComponentName.Equals(CFG_CHOICE_ALL)))
                        {
                            analysis.AppendFormat("\t<li>{0}: {1}</li>\n", "Component names", stComponentName);
                        }
                    }
                    if ((entryInfoUsage != null)
                        && (!string.IsNullOrEmpty(stInfoPattern)))
                    {
                        string stType;
                        // Chooses the display label for the pattern type; any value that is not
                        // Regex or Substring is shown as exact.
                        switch (entryInfoType.Value)
                        {
                            case CFG_INFOTYPE_REGEX:
                                stType = "RegEx";
                                break;
                            case CFG_INFOTYPE_SUBSTRING:
                                stType = CFG_INFOTYPE_SUBSTRING;
                                break;
                            default: //case "Exact"
                                stType = "Excact";
                                break;
                        }

                        analysis.AppendFormat("\t<li>{0} ({1}): {2}</li>\n", "Pattern", stType, stInfoPattern);
                    }
                    // close the list
                    analysis.AppendLine("</ul>");
                    // Without a context the summary is built but not reported, while the pass/fail
                    // check below still runs.
                    if (context != null)
                        context.ReportHelper.AddResultInformation(analysis.ToString());

                    // Message tables need the extended report helper; when the helper does not
                    // implement IReportHelper2 only the text summary is reported.
                    IReportHelper2 helper2 = (context != null) ? context.ReportHelper as IReportHelper2 : null;
                    if (helper2 != null)
                    {
                        // For a positive check the matches are shown, or every entry read when
                        // nothing matched, to show what was available. For a negative check every
                        // entry read is always shown, after any matches.
                        if (stCheckFor.Equals("true"))
                        {  // check for to return true
                            if (matchingMessages.Count > 0)
                                helper2.AddDeviceMessages("Matching messages", matchingMessages.ToArray(), 20);
                            else
                                helper2.AddDeviceMessages("Available messages", allMessages.ToArray(), 20);

                        }
                        else
                        { // check for to return false

                            if (matchingMessages.Count > 0)
                                helper2.AddDeviceMessages("Matching messages", matchingMessages.ToArray(), 20);
                            helper2.AddDeviceMessages("Available messages", allMessages.ToArray(), 20);
                        }
                    }

                    // The verdict depends only on the count of survivors and CFG_CHECKFOR; the
                    // output variable is written only when the step passes.
                    if ((matchingMessages.Count == 0) && (stCheckFor.Equals("true")))
                    {
                        throw new TestFailedException("Message not found in the log (should be there)");
                    }
                    else if (((matchingMessages.Count > 0) && (stCheckFor.Equals("false"))))
                    {
                        throw new TestFailedException("Message found in the log (should not be there)");
                    }
                    else
                    {
                        entryvariable = action.Configuration[CFG_VARIABLE];
                        entryChoice = action.Configuration[CFG_CHOICE];
                        entryChoiceAllType = action.Configuration[CFG_CHOICE_ALL_TYPE];

                        // No variable name means nothing is stored; an empty result also leaves
                        // the variable untouched.
                        if ((entryvariable != null) && (!(String.IsNullOrEmpty(entryvariable.Value))))
                        {
                            sChoice_Variable = entryvariable.Value;
                            // The output argument is looked up by the configured variable name
                            // before the choice is read.
                            ITestCaseOutputArgument arg = outputArgs[sChoice_Variable];

                            if (matchingMessages.Count > 0)
                            {
                                sChoiceInfoStr = entryChoice.Value;
                                // A choice other than Latest, Eldest or All assigns nothing.
                                switch (sChoiceInfoStr)
                                {
                                    case CFG_CHOICE_LATEST:
                                        // info of the youngest message:
                                        arg.Value = matchingMessages[0].Info;

                                        break;
                                    case CFG_CHOICE_ELDEST:
                                        // info of the last message:
                                        arg.Value = matchingMessages[matchingMessages.Count - 1].Info;
                                        break;
                                    case CFG_CHOICE_ALL:
                                        List<string> infoElements = new List<string>();
                                        foreach (var message in matchingMessages)
                                        {
                                            infoElements.Add(message.Info);
                                        }
                                        sChoiceAllType = entryChoiceAllType.Value;
                                        // A type other than Array or String leaves the variable
                                        // unassigned even though the info texts were collected.
                                        switch (sChoiceAllType)
                                        {
                                            case CFG_CHOICE_ALL_TYPE_ARRAY:
                                                arg.Value = infoElements.ToArray();
                                                break;
                                            case CFG_CHOICE_ALL_TYPE_STRING:
                                                // With entries "a" and "b" the variable becomes "a",
                                                // Environment.NewLine, "b", with no trailing line
                                                // break.
                                                var concatString = String.Join(Environment.NewLine, infoElements);
                                                arg.Value = concatString;
                                                break;
                                        }

                                        break;
                                }
                            }
                        }
                    }
            }

            catch (Exception ex)
            {
                // Every failure, including the deliberate found/not-found results above, is
                // rethrown with this prefix and the original as its inner exception.
                throw new TestFailedException("Find message in log failed: " + ex.Message, ex);
            }
            finally
            {
                // This runs even after a failure, so the shared connection is not left held; it
                // runs only if it was not released above.
                if ((dev != null) && bShared)
                {
                    // Reached only when an exception occurred between connecting and the normal
                    // disconnect above.
                    dev.SharedDisconnect(this);
                }
            }
        }

		/// <summary>
		/// Lists the device's logger names through one handler, narrows them to the requested name
		/// unless it is empty or "All", and maps each name to a new handler of its own. An unknown
		/// name reports the available names (when a context exists) and throws.
		/// </summary>
		private static Dictionary<string, ILoggerServiceHandler> GetLoggerInstancesByLoggerNames(IExecutionContext context, IOnlineDevice6 dev, string stLoggerName)
		{
			var logServiceHandler = dev.CreateLoggerServiceHandler();
			var loggerNames = new List<string>();
			loggerNames.AddRange(APEnvironment.LoggerHelper.GetLoggerNames(logServiceHandler));
			// The name must match a listed name exactly; there is no case-insensitive lookup.
			if(!stLoggerName.Equals("") && !stLoggerName.Equals(CFG_CHOICE_ALL))
			{
				if (! loggerNames.Contains(stLoggerName))
				{
					if (context != null)
						context.ReportHelper.AddResultInformation(String.Format("<p>{0}: {1}</p>", "Available logger name(s)", String.Join(", ", loggerNames)));
					throw new TestFailedException("Logger Name not found: " + stLoggerName);
				}
				loggerNames.Clear();
				loggerNames.Add(stLoggerName);
			}
			var loggerInstancesByLoggerNames = new Dictionary<string, ILoggerServiceHandler>();
			foreach (var loggerName in loggerNames)
			{
				// Each logger gets a newly created handler, separate from the one used above to
				// list the names; the indexer assignment means a name listed twice keeps one
				// entry.
				loggerInstancesByLoggerNames[loggerName] = dev.CreateLoggerServiceHandler();
			}
			return loggerInstancesByLoggerNames;
		}

		#endregion

        /// <summary>
        /// Returned by Verbs while the activator is active.
        /// </summary>
        private string[] LIST_OF_VERBS = new string[] { VERB_LOGFINDMSG };


        #region ITestRunner2 Members
        /// <summary>
        /// Offers the verb list only while the activator is active and an empty array otherwise,
        /// the same gating as CreateConfigPages and Execute.
        /// </summary>
        public string[] Verbs
        {
            get
            {
                if ((APActivator.Singleton.CheckForActiveActivator()))
                {
                    return LIST_OF_VERBS;
                }
                else return new string[0];
            }
        }

        /// <summary>
        /// Returns an empty array for every verb, including FindMsg.
        /// </summary>
        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
        {
            return new PELTELOR.ElreVia.TestManager.Execution.ITestConfigurationEntryDescription[0];
        }

        #endregion
    }
}
