/*
 * Reads a file and stores the result in an output variable that the test case has already
 * declared. The result is shaped by a read mode: whole text, raw bytes, a list of lines, a list of
 * regex matches, a CSV-like table or a table of regex groups. Execute reads only the entries the
 * chosen mode uses, so encoding, line break, separator and regex options are each fetched
 * conditionally before the file is read. ValidateConfiguration walks the same conditional set of
 * entries ahead of time and returns messages instead of throwing. At run time, errors other than
 * TestExecutionException are wrapped into TestFailedException carrying the path and the original
 * message.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverFileIO
{
	internal static class TestActionReadFromFile
	{
		public const string VERB = "ReadFromFile";

		public const string CFG_VARIABLE = "Variable";
		public const string CFG_READ_MODE = "ReadMode";
		public const string CFG_TRIM_WHITESPACES = "TrimWhitespaces";
        public const string CFG_FIELD_SEPERATOR = "FieldSeperator";
        public const string CFG_REGEX = "Regex";
        public const string CFG_IGNORE_CASE = "IgnoreCase";
        public const string CFG_CULTURE_INVARIANT = "CultureInvariant";
        public const string CFG_MULTI_LINE = "MultiLine";
        public const string CFG_SINGLE_LINE = "SingleLine";
        
        /// <summary>
        /// Held as the two characters backslash and t. Configured separators pass through
        /// Regex.Unescape in Execute, which turns this text into a real tab.
        /// </summary>
        public const string FIELD_SEPERATOR_DEFAULT = "\\t";
        /// <summary>
        /// Candidate separators, with the escaped tab first.
        /// </summary>
        public static readonly string[] FIELD_SEPERATORS = { FIELD_SEPERATOR_DEFAULT, ",", ";", ":", "|" };
        
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = 
		{ 
			APEnvironment.TestConfigurationFactory.CreateDescription("FilePath", Strings.Description_CFG_FILE_PATH),
			APEnvironment.TestConfigurationFactory.CreateDescription(CFG_VARIABLE, Strings.Description_CFG_VARIABLE),
			APEnvironment.TestConfigurationFactory.CreateDescription(CFG_READ_MODE, Strings.Description_CFG_READ_MODE),
			APEnvironment.TestConfigurationFactory.CreateDescription(CFG_TRIM_WHITESPACES, Strings.Description_CFG_TRIM_WHITESPACES),
			APEnvironment.TestConfigurationFactory.CreateDescription(CFG_FIELD_SEPERATOR, Strings.Description_CFG_FIELD_SEPERATOR),
			APEnvironment.TestConfigurationFactory.CreateDescription(CFG_REGEX, Strings.Description_CFG_REGEX),
			APEnvironment.TestConfigurationFactory.CreateDescription(CFG_IGNORE_CASE, Strings.Description_CFG_IGNORE_CASE),
			APEnvironment.TestConfigurationFactory.CreateDescription(CFG_CULTURE_INVARIANT, Strings.Description_CFG_CULTURE_INVARIANT),
			APEnvironment.TestConfigurationFactory.CreateDescription(CFG_MULTI_LINE, Strings.Description_CFG_MULTI_LINE),
			APEnvironment.TestConfigurationFactory.CreateDescription(CFG_SINGLE_LINE, Strings.Description_CFG_SINGLE_LINE),
		};

		public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			// Read in argument values
			String stFilePath = APEnvironment.TestConfigurationHelper.
				GetStringParameterValue(action, "FilePath", true, inputArgs);

			String stVariable = APEnvironment.TestConfigurationHelper.
				GetStringParameterValue(action, CFG_VARIABLE, true, inputArgs);

			// The variable must already exist in outputArgs. This action only sets its Value and
			// never creates it.
			if (outputArgs[stVariable] == null)
			{
				throw new MissingTestExecutionOutputArgumentException(
					String.Format(Strings.Error_NoOutputVariableWithTheName0Declared, stVariable), 
					stVariable);
			}

			String stReadMode = APEnvironment.TestConfigurationHelper.
				GetStringParameterValue(action, CFG_READ_MODE, true, inputArgs);

			ReadMode readMode;
			// The case-sensitive TryParse requires an exact member name or numeric text; anything
			// else is reported as a configuration error before any file access.
			if (!Enum.TryParse<ReadMode>(stReadMode, out readMode))
			{
				throw new TestActionConfigurationEntryException(
					String.Format(Strings.Error_InvalidReadMode0, stReadMode), 
					CFG_READ_MODE);
			}

			bool bTrimWhitespaces = false;
			Encoding encoding = null;

			// Bytes need neither trimming nor decoding, so for ByteArray neither entry is read and
			// encoding stays null.
			if (readMode != ReadMode.ByteArray)
			{
				bTrimWhitespaces = APEnvironment.TestConfigurationHelper.
					GetBoolParameterValue(action, CFG_TRIM_WHITESPACES, inputArgs);

				String stEncoding = APEnvironment.TestConfigurationHelper.
					GetStringParameterValue(action, "Encoding", true, inputArgs);

				// A null result for an unrecognised name becomes a configuration error here, not a
				// read failure later.
				encoding = TestActionBase.GetEncodingObject(stEncoding);
				if (encoding == null)
				{
					throw new TestActionConfigurationEntryException(
						String.Format(Strings.Error_UnsupportedEncoding0, stEncoding), 
						"Encoding");
				}
			}

			String stLineBreak = null;
			if (readMode == ReadMode.ListOfLines || readMode == ReadMode.TableCSV)
			{
				// Unescaping lets the configured text \r\n (four characters) become the
				// two-character CR LF sequence used for splitting.
				stLineBreak = Regex.Unescape(APEnvironment.TestConfigurationHelper.
					GetStringParameterValue(action, "LineBreak", true, inputArgs));
			}
            
            String stFieldSeperator = null;
			if (readMode == ReadMode.TableCSV)
			{
                // Same unescaping as the line break, so \t becomes a tab.
                stFieldSeperator = Regex.Unescape(APEnvironment.TestConfigurationHelper.
					GetStringParameterValue(action, CFG_FIELD_SEPERATOR, true, inputArgs));
			}
            
            String stRegex = null;
			// Options stay None unless a regex mode is chosen. Each enabled flag adds one
			// RegexOptions bit, and the bits are combined with OR.
			RegexOptions options = RegexOptions.None;
			if (readMode == ReadMode.ListOfRegexMatches || readMode == ReadMode.TableOfRegexGroups)
			{
				stRegex = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_REGEX, true, inputArgs);

				bool bIgnoreCase = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, CFG_IGNORE_CASE, inputArgs);
				bool bCultureInvariant = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, CFG_CULTURE_INVARIANT, inputArgs);
				bool bMultiLine = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, CFG_MULTI_LINE, inputArgs);
				bool bSingleLine = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, CFG_SINGLE_LINE, inputArgs);

				if (bIgnoreCase)
					options |= RegexOptions.IgnoreCase;
				if (bCultureInvariant)
					options |= RegexOptions.CultureInvariant;
				if (bMultiLine)
					options |= RegexOptions.Multiline;
				if (bSingleLine)
					options |= RegexOptions.Singleline;
			}

			try
			{
				Object oValue = null;

				switch (readMode)
				{
					case ReadMode.String:
						// encoding is non-null here because only ByteArray leaves it unset.
						String stText = File.ReadAllText(stFilePath, encoding);
						oValue = bTrimWhitespaces ? stText.Trim() : stText;
						break;

					case ReadMode.ByteArray:
						oValue = File.ReadAllBytes(stFilePath);
						break;

					case ReadMode.ListOfLines:
						// StringSplitOptions.None keeps empty entries, so "a\nb\n" split on "\n"
						// gives "a", "b" and a trailing "". The array behind the IList allows the
						// in-place trimming below.
						IList<String> lstLines = File.ReadAllText(stFilePath, encoding).Split(new String[]{stLineBreak}, StringSplitOptions.None);
						if (bTrimWhitespaces)
						{
							for (int i = 0; i < lstLines.Count; i++)
							{
								lstLines[i] = lstLines[i].Trim();
							}
						}
						oValue = lstLines;
						break;

					case ReadMode.ListOfRegexMatches:
						// Only each match's whole Value is kept in this mode; capture groups are
						// ignored.
						MatchCollection matches = Regex.Matches(File.ReadAllText(stFilePath, encoding), stRegex, options);
						IList<String> lstMatches = new LList<String>(matches.Count);
						foreach (Match match in matches)
						{
							lstMatches.Add(bTrimWhitespaces ? match.Value.Trim() : match.Value);
						}
						oValue = lstMatches;
						break;

					case ReadMode.TableCSV:
						// The text is split into lines first and then each line on the separator,
						// so rows may differ in length. For example, "x,y\n1,2\n" gives [x,y],
						// [1,2] and a final row holding one empty field.
						String[] stLines = File.ReadAllText(stFilePath, encoding).Split(new String[]{stLineBreak}, StringSplitOptions.None);
						IList<IList<String>> lstTable = new LList<IList<String>>(stLines.Length);
						foreach (String stLine in stLines)
						{
                            IList<String> lstRow = stLine.Split(new String[]{stFieldSeperator}, StringSplitOptions.None);
							if (bTrimWhitespaces)
							{
								for (int i = 0; i < lstRow.Count; i++)
								{
									lstRow[i] = lstRow[i].Trim();
								}
							}
							lstTable.Add(lstRow);
						}
						oValue = lstTable;
						break;

					case ReadMode.TableOfRegexGroups:
						MatchCollection matchesRegex = Regex.Matches(File.ReadAllText(stFilePath, encoding), stRegex, options);
						IList<IList<String>> lstTableRegex = new LList<IList<String>>(matchesRegex.Count);
						foreach (Match match in matchesRegex)
						{
							// Match.Groups includes group 0, the whole match, so a pattern with
							// two capture groups yields rows of three cells. A group that did not
							// participate contributes an empty string.
							IList<String> lstGroups = new List<String>(match.Groups.Count);
							foreach (Group group in match.Groups)
							{
								lstGroups.Add(bTrimWhitespaces ? group.Value.Trim() : group.Value);
							}
							lstTableRegex.Add(lstGroups);
						}
						oValue = lstTableRegex;
						break;
				}

				// If readMode matches none of the cases above, oValue is still null when it is
				// assigned.
				outputArgs[stVariable].Value = oValue;
			}
			catch (TestExecutionException)
			{
				// Execution exceptions pass through unchanged so they are not wrapped a second
				// time.
				throw;
			}
			catch (Exception e)
			{
				// Any other error, such as a missing file or an invalid pattern rejected by
				// Regex.Matches, becomes a failed test that shows the path and the inner message.
				throw new TestFailedException(String.Format(Strings.Error_FailedToReadFromFile01, stFilePath, e.Message), e);
			}
		}
		internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			List<IMessage> lstMessages = new List<IMessage>();

			IConfigurationMessage message;
			if (!APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, "FilePath", true, out message))
			{
				lstMessages.Add(message);
			}

			if (!APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, CFG_VARIABLE, true, out message))
			{
				lstMessages.Add(message);
			}

			String stRawReadMode;
			// Stays null when the mode entry is invalid, unparsable or contains a brace, and in
			// that case none of the mode-dependent checks below run.
			ReadMode? readMode = null;
			if (APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, CFG_READ_MODE, true, out stRawReadMode, out message))
			{
				// Text containing a brace is accepted without parsing, which also leaves readMode
				// null.
				if (stRawReadMode.IndexOfAny(Utilities.BRACKETS) == -1)
				{
					ReadMode rm;
					if (Enum.TryParse<ReadMode>(stRawReadMode, out rm))
					{
                        readMode = rm;
					}
					else
					{
						lstMessages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, 
							String.Format(Strings.Error_InvalidReadMode0, stRawReadMode), 
							CFG_READ_MODE, 
							stRawReadMode));
					}
				}
			}
			else
			{
				lstMessages.Add(message);
			}

			if (readMode.HasValue)
			{
				// These branches mirror the conditional reads in Execute. A change to which mode
				// uses which entry must be made in both places.
				if (readMode.Value != ReadMode.ByteArray)
				{
					if (!APEnvironment.TestConfigurationHelper.ValidateBoolParameterValue(action, CFG_TRIM_WHITESPACES, out message))
					{
						lstMessages.Add(message);
					}

					String stRawEncoding;
					if (APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, "Encoding", true, out stRawEncoding, out message))
					{
						// Same brace rule as the read mode: only brace-free encoding names are
						// resolved.
						if (stRawEncoding.IndexOfAny(Utilities.BRACKETS) == -1 && TestActionBase.GetEncodingObject(stRawEncoding) == null)
						{
							lstMessages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, 
								String.Format(Strings.Error_UnsupportedEncoding0, stRawEncoding), 
								"Encoding", 
								stRawEncoding));
						}
					}
					else
					{
						lstMessages.Add(message);
					}
				}
				if (readMode.Value == ReadMode.ListOfLines || readMode.Value == ReadMode.TableCSV)
				{
					if (!APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, "LineBreak", true, out message))
					{
						lstMessages.Add(message);
					}
				}
				if (readMode.Value == ReadMode.TableCSV)
				{
					if (!APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, CFG_FIELD_SEPERATOR, true, out message))
					{
						lstMessages.Add(message);
					}
				}
				if (readMode.Value == ReadMode.ListOfRegexMatches || readMode.Value == ReadMode.TableOfRegexGroups)
				{
					if (!APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, CFG_REGEX, true, out message))
					{
						lstMessages.Add(message);
					}

					if (!APEnvironment.TestConfigurationHelper.ValidateBoolParameterValue(action, CFG_IGNORE_CASE, out message))
					{
						lstMessages.Add(message);
					}
					if (!APEnvironment.TestConfigurationHelper.ValidateBoolParameterValue(action, CFG_CULTURE_INVARIANT, out message))
					{
						lstMessages.Add(message);
					}
					if (!APEnvironment.TestConfigurationHelper.ValidateBoolParameterValue(action, CFG_MULTI_LINE, out message))
					{
						lstMessages.Add(message);
					}
					if (!APEnvironment.TestConfigurationHelper.ValidateBoolParameterValue(action, CFG_SINGLE_LINE, out message))
					{
						lstMessages.Add(message);
					}
				}
			}

			return lstMessages;
		}
	}
}
