/*
 * Holds the configuration keys and allowed values shared by the file IO actions, maps an encoding
 * name to an Encoding, and checks an action's directory setting. WriteToFile uses the encoding and
 * line break tables, and the directory and file actions read CFG_DIRECTORY.
 */
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverFileIO
{
    internal static class TestActionBase
    {
        public const string CFG_DIRECTORY = "Directory";
        public const string CFG_FILE = "File";
        public const string CFG_FILE_PATH = "FilePath";
        public const string CFG_TEXT = "Text";
        public const string CFG_ENCODING = "Encoding";
        public const string CFG_LINEBREAK = "LineBreak";

        /// <summary>
        /// These hold a backslash followed by a letter, not control characters; WriteToFile turns
        /// them into real line breaks with Regex.Unescape, so the Windows value becomes CR LF.
        /// </summary>
        public const string LINEBREAK_WINDOWS = "\\r\\n";
        public const string LINEBREAK_LINUX = "\\n";

        public const string ENCODING_DEFAULT = "Default";
        public const string ENCODING_ASCII = "ASCII";
        public const string ENCODING_UTF8 = "UTF-8";
        public const string ENCODING_Unicode = "Unicode";

        public static readonly string[] LINEBREAKS = new string[] { LINEBREAK_WINDOWS, LINEBREAK_LINUX };
        public static readonly string[] ENCODINGS = new string[] { ENCODING_DEFAULT, ENCODING_ASCII, ENCODING_UTF8, ENCODING_Unicode };

        /// <summary>
        /// Matching is exact and case-sensitive: "utf-8" or null falls to default and yields null,
        /// which callers must check.
        /// </summary>
        public static Encoding GetEncodingObject(string stEncoding)
        {
            switch (stEncoding)
            {
                case ENCODING_DEFAULT: return Encoding.Default;
                case ENCODING_ASCII: return Encoding.ASCII;
                case ENCODING_UTF8: return Encoding.UTF8;
                case ENCODING_Unicode: return Encoding.Unicode;
                default: return null;
            }
        }

        internal static ICollection<IMessage> ValidateConfigurationSingleDirectory(ITestAction action)
        {
            List<IMessage> lstMsg = new List<IMessage>();

            IConfigurationMessage message;
            // Passing true marks the directory as required; a failed check adds exactly one
            // message to the list.
            if (!APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, CFG_DIRECTORY, true, out message))
                lstMsg.Add(message);

            return lstMsg;
        }
    }
}
