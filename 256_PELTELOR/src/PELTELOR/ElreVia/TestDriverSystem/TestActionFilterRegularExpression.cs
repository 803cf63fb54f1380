/*
 * Applies a regular expression to a text from the test configuration and writes the outcome to
 * output variables as a test step. Execute reads the input, the pattern and a FilterOptions value,
 * builds RegexOptions from four boolean flags, and fails the test when the pattern does not match
 * at all. The selected option then decides what gets stored: the first match, all matches joined,
 * a list, a table of groups, named groups or a replaced text. ValidateConfiguration checks the
 * same entries and reports the ones that are missing for the chosen option.
 */
namespace PELTELOR.ElreVia.TestDriverSystem
{
	using System;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Editor;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;
	using PELTELOR.ElreVia.TestDriverSystem.ConfigPages;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Utilities;

	internal class TestActionFilterRegularExpression : TestActionBase
	{
		#region Constructor
		public TestActionFilterRegularExpression()
		{
		}
		#endregion

		#region Constants
		public const string VERB = "FilterRegularExpression";
		public const string CFG_INPUT = "Input";
		public const string CFG_REGEX = "Regex";
		public const string CFG_REPLACEMENT = "Replacement";
		public const string CFG_FILTER_OPTION = "FilterOption";
		public const string CFG_SEPARATOR = "Separator";
		public const string CFG_IGNORE_CASE = "IgnoreCase";
		public const string CFG_CULTURE_INVARIANT = "CultureInvariant";
		public const string CFG_MULTI_LINE = "MultiLine";
		public const string CFG_SINGLE_LINE = "SingleLine";
		#endregion

		private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[]
				{
					Factories.ConfigEntry.CreateDescription(CFG_INPUT, Strings.Description_CFG_INPUT),
					Factories.ConfigEntry.CreateDescription(CFG_REGEX, Strings.Description_CFG_REGEX),
					Factories.ConfigEntry.CreateDescription(CFG_REPLACEMENT, Strings.Description_CFG_REPLACEMENT),
					Factories.ConfigEntry.CreateDescription(CFG_FILTER_OPTION, Strings.Description_CFG_FILTER_OPTION),
					Factories.ConfigEntry.CreateDescription(CFG_SEPARATOR, Strings.Description_CFG_SEPARATOR),
					Factories.ConfigEntry.CreateDescription(CFG_OUTPUT_VARIABLE, Strings.Description_CFG_OUTPUT_VARIABLE),
					Factories.ConfigEntry.CreateDescription(CFG_IGNORE_CASE, Strings.Description_CFG_IGNORE_CASE),
					Factories.ConfigEntry.CreateDescription(CFG_CULTURE_INVARIANT, Strings.Description_CFG_CULTURE_INVARIANT),
					Factories.ConfigEntry.CreateDescription(CFG_MULTI_LINE, Strings.Description_CFG_MULTI_LINE),
					Factories.ConfigEntry.CreateDescription(CFG_SINGLE_LINE, Strings.Description_CFG_SINGLE_LINE),
				};

		#region ITestAction Members

		public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
		{
			get { return this._configDescriptions; }
		}

		public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
			return new ITestCaseConfiguratorPage[] { new FilterRegularExpressionPage(action) };
		}

		public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			string input = Helpers.Configuration.GetStringParameterValue(action, CFG_INPUT, true, inputArgs);
			string regex = Helpers.Configuration.GetStringParameterValue(action, CFG_REGEX, true);
			FilterOptions filterOption;
			// Enum.TryParse is case-sensitive here and also accepts numeric strings; a number
			// outside the defined options passes this check and ends in the switch default.
			if (!Enum.TryParse(Helpers.Configuration.GetStringParameterValue(action, CFG_FILTER_OPTION, true, inputArgs), out filterOption))
			{
				throw new TestPreconditionsException(Strings.Error_InvalidFilterOption);
			}
			string separator = null;
			// The separator is read only for FIND_ALL_MATCHES and the replacement only for
			// REPLACE_MATCHES, so for other options those entries are never touched.
			if (filterOption == FilterOptions.OPTION_FIND_ALL_MATCHES)
			{
				separator = Helpers.Configuration.GetStringParameterValue(action, CFG_SEPARATOR, false, inputArgs);
			}
			string replacement = null;
			if (filterOption == FilterOptions.OPTION_REPLACE_MATCHES)
			{
				replacement = Helpers.Configuration.GetStringParameterValue(action, CFG_REPLACEMENT, false, inputArgs);
			}
			string outVarName = null;
			// MAP_NAMED_GROUPS writes to every output argument instead of one variable, and
			// CHECK_MATCH may run without one; every other option requires an output variable
			// name.
			if (filterOption != FilterOptions.OPTION_MAP_NAMED_GROUPS)
			{
				if (filterOption == FilterOptions.OPTION_CHECK_MATCH)
				{
					outVarName = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_OUTPUT_VARIABLE, inputArgs);
				}
				else
				{
					outVarName = Helpers.Configuration.GetStringParameterValue(action, CFG_OUTPUT_VARIABLE, true, inputArgs);
				}
			}
			bool ignoreCase = Helpers.Configuration.GetBoolParameterValue(action, CFG_IGNORE_CASE, inputArgs);
			bool cultureInvariant = Helpers.Configuration.GetBoolParameterValue(action, CFG_CULTURE_INVARIANT, inputArgs);
			bool multiLine = Helpers.Configuration.GetBoolParameterValue(action, CFG_MULTI_LINE, inputArgs);
			bool singleLine = Helpers.Configuration.GetBoolParameterValue(action, CFG_SINGLE_LINE, inputArgs);
			// The flags combine freely; for example, IgnoreCase and MultiLine together give
			// IgnoreCase | Multiline, so ^ and $ match at each line and letters match regardless
			// of case.
			System.Text.RegularExpressions.RegexOptions options = System.Text.RegularExpressions.RegexOptions.None;
			if (ignoreCase)
			{
				options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
			}
			if (cultureInvariant)
			{
				options |= System.Text.RegularExpressions.RegexOptions.CultureInvariant;
			}
			if (multiLine)
			{
				options |= System.Text.RegularExpressions.RegexOptions.Multiline;
			}
			if (singleLine)
			{
				options |= System.Text.RegularExpressions.RegexOptions.Singleline;
			}
			System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(regex, options);
			System.Text.RegularExpressions.Match m = re.Match(input);
			// A failed first match fails the test for every option, so CHECK_MATCH only ever
			// stores true and the list and table options never store an empty collection.
			if (!m.Success)
			{
				throw new TestFailedException(Strings.Error_Expression0NotFoundIn1, regex, input);
			}
			// outVar stays null for MAP_NAMED_GROUPS and for CHECK_MATCH without a variable; only
			// the CHECK_MATCH case tests it for null.
			ITestCaseOutputArgument outVar = null;
			if (!string.IsNullOrEmpty(outVarName))
			{
				outVar = outputArgs[outVarName];
			}
			switch (filterOption)
			{
				case FilterOptions.OPTION_CHECK_MATCH:
					if (outVar != null)
					{
						outVar.Value = true;
					}
					break;
				case FilterOptions.OPTION_FIND_FIRST_MATCH:
					outVar.Value = m.Value;
					break;
				case FilterOptions.OPTION_FIND_ALL_MATCHES:
					// Example: pattern \d+ on a1b22c3 with separator , stores 1,22,3; with a
					// single match no separator is added.
					StringBuilder strMatches = new StringBuilder(m.Value);
					m = m.NextMatch();
					while (m.Success)
					{
						strMatches.Append(separator);
						strMatches.Append(m.Value);
						m = m.NextMatch();
					}
					outVar.Value = strMatches.ToString();
					break;
				case FilterOptions.OPTION_MAP_NAMED_GROUPS:
					// Each output argument is filled from the first match's group of the same
					// name; a name not in the pattern yields an unsuccessful group, so the test
					// fails at the first argument without a matching group, and arguments already
					// filled keep their values.
					foreach (ITestCaseOutputArgument arg in outputArgs)
					{
						Group grp = m.Groups[arg.Name];
						if (grp != null && m.Groups[arg.Name].Success)
						{
							arg.Value = grp.Value;
						}
						else
						{
							throw new TestFailedException(string.Format(Strings.Error_NoNamedGroupOrMatchFoundForVariable0, arg.Name));
						}
					}
					break;
				case FilterOptions.OPTION_REPLACE_MATCHES:
					// Replace rescans the whole input and substitutes every match; the replacement
					// may use group references such as $1.
					outVar.Value = re.Replace(input, replacement);
					break;
				case FilterOptions.OPTION_LIST_OF_MATCHES:
					// Matches rescans from the start, so the first match found above appears again
					// as the first element of the list.
					System.Text.RegularExpressions.MatchCollection matches = re.Matches(input);
					System.Collections.Generic.IList<string> matchValues = new LList<string>(matches.Count);
					foreach (System.Text.RegularExpressions.Match match in matches)
					{
						matchValues.Add(match.Value);
					}
					outVar.Value = matchValues;
					break;
				// Example: pattern (\w)=(\d) on a=1 b=2 gives the rows [a=1, a, 1] and [b=2, b,
				// 2]; group 0, the whole match, comes first in each row.
				case FilterOptions.OPTION_TABLE_OF_MATCHED_GROUPS:
					System.Text.RegularExpressions.MatchCollection matches1 = re.Matches(input);
					System.Collections.Generic.IList<IList<string>> matchValues1 = new LList<System.Collections.Generic.IList<string>>(matches1.Count);
					foreach (System.Text.RegularExpressions.Match match in matches1)
					{
						System.Collections.Generic.IList<string> groups = new System.Collections.Generic.List<string>(m.Groups.Count);
						foreach (System.Text.RegularExpressions.Group group in match.Groups)
						{
							groups.Add(group.Value);
						}
						matchValues1.Add(groups);
					}
					outVar.Value = matchValues1;
					break;
				default:
					throw new TestFailedException(Strings.Error_InvalidFilterOption);
			}
		}

		/// <summary>
		/// Collects problems as messages instead of throwing; which entries are required depends on
		/// the parsed filter option, as in Execute.
		/// </summary>
		public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			ITestConfigurationHelper2 helper = Helpers.Configuration as ITestConfigurationHelper2;
			List<IMessage> list = new List<IMessage>();
			IConfigurationMessage message;
			if (!helper.ValidateStringParameterValue(action, CFG_INPUT, true, out message))
			{
				list.Add(message);
			}
			if (!helper.ValidateStringParameterValue(action, CFG_REGEX, true, out message))
			{
				list.Add(message);
			}
			string filterOptionStr;
			if (!helper.ValidateStringParameterValue(action, CFG_FILTER_OPTION, true, out filterOptionStr, out message))
			{
				list.Add(message);
			}
			else
			{
				FilterOptions filterOption;
				if (Enum.TryParse(filterOptionStr, out filterOption))
				{
					if (filterOption == FilterOptions.OPTION_FIND_ALL_MATCHES && !helper.ValidateStringParameterValue(action, CFG_SEPARATOR, true, out message))
					{
						list.Add(message);
					}
					if (filterOption == FilterOptions.OPTION_REPLACE_MATCHES && !helper.ValidateStringParameterValue(action, CFG_REPLACEMENT, true, out message))
					{
						list.Add(message);
					}
					if (filterOption != FilterOptions.OPTION_MAP_NAMED_GROUPS && filterOption != FilterOptions.OPTION_CHECK_MATCH)
					{
						if (!helper.ValidateStringParameterValue(action, CFG_OUTPUT_VARIABLE, true, out message))
						{
							list.Add(message);
						}
					}
				}
				else
				{
					// A filter option that is present but is not a FilterOptions name gets its own
					// error message, carrying the entry name and the rejected text.
					list.Add(Factories.MessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_InvalidFilterOption, CFG_FILTER_OPTION, filterOptionStr));
				}
			}
			// The four regex flags are validated for every filter option.
			if (!helper.ValidateBoolParameterValue(action, CFG_IGNORE_CASE, out message))
			{
				list.Add(message);
			}
			if (!helper.ValidateBoolParameterValue(action, CFG_CULTURE_INVARIANT, out message))
			{
				list.Add(message);
			}
			if (!helper.ValidateBoolParameterValue(action, CFG_MULTI_LINE, out message))
			{
				list.Add(message);
			}
			if (!helper.ValidateBoolParameterValue(action, CFG_SINGLE_LINE, out message))
			{
				list.Add(message);
			}
			return list;
		}
		#endregion
	}
}
