/*
 * Holds the settings of a regular-expression filter action: input text, pattern, replacement,
 * filter option, the name of the output variable and a separator. Load reads each setting from the
 * test configuration and Save writes them back under the same keys. The filter option is stored as
 * the enum member's name.
 */
namespace PELTELOR.ElreVia.TMBase
{
    using PELTELOR.ElreVia.TestManager;
    using PELTELOR.ElreVia.TestManager.Execution;

    internal class FilterRegexModel : AbstractPropertyChangedModel
    {
        internal static string CFG_INPUT = "Input";
        internal static string CFG_REGEX = "Regex";
        internal static string CFG_REPLACEMENT = "Replacement";
        internal static string CFG_FILTER_OPTION = "FilterOption";
        internal static string CFG_OUTPUT_VAR = "OutputVariable";
        internal static string CFG_SEPARATOR = "Separator";

        /// <summary>
        /// These stay null until Load or a setter assigns them.
        /// </summary>
        private string _stInput;
        private string _stRegex;
        private string _stReplacement;
        private FilterOptions _filterOption;
        private string _stOutputVariable;
        private string _stSeparator;

        /// <summary>
        /// Save writes the member name, so renaming a member changes the stored text, and entries
        /// holding the old name then load as OPTION_CHECK_MATCH.
        /// </summary>
        internal enum FilterOptions
        {
            OPTION_CHECK_MATCH,
            OPTION_FIND_FIRST_MATCH,
            OPTION_FIND_ALL_MATCHES,
            OPTION_REPLACE_MATCHES,
            OPTION_MAP_NAMED_GROUPS
        }

        internal void Load(ITestDataAccess data, ITestCaseInputArguments inputArgs)
        {
            // Input, replacement and separator pass through placeholder substitution with the
            // input arguments, while the pattern and the output variable name are read as stored.
            _stInput = TMBaseHelper.ReadStringAndSubstituePlaceholders(data, CFG_INPUT, "", inputArgs);
            _stOutputVariable = data.ReadString(CFG_OUTPUT_VAR, "");
            _stRegex = data.ReadString(CFG_REGEX, "");
            _stReplacement = TMBaseHelper.ReadStringAndSubstituePlaceholders(data, CFG_REPLACEMENT, "", inputArgs);
            _stSeparator = TMBaseHelper.ReadStringAndSubstituePlaceholders(data, CFG_SEPARATOR, "", inputArgs);

            try
            {
                // Enum.Parse matches member names and also numeric strings, so "3" yields
                // OPTION_REPLACE_MATCHES; any exception, such as one for an unknown or empty name,
                // falls back to OPTION_CHECK_MATCH.
                _filterOption = (FilterOptions)System.Enum.Parse(typeof(FilterOptions), data.ReadString(CFG_FILTER_OPTION));
            }
            catch (System.Exception)
            {
                _filterOption = FilterOptions.OPTION_CHECK_MATCH;
            }
        }

        internal virtual void Save(ITestDataAccess data)
        {
            // Text is written as it now stands, so after a Load the input, replacement and
            // separator hold the substituted text rather than the placeholders.
            data.UpdateString(CFG_INPUT, _stInput);
            data.UpdateString(CFG_REGEX, _stRegex);
            data.UpdateString(CFG_REPLACEMENT, _stReplacement);
            data.UpdateString(CFG_OUTPUT_VAR, _stOutputVariable);
            data.UpdateString(CFG_SEPARATOR, _stSeparator);
            data.UpdateString(CFG_FILTER_OPTION, _filterOption.ToString());
        }

        public string Input
        {
            get => _stInput;
            set
            {
                _stInput = value;
                NotifyPropertyChanged(nameof(Input));
            }
        }

        public string Regex
        {
            get => _stRegex;
            set
            {
                _stRegex = value;
                NotifyPropertyChanged(nameof(Regex));
            }
        }

        public string Replacement
        {
            get => _stReplacement;
            set
            {
                _stReplacement = value;
                NotifyPropertyChanged(nameof(Replacement));
            }
        }

        public FilterOptions FilterOption
        {
            get => _filterOption;
            set
            {
                _filterOption = value;
                NotifyPropertyChanged(nameof(FilterOption));
            }
        }

        public string OutputVariable
        {
            get => _stOutputVariable;
            set
            {
                _stOutputVariable = value;
                NotifyPropertyChanged(nameof(OutputVariable));
            }
        }

        public string Separator
        {
            get => _stSeparator;
            set
            {
                _stSeparator = value;
                NotifyPropertyChanged("");
            }
        }
    }
}
