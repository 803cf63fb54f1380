/*
 * Base for PLC shell commands: it stores the command text, an optional parameter dictionary and a
 * separator, and renders them into the line sent to the controller. It also turns the controller's
 * reply into a StatusCode. GetResults strips trailing line breaks and files the text under the
 * "StatusCode" key, and GetStatusCode looks that text up in a fixed table; the executor calls the
 * first and ExecutePlcShellCmd the second. Derived commands either embed values in Command or add
 * them through SetParameterValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using PelreLin.FwPkg.Update.Communication;


namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    public class PlcShellCmdBase : IPlcShellCmd
    {
        #region Member Variables

        private static readonly log4net.ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// Lookup is by exact, case-sensitive text, so "ff" maps to FirmwareUpdateInProcess but
        /// "FF", "2" or "7" give Unknown.
        /// </summary>
        private Dictionary<string, StatusCode> _statusCodeMap = new Dictionary<string, StatusCode>()
        {
            {"0", StatusCode.Success},
            {"1", StatusCode.InvalidAccessCode},
            {"3", StatusCode.PlcIsStartMode},
            {"4", StatusCode.InvalidFWType},
            {"5", StatusCode.StartCmdNotIssued},
            {"6", StatusCode.FirmwareUpdateFailed},
            {"ff", StatusCode.FirmwareUpdateInProcess },
            {"8", StatusCode.SlaveDisconnected },
            {"9", StatusCode.MasterError },
            {"a", StatusCode.TopologyMismatched }
        };
        #endregion

        /****************************************************************************/

        #region Constructors

        public PlcShellCmdBase(string cmd, string description, IDictionary<string, string> parameters, string separator)
        {
            this.Command = cmd;
            this.Description = description;
            this.Parameters = parameters;
            this.ParamSeparator = separator;
        }

        /// <summary>
        /// Note: this constructor will set the parameter separator to " " by default
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="description"></param>
        /// <param name="parameters"></param>
        public PlcShellCmdBase(string cmd, string description, IDictionary<string, string> parameters)
        {
            this.Command = cmd;
            this.Description = description;
            this.Parameters = parameters;
            this.ParamSeparator = " ";
        }

        public PlcShellCmdBase(string cmd, string description)
        {
            this.Command = cmd;
            this.Description = description;
            this.Parameters = null;
            this.ParamSeparator = " ";
        }
        #endregion

        /****************************************************************************/

        #region CommandTool Properties

        public virtual string ParamSeparator { get; protected set; }

        public virtual string Command { get; protected set; }

        public virtual string Description { get; protected set; }

        public virtual IDictionary<string, string> Parameters { get; protected set; }

        #endregion

        /****************************************************************************/

        #region CommandTool Operations

        public virtual IDictionary<string, string> GetResults(string text)
        {
            log.DebugFormat(System.Globalization.CultureInfo.CurrentCulture, "GetResults ={0}", text);
            //Default
            //  4\r\n\0
            //Removes end-of-line characters (CR, LF)

            // Return & New line = 13 & 10 in Ascii code
            var results = new Dictionary<string,string>();
            // An empty reply yields an empty dictionary, which GetStatusCode turns into
            // CommunicationError.
            if (string.IsNullOrEmpty(text))
            {
                log.ErrorFormat(System.Globalization.CultureInfo.CurrentCulture,
                    "Invalid format in {0} PlcShellCmd return value: {1}",
                    Command, text);
                return results;
            }
            string rstStrip = text;

            // Removes the last character while the text ends with CR or LF, using a
            // culture-sensitive comparison, so any run of trailing line breaks is dropped.
            while (rstStrip.EndsWith("\r", StringComparison.CurrentCulture)
                   || rstStrip.EndsWith("\n", StringComparison.CurrentCulture))
            {
                rstStrip = rstStrip.Remove(rstStrip.Count() - 1);
            }

            // Whatever text remains is stored as is and matched against the table later; a stored
            // "0" becomes Success.
            results.Add("StatusCode", rstStrip);
            return results;
            
        }

        public virtual StatusCode GetStatusCode(IDictionary<string, string> result)
        {
            // Checks if parser get text
            if (result == null || !result.Any())
            {
                return StatusCode.CommunicationError;
            }

            // Checks if response state code is correct
            StatusCode statusCode = StatusCode.UnsupportedShellCmd;
            // A result without the key stays UnsupportedShellCmd, which CheckFWVersionCompatible
            // treats as a controller lacking the version query.
            if (result.ContainsKey("StatusCode"))
            {
                // Maps to StatusCode
                string text = result["StatusCode"];
                statusCode = _statusCodeMap.ContainsKey(text) ?
                             _statusCodeMap[text] : StatusCode.Unknown;
            }
            return statusCode;
        }

        public virtual void SetParameterValue(string paramId, string value)
        {
            // Creates the dictionary on first use, so commands built without parameters can still
            // add them.
            if (Parameters == null)
            {
                Parameters = new Dictionary<string, string>();
            }

            // Setting an existing key overwrites its value rather than adding a second entry.
            if (Parameters.ContainsKey(paramId))
            {
                Parameters[paramId] = value;
            }
            else
            {
                Parameters.Add(new KeyValuePair<string, string>(paramId, value));
            }
        }

        public virtual string GetParameterValue(string paramId)
        {
            // Returns null both when no parameters exist and when the key is absent.
            if (Parameters == null)
            {
                return null;
            }
            else if (!Parameters.ContainsKey(paramId))
            {
                return null;
            }
            return Parameters[paramId];
        }

        #endregion

        /****************************************************************************/

        #region Object Overrides

        public override string ToString()
        {
            // Only parameter values are sent, each preceded by ParamSeparator, in the dictionary's
            // enumeration order; keys never appear in the command line.
            if (Parameters != null && Parameters.Any())
            {
                var sb = new StringBuilder();
                sb.Append(Command);
                foreach (string parameter in Parameters.Values)
                {
                    sb.Append(ParamSeparator);
                    sb.Append(parameter);
                }
                return sb.ToString();
            }
            else
            {
                // Commands without parameters, such as ResetAccessCodeCmd, render as Command
                // alone.
                return Command;
            }
        }
        #endregion
    }
} // namespace
