/*
 * Implements the WriteToFile verb, which writes configured text to a file in append or overwrite
 * mode with a chosen encoding and line break. Execute reads all settings through the configuration
 * helper, maps the mode to a FileMode and the encoding name through
 * TestActionBase.GetEncodingObject, rewrites line breaks in the text and writes it in one call.
 * ValidateConfiguration applies the same mode and encoding rules ahead of time to literal values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverFileIO
{
    internal static class TestActionWriteToFile
    {
        public const string VERB = "WriteToFile";

        public const string CFG_WRITE_MODE = "WriteMode";

        public const string FILE_MODE_APPEND = "Append";
        /// <summary>
        /// The configured value "Create" means overwrite: it maps to FileMode.Create, which
        /// truncates an existing file.
        /// </summary>
        public const string FILE_MODE_OVERWRITE = "Create";

        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new[]
        {
            APEnvironment.TestConfigurationFactory.CreateDescription(TestActionBase.CFG_FILE_PATH, Strings.Description_CFG_FILE_PATH),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_WRITE_MODE, Strings.Description_CFG_WRITE_MODE),
            APEnvironment.TestConfigurationFactory.CreateDescription(TestActionBase.CFG_ENCODING, Strings.Description_CFG_ENCODING),
            APEnvironment.TestConfigurationFactory.CreateDescription(TestActionBase.CFG_LINEBREAK, Strings.Description_CFG_LINEBREAK),
            APEnvironment.TestConfigurationFactory.CreateDescription(TestActionBase.CFG_TEXT, Strings.Description_CFG_TEXT),
        };

        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            string path = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, TestActionBase.CFG_FILE_PATH, true, inputArgs);
            string writeMode = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_WRITE_MODE, true, inputArgs);

            FileMode filemode;
            // Matching is exact and case-sensitive; anything else, for example "append", stops the
            // action with a configuration error naming CFG_WRITE_MODE.
            switch (writeMode)
            {
                case FILE_MODE_APPEND: filemode = FileMode.Append; break;
                case FILE_MODE_OVERWRITE: filemode = FileMode.Create; break;
                default:
                    throw new TestActionConfigurationEntryException(Strings.Error_UnknownConfigurationForTheFileMode, CFG_WRITE_MODE);
            }

            // Get and check encoding
            string encodingString = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, TestActionBase.CFG_ENCODING, true, inputArgs);
            Encoding encoding = TestActionBase.GetEncodingObject(encodingString);
            // Any name outside ENCODINGS yields null and is reported as a configuration error on
            // CFG_ENCODING before any file is touched.
            if (encoding == null)
            {
                throw new TestActionConfigurationEntryException(string.Format(Strings.Error_UnsupportedEncoding0, encodingString), TestActionBase.CFG_ENCODING);
            }

			// Get linebreak
			string lineBreak = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, TestActionBase.CFG_LINEBREAK, false, inputArgs);

			// Write to file
			string text = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, TestActionBase.CFG_TEXT, false, inputArgs) ?? string.Empty;
            try
            {
                // With the Linux setting the text is written as it is; otherwise each LF is
                // replaced by the unescaped setting, so with the Windows value "a" LF "b" becomes
                // "a" CR LF "b".
                if (lineBreak != TestActionBase.LINEBREAK_LINUX)
                {
                    text = text.Replace("\n", Regex.Unescape(lineBreak));
                }

                // FileMode.Append creates a missing file and writes at its end. Disposing the
                // writer flushes it, and since StreamWriter writes an encoding preamble only at
                // stream position 0, appending to a non-empty file adds no byte order mark.
                using (var fs = new FileStream(path, filemode))
                using (var writer = new StreamWriter(fs, encoding))
                {
                    writer.Write(text);
                }
            }
            catch (TestExecutionException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TestFailedException(string.Format(Strings.Error_FailedToWriteToFile01, path, ex.Message), ex);
            }
        }

        internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            List<IMessage> lstMsg = new List<IMessage>();

            IConfigurationMessage message;
            if (!APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, TestActionBase.CFG_FILE_PATH, true, out message))
                lstMsg.Add(message);

            // A value containing any character of Utilities.BRACKETS skips the literal check here;
            // Execute still rejects it later if the value it reads is not one of the two modes.
            if (APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, CFG_WRITE_MODE, true, out string writeMode, out message))
            {
                if (writeMode.IndexOfAny(Utilities.BRACKETS) == -1)
                {
                    if (writeMode != FILE_MODE_APPEND && writeMode != FILE_MODE_OVERWRITE)
                    {
                        lstMsg.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_UnknownConfigurationForTheFileMode, CFG_WRITE_MODE, writeMode));
                    }
                }
            }
            else
            {
                lstMsg.Add(message);
            }

            // Same pattern as the write mode: only a bracket-free name is checked against
            // GetEncodingObject, and a failed basic check adds the helper's own message instead.
            if (APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, TestActionBase.CFG_ENCODING, true, out string encoding, out message))
            {
                if (encoding.IndexOfAny(Utilities.BRACKETS) == -1)
                {
                    if (TestActionBase.GetEncodingObject(encoding) == null)
                    {
                        lstMsg.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, string.Format(Strings.Error_UnsupportedEncoding0, encoding), TestActionBase.CFG_ENCODING, encoding));
                    }
                }
            }
            else
            {
                lstMsg.Add(message);
            }

            // The line break only gets the basic check here, and its value is not compared with
            // LINEBREAKS.
            if (!APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, TestActionBase.CFG_LINEBREAK, true, out message))
                lstMsg.Add(message);

            // Text is optional, matching Execute, which treats a missing text as an empty string.
            if (!APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, TestActionBase.CFG_TEXT, false, out message))
                lstMsg.Add(message);

            return lstMsg;
        }
    }
}
