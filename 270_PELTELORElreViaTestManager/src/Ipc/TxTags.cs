using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Ipc
{
    /// <summary>
    /// Tags used for sending and receiving information from the TxTestExecutor.
    /// </summary>
    [ReleasedClass]
    public abstract class TxTags
    {
        /// <summary>
        /// Tag for test execution verb.
        /// </summary>
        public const string KEY_STATUS = "Status";
        /// <summary>
        /// Tag for test execution verb.
        /// </summary>
        public const string KEY_ENTER = "Enter";
        /// <summary>
        /// Tag for test execution verb.
        /// </summary>
        public const string KEY_LEAVE = "Leave";
        /// <summary>
        /// Tag for test execution verb.
        /// </summary>
        public const string KEY_ASSIGN = "Assign";
        /// <summary>
        /// Tag for test execution verb.
        /// </summary>
        public const string KEY_INPUT = "Input";
        /// <summary>
        /// Tag for test execution verb.
        /// </summary>
        public const string KEY_OUTPUT = "Output";
        /// <summary>
        /// Tag for test execution verb.
        /// </summary>
        public const string KEY_DBG_STATE = "DebugState";
        /// <summary>
        /// Tag for test execution verb.
        /// </summary>
        public const string KEY_WHEN = "When";
        /// <summary>
        /// Tag for test execution verb.
        /// </summary>
        public const string KEY_OTHERWISE = "Otherwise";
        /// <summary>
        /// Tag for test execution verb.
        /// </summary>
        public const string KEY_WINDOW = "Window";
        /// <summary>
        /// Tag for test execution verb.
        /// </summary>
        public const string KEY_RESTORE = "Restore";
        /// <summary>
        /// Tag for test execution verb.
        /// </summary>
        public const string KEY_REMOTE_PREFIX = "TM(";

        /// <summary>
        /// Tag for test execution value.
        /// </summary>
        public const string TAG_STATUS_DBG_MODE = "DebugMode";
        /// <summary>
        /// Tag for test execution value.
        /// </summary>
        public const string TAG_STATUS_FINISHED = "Finished";
        /// <summary>
        /// Tag for test execution value.
        /// </summary>
        public const string TAG_RESTORE_OPTIONS = "Options";
        /// <summary>
        /// Tag for test execution value.
        /// </summary>
        public const string TAG_WINDOW_SHOW = "Show";
        /// <summary>
        /// Tag for test execution value.
        /// </summary>
        public const string TAG_WINDOW_HIDE = "Hide";
        /// <summary>
        /// Tag for test execution value.
        /// </summary>
        public const string TAG_COMMON_COMMENTEDOUT = "CommentedOut";
        /// <summary>
        /// Tag for test execution value.
        /// </summary>
        public const string TAG_COMMON_DEFINESSCOPE = "DefinesScope";
        /// <summary>
        /// Tag for test execution value.
        /// </summary>
        public const string TAG_REMOTE_START = "Start";
        /// <summary>
        /// Tag for test execution value.
        /// </summary>
        public const string TAG_REMOTE_TESTRUN = "Testrun";

        /// <summary>
        /// Tag for the test execution event.
        /// </summary>
        public const string EVNT_TSS = "TSS";
        /// <summary>
        /// Tag for the test execution event.
        /// </summary>
        public const string EVNT_TC = "TC";
        /// <summary>
        /// Tag for the test execution event.
        /// </summary>
        public const string EVNT_ACTION = "ACTION";
        /// <summary>
        /// Tag for the test execution event.
        /// </summary>
        public const string EVNT_CALL = "CALL";
        /// <summary>
        /// Tag for the test execution event.
        /// </summary>
        public const string EVNT_REMOTE = "REMOTE";
        /// <summary>
        /// Tag for the test execution event.
        /// </summary>
        public const string EVNT_REMOTESCRIPT = "REMOTESCRIPT";
        /// <summary>
        /// Tag for the test execution event.
        /// </summary>
        public const string EVNT_ASSIGN = "ASSIGN";
        /// <summary>
        /// Tag for the test execution event.
        /// </summary>
        public const string EVNT_CHOOSE = "CHOOSE";
        /// <summary>
        /// Tag for the test execution event.
        /// </summary>
        public const string EVNT_WHEN = "WHEN";
        /// <summary>
        /// Tag for the test execution event.
        /// </summary>
        public const string EVNT_OTHERWISE = "OTHERWISE";
    }
}
