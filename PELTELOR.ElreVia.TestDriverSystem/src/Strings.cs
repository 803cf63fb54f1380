// The part's own resource class that was not shipped with it (its strings are in Strings.resx beside it),
// written for this build with the names the part looks up.
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    internal class Strings
    {
        static ResourceManager resourceMan;
        static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("PELTELOR.ElreVia.TestDriverSystem.Strings", typeof(Strings).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Description_CFG_CATEGORY
        {
            get { return ResourceManager.GetString("Description_CFG_CATEGORY", resourceCulture); }
        }

        internal static string Description_CFG_CATEGORY_CLEAR
        {
            get { return ResourceManager.GetString("Description_CFG_CATEGORY_CLEAR", resourceCulture); }
        }

        internal static string Description_CFG_CHECKFOR
        {
            get { return ResourceManager.GetString("Description_CFG_CHECKFOR", resourceCulture); }
        }

        internal static string Description_CFG_CHECK_MODE_CONTAINS
        {
            get { return ResourceManager.GetString("Description_CFG_CHECK_MODE_CONTAINS", resourceCulture); }
        }

        internal static string Description_CFG_CHECK_PREVIOUS
        {
            get { return ResourceManager.GetString("Description_CFG_CHECK_PREVIOUS", resourceCulture); }
        }

        internal static string Description_CFG_CHECK_STDOUT_RESULT
        {
            get { return ResourceManager.GetString("Description_CFG_CHECK_STDOUT_RESULT", resourceCulture); }
        }

        internal static string Description_CFG_CULTURE_INVARIANT
        {
            get { return ResourceManager.GetString("Description_CFG_CULTURE_INVARIANT", resourceCulture); }
        }

        internal static string Description_CFG_DELAY_TIME
        {
            get { return ResourceManager.GetString("Description_CFG_DELAY_TIME", resourceCulture); }
        }

        internal static string Description_CFG_DURATION_OWN_TIME_SPAN
        {
            get { return ResourceManager.GetString("Description_CFG_DURATION_OWN_TIME_SPAN", resourceCulture); }
        }

        internal static string Description_CFG_DURATION_TIME_SPAN
        {
            get { return ResourceManager.GetString("Description_CFG_DURATION_TIME_SPAN", resourceCulture); }
        }

        internal static string Description_CFG_DURATION_VARIABLE
        {
            get { return ResourceManager.GetString("Description_CFG_DURATION_VARIABLE", resourceCulture); }
        }

        internal static string Description_CFG_EXIT_CODE
        {
            get { return ResourceManager.GetString("Description_CFG_EXIT_CODE", resourceCulture); }
        }

        internal static string Description_CFG_EXTERNAL_COMMAND_ARGS
        {
            get { return ResourceManager.GetString("Description_CFG_EXTERNAL_COMMAND_ARGS", resourceCulture); }
        }

        internal static string Description_CFG_FAIL_IF_GREATER_THAN
        {
            get { return ResourceManager.GetString("Description_CFG_FAIL_IF_GREATER_THAN", resourceCulture); }
        }

        internal static string Description_CFG_FILTER_OPTION
        {
            get { return ResourceManager.GetString("Description_CFG_FILTER_OPTION", resourceCulture); }
        }

        internal static string Description_CFG_IDENTIFIER
        {
            get { return ResourceManager.GetString("Description_CFG_IDENTIFIER", resourceCulture); }
        }

        internal static string Description_CFG_IGNORE_CASE
        {
            get { return ResourceManager.GetString("Description_CFG_IGNORE_CASE", resourceCulture); }
        }

        internal static string Description_CFG_IGNORE_EXIT_TIMEOUT
        {
            get { return ResourceManager.GetString("Description_CFG_IGNORE_EXIT_TIMEOUT", resourceCulture); }
        }

        internal static string Description_CFG_INPUT
        {
            get { return ResourceManager.GetString("Description_CFG_INPUT", resourceCulture); }
        }

        internal static string Description_CFG_LOG_FILE_PATH
        {
            get { return ResourceManager.GetString("Description_CFG_LOG_FILE_PATH", resourceCulture); }
        }

        internal static string Description_CFG_MSGKEY
        {
            get { return ResourceManager.GetString("Description_CFG_MSGKEY", resourceCulture); }
        }

        internal static string Description_CFG_MSGTEXT
        {
            get { return ResourceManager.GetString("Description_CFG_MSGTEXT", resourceCulture); }
        }

        internal static string Description_CFG_MULTI_LINE
        {
            get { return ResourceManager.GetString("Description_CFG_MULTI_LINE", resourceCulture); }
        }

        internal static string Description_CFG_OUTPUT_VARIABLE
        {
            get { return ResourceManager.GetString("Description_CFG_OUTPUT_VARIABLE", resourceCulture); }
        }

        internal static string Description_CFG_OWN_TIME_FORMAT
        {
            get { return ResourceManager.GetString("Description_CFG_OWN_TIME_FORMAT", resourceCulture); }
        }

        internal static string Description_CFG_PROCESS_IN_VARIABLE
        {
            get { return ResourceManager.GetString("Description_CFG_PROCESS_IN_VARIABLE", resourceCulture); }
        }

        internal static string Description_CFG_PROCESS_OUT_VARIABLE
        {
            get { return ResourceManager.GetString("Description_CFG_PROCESS_OUT_VARIABLE", resourceCulture); }
        }

        internal static string Description_CFG_PROMPT_MESSAGE
        {
            get { return ResourceManager.GetString("Description_CFG_PROMPT_MESSAGE", resourceCulture); }
        }

        internal static string Description_CFG_REGEX
        {
            get { return ResourceManager.GetString("Description_CFG_REGEX", resourceCulture); }
        }

        internal static string Description_CFG_REPLACEMENT
        {
            get { return ResourceManager.GetString("Description_CFG_REPLACEMENT", resourceCulture); }
        }

        internal static string Description_CFG_SEPARATOR
        {
            get { return ResourceManager.GetString("Description_CFG_SEPARATOR", resourceCulture); }
        }

        internal static string Description_CFG_SEVERITY
        {
            get { return ResourceManager.GetString("Description_CFG_SEVERITY", resourceCulture); }
        }

        internal static string Description_CFG_SINGLE_LINE
        {
            get { return ResourceManager.GetString("Description_CFG_SINGLE_LINE", resourceCulture); }
        }

        internal static string Description_CFG_STDOUT_RESULT
        {
            get { return ResourceManager.GetString("Description_CFG_STDOUT_RESULT", resourceCulture); }
        }

        internal static string Description_CFG_STDOUT_VARIABLE
        {
            get { return ResourceManager.GetString("Description_CFG_STDOUT_VARIABLE", resourceCulture); }
        }

        internal static string Description_CFG_SYNC_ADDR
        {
            get { return ResourceManager.GetString("Description_CFG_SYNC_ADDR", resourceCulture); }
        }

        internal static string Description_CFG_SYNC_ASYNC
        {
            get { return ResourceManager.GetString("Description_CFG_SYNC_ASYNC", resourceCulture); }
        }

        internal static string Description_CFG_SYNC_NAME
        {
            get { return ResourceManager.GetString("Description_CFG_SYNC_NAME", resourceCulture); }
        }

        internal static string Description_CFG_SYNC_PORT
        {
            get { return ResourceManager.GetString("Description_CFG_SYNC_PORT", resourceCulture); }
        }

        internal static string Description_CFG_SYNC_TIMEOUT
        {
            get { return ResourceManager.GetString("Description_CFG_SYNC_TIMEOUT", resourceCulture); }
        }

        internal static string Description_CFG_SYNC_TYPE
        {
            get { return ResourceManager.GetString("Description_CFG_SYNC_TYPE", resourceCulture); }
        }

        internal static string Description_CFG_TIMER_NAME
        {
            get { return ResourceManager.GetString("Description_CFG_TIMER_NAME", resourceCulture); }
        }

        internal static string Description_CFG_TIME_FORMAT
        {
            get { return ResourceManager.GetString("Description_CFG_TIME_FORMAT", resourceCulture); }
        }

        internal static string Description_CFG_WAIT_FOR_EXIT
        {
            get { return ResourceManager.GetString("Description_CFG_WAIT_FOR_EXIT", resourceCulture); }
        }

        internal static string Description_CFG_WORKING_DIRECTORY
        {
            get { return ResourceManager.GetString("Description_CFG_WORKING_DIRECTORY", resourceCulture); }
        }

        internal static string Description_TestDriver
        {
            get { return ResourceManager.GetString("Description_TestDriver", resourceCulture); }
        }

        internal static string Error_AddressForSynchronizationIsInvalid
        {
            get { return ResourceManager.GetString("Error_AddressForSynchronizationIsInvalid", resourceCulture); }
        }

        internal static string Error_CanceledByTester
        {
            get { return ResourceManager.GetString("Error_CanceledByTester", resourceCulture); }
        }

        internal static string Error_CategoryNotFound
        {
            get { return ResourceManager.GetString("Error_CategoryNotFound", resourceCulture); }
        }

        internal static string Error_ClearMessageStorageFailed
        {
            get { return ResourceManager.GetString("Error_ClearMessageStorageFailed", resourceCulture); }
        }

        internal static string Error_ConfigEntry_NullOrEmpty
        {
            get { return ResourceManager.GetString("Error_ConfigEntry_NullOrEmpty", resourceCulture); }
        }

        internal static string Error_ExpectedDurationExceeded
        {
            get { return ResourceManager.GetString("Error_ExpectedDurationExceeded", resourceCulture); }
        }

        internal static string Error_Expression0NotFoundIn1
        {
            get { return ResourceManager.GetString("Error_Expression0NotFoundIn1", resourceCulture); }
        }

        internal static string Error_FailedToStartTimer
        {
            get { return ResourceManager.GetString("Error_FailedToStartTimer", resourceCulture); }
        }

        internal static string Error_FailedToStopTimer
        {
            get { return ResourceManager.GetString("Error_FailedToStopTimer", resourceCulture); }
        }

        internal static string Error_FindMessageInMessageStorageFailed
        {
            get { return ResourceManager.GetString("Error_FindMessageInMessageStorageFailed", resourceCulture); }
        }

        internal static string Error_FormatDateTime
        {
            get { return ResourceManager.GetString("Error_FormatDateTime", resourceCulture); }
        }

        internal static string Error_FormatTimeSpan
        {
            get { return ResourceManager.GetString("Error_FormatTimeSpan", resourceCulture); }
        }

        internal static string Error_GotExitCode0ExpectedExitCodeIs1
        {
            get { return ResourceManager.GetString("Error_GotExitCode0ExpectedExitCodeIs1", resourceCulture); }
        }

        internal static string Error_GotStdoutResult0ExpectedWas1
        {
            get { return ResourceManager.GetString("Error_GotStdoutResult0ExpectedWas1", resourceCulture); }
        }

        internal static string Error_InvalidFilterOption
        {
            get { return ResourceManager.GetString("Error_InvalidFilterOption", resourceCulture); }
        }

        internal static string Error_InvalidModeForHandlingTheOtherMessages
        {
            get { return ResourceManager.GetString("Error_InvalidModeForHandlingTheOtherMessages", resourceCulture); }
        }

        internal static string Error_InvalidModeForTimeFormat
        {
            get { return ResourceManager.GetString("Error_InvalidModeForTimeFormat", resourceCulture); }
        }

        internal static string Error_InvalidModeForTimeSpan
        {
            get { return ResourceManager.GetString("Error_InvalidModeForTimeSpan", resourceCulture); }
        }

        internal static string Error_InvalidPortNumber
        {
            get { return ResourceManager.GetString("Error_InvalidPortNumber", resourceCulture); }
        }

        internal static string Error_InvalidSeverity
        {
            get { return ResourceManager.GetString("Error_InvalidSeverity", resourceCulture); }
        }

        internal static string Error_InvalideTypeForSynchronization
        {
            get { return ResourceManager.GetString("Error_InvalideTypeForSynchronization", resourceCulture); }
        }

        internal static string Error_MessageFoundButShouldNotBeThere
        {
            get { return ResourceManager.GetString("Error_MessageFoundButShouldNotBeThere", resourceCulture); }
        }

        internal static string Error_MessageNotFoundButShouldBeThere
        {
            get { return ResourceManager.GetString("Error_MessageNotFoundButShouldBeThere", resourceCulture); }
        }

        internal static string Error_NameForSynchronizationIsTooLong
        {
            get { return ResourceManager.GetString("Error_NameForSynchronizationIsTooLong", resourceCulture); }
        }

        internal static string Error_NoInstanceOfIConverterToIEC2
        {
            get { return ResourceManager.GetString("Error_NoInstanceOfIConverterToIEC2", resourceCulture); }
        }

        internal static string Error_NoMessageCategoryAvailable
        {
            get { return ResourceManager.GetString("Error_NoMessageCategoryAvailable", resourceCulture); }
        }

        internal static string Error_NoMessageHandlerInstalled
        {
            get { return ResourceManager.GetString("Error_NoMessageHandlerInstalled", resourceCulture); }
        }

        internal static string Error_NoNamedGroupOrMatchFoundForVariable0
        {
            get { return ResourceManager.GetString("Error_NoNamedGroupOrMatchFoundForVariable0", resourceCulture); }
        }

        internal static string Error_NotSupported
        {
            get { return ResourceManager.GetString("Error_NotSupported", resourceCulture); }
        }

        internal static string Error_ObjectInVariable0IsNotAValidProcess
        {
            get { return ResourceManager.GetString("Error_ObjectInVariable0IsNotAValidProcess", resourceCulture); }
        }

        internal static string Error_SpecifyYourOwnDateTimeFormat
        {
            get { return ResourceManager.GetString("Error_SpecifyYourOwnDateTimeFormat", resourceCulture); }
        }

        internal static string Error_SpecifyYourOwnTimeSpanFormat
        {
            get { return ResourceManager.GetString("Error_SpecifyYourOwnTimeSpanFormat", resourceCulture); }
        }

        internal static string Error_StdoutResult0DoesnTContain1
        {
            get { return ResourceManager.GetString("Error_StdoutResult0DoesnTContain1", resourceCulture); }
        }

        internal static string Error_SynchronizationEventNotReceivedInSpecifiedTime
        {
            get { return ResourceManager.GetString("Error_SynchronizationEventNotReceivedInSpecifiedTime", resourceCulture); }
        }

        internal static string Error_SynchronizationEventNotTransmittedInSpecifiedTime
        {
            get { return ResourceManager.GetString("Error_SynchronizationEventNotTransmittedInSpecifiedTime", resourceCulture); }
        }

        internal static string Error_SynchronizationTestdriverInternalError
        {
            get { return ResourceManager.GetString("Error_SynchronizationTestdriverInternalError", resourceCulture); }
        }

        internal static string Error_SynchronizationTestdriverSecurityErrorEGFirewallProtection
        {
            get { return ResourceManager.GetString("Error_SynchronizationTestdriverSecurityErrorEGFirewallProtection", resourceCulture); }
        }

        internal static string Error_TimeoutExecutingExternalCommand
        {
            get { return ResourceManager.GetString("Error_TimeoutExecutingExternalCommand", resourceCulture); }
        }

        internal static string Error_Timer0AlreadyRunning
        {
            get { return ResourceManager.GetString("Error_Timer0AlreadyRunning", resourceCulture); }
        }

        internal static string Error_Timer0NotRunning
        {
            get { return ResourceManager.GetString("Error_Timer0NotRunning", resourceCulture); }
        }

        internal static string Error_UnmatchedIdentifierOfInstalledMessagehandler
        {
            get { return ResourceManager.GetString("Error_UnmatchedIdentifierOfInstalledMessagehandler", resourceCulture); }
        }

        internal static string Error_ValueForTimeoutIsNotInTheSpecifiedRange
        {
            get { return ResourceManager.GetString("Error_ValueForTimeoutIsNotInTheSpecifiedRange", resourceCulture); }
        }

        internal static string Error_Variable0NotFound
        {
            get { return ResourceManager.GetString("Error_Variable0NotFound", resourceCulture); }
        }

        internal static string FileFilter_LogToFile
        {
            get { return ResourceManager.GetString("FileFilter_LogToFile", resourceCulture); }
        }

        internal static string Filter_AtLeastOneMessageMustMatch
        {
            get { return ResourceManager.GetString("Filter_AtLeastOneMessageMustMatch", resourceCulture); }
        }

        internal static string Filter_Category
        {
            get { return ResourceManager.GetString("Filter_Category", resourceCulture); }
        }

        internal static string Filter_Key
        {
            get { return ResourceManager.GetString("Filter_Key", resourceCulture); }
        }

        internal static string Filter_NoMessageShouldMatch
        {
            get { return ResourceManager.GetString("Filter_NoMessageShouldMatch", resourceCulture); }
        }

        internal static string Filter_Severity
        {
            get { return ResourceManager.GetString("Filter_Severity", resourceCulture); }
        }

        internal static string Filter_Text
        {
            get { return ResourceManager.GetString("Filter_Text", resourceCulture); }
        }

        internal static string Label_DelayMs
        {
            get { return ResourceManager.GetString("Label_DelayMs", resourceCulture); }
        }

        internal static string Label_DelayMs_Info
        {
            get { return ResourceManager.GetString("Label_DelayMs_Info", resourceCulture); }
        }

        internal static string Label_ResultConforms
        {
            get { return ResourceManager.GetString("Label_ResultConforms", resourceCulture); }
        }

        internal static string Label_ResultContains
        {
            get { return ResourceManager.GetString("Label_ResultContains", resourceCulture); }
        }

        internal static string Label_WaitForExitMs
        {
            get { return ResourceManager.GetString("Label_WaitForExitMs", resourceCulture); }
        }

        internal static string Label_WaitForExitMs_Info
        {
            get { return ResourceManager.GetString("Label_WaitForExitMs_Info", resourceCulture); }
        }

        internal static string MessageType_Warning
        {
            get { return ResourceManager.GetString("MessageType_Warning", resourceCulture); }
        }

        internal static string MsgSeverity_All
        {
            get { return ResourceManager.GetString("MsgSeverity_All", resourceCulture); }
        }

        internal static string MsgSeverity_Error
        {
            get { return ResourceManager.GetString("MsgSeverity_Error", resourceCulture); }
        }

        internal static string MsgSeverity_FatalError
        {
            get { return ResourceManager.GetString("MsgSeverity_FatalError", resourceCulture); }
        }

        internal static string MsgSeverity_Information
        {
            get { return ResourceManager.GetString("MsgSeverity_Information", resourceCulture); }
        }

        internal static string MsgSeverity_Text
        {
            get { return ResourceManager.GetString("MsgSeverity_Text", resourceCulture); }
        }

        internal static string MsgSeverity_Warning
        {
            get { return ResourceManager.GetString("MsgSeverity_Warning", resourceCulture); }
        }

        internal static string SelectCategory_All
        {
            get { return ResourceManager.GetString("SelectCategory_All", resourceCulture); }
        }

        internal static string TimerResult
        {
            get { return ResourceManager.GetString("TimerResult", resourceCulture); }
        }

        internal static string Title_AvailableMessages
        {
            get { return ResourceManager.GetString("Title_AvailableMessages", resourceCulture); }
        }

        internal static string Title_Filters
        {
            get { return ResourceManager.GetString("Title_Filters", resourceCulture); }
        }

        internal static string Title_MatchingMessage
        {
            get { return ResourceManager.GetString("Title_MatchingMessage", resourceCulture); }
        }
    }
}
