/*
 * Holds which application states a wait accepts, as two flags. The flags are parsed from and
 * written back to a semicolon-separated configuration value such as "breakpoint;exception".
 * CheckState reports whether an online application is currently in any accepted state.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
    public class ExpectedApplicationStates
    {
        public const string STATE_BREAKPOINT = "breakpoint";
        public const string STATE_EXCEPTION = "exception";

        private bool _bHaltOnBreakpoint;
        private bool _bException;

        public ExpectedApplicationStates()
        {
        }

        public bool HaltOnBreakpoint
        {
            get { return _bHaltOnBreakpoint; }
            set { _bHaltOnBreakpoint = value; }
        }

        public bool Exception
        {
            get { return _bException; }
            set { _bException = value; }
        }

        /// <summary>
        /// Either enabled flag is enough. The exception case needs the Error state together with
        /// the Exception operating state bit. With both flags off the result is always false.
        /// </summary>
        public bool CheckState(IOnlineApplication app)
        {
            if (_bHaltOnBreakpoint)
            {
                if (app.ApplicationState == ApplicationState.BreakpointReached)
                    return true;
            }

            if (_bException)
            {
                if (app.ApplicationState == ApplicationState.Error && (app.OperatingState & OperatingState.Exception) == OperatingState.Exception)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Null or empty input gives both flags false. Parts are trimmed and lower-cased, so "
        /// Breakpoint ;EXCEPTION" sets both, and repeated tokens are harmless. An unknown token
        /// throws, naming the ApplicationStates entry.
        /// </summary>
        public static ExpectedApplicationStates FromConfigString(string stValue)
        {
            if (stValue == null)
                stValue = ""; // no error, just don't wait

            ExpectedApplicationStates settings = new ExpectedApplicationStates();
            foreach (string s in stValue.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
            {
                switch (s.Trim().ToLower())
                {
                    // RemoveEmptyEntries keeps whitespace-only parts such as the middle of
                    // "breakpoint; ;exception"; after trimming they arrive here and are skipped.
                    case "":
                        break; // Allow leading semicolon

                    case STATE_BREAKPOINT:
                        settings.HaltOnBreakpoint = true;
                        break;
                    case STATE_EXCEPTION:
                        settings.Exception = true;
                        break;
                    default:
                        throw new TestActionConfigurationEntryException(string.Format("Unknown configuration value '{0}'", s), Common.CFG_APPLICATIONSTATES);
                }
            }
            return settings;
        }

        /// <summary>
        /// Writes tokens in the fixed order breakpoint, then exception. Passing the result back to
        /// FromConfigString restores the same flags, and with both flags off the result is an empty
        /// string.
        /// </summary>
        public string ToConfigString()
        {
            StringBuilder sb = new StringBuilder();
            if (_bHaltOnBreakpoint)
                sb.Append(STATE_BREAKPOINT);

            if (_bException)
            {
                if (sb.Length > 0)
                    sb.Append(";");

                sb.Append(STATE_EXCEPTION);
            }

            return sb.ToString();
        }
    }
}
