/*
 * Offers fixed scope and severity choices, each pairing a localized label with the enum member
 * name used as the stored value.
 */
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TestDriverTestreport
{
    internal static class Utilities
    {
        /// <summary>
        /// The labels do not always mirror the stored value: the TestScript label stores
        /// Scope.TestSequence, and the TestRun label stores Scope.Document. Look entries up by enum
        /// name with GetByValue.
        /// </summary>
        internal static readonly TranslatedValue[] AVAILABLE_SCOPES = new TranslatedValue[] {
            new TranslatedValue(Strings.Scope_TestAction, Scope.TestAction.ToString()), 
            new TranslatedValue(Strings.Scope_TestCase, Scope.TestCase.ToString()), 
            new TranslatedValue(Strings.Scope_TestScript, Scope.TestSequence.ToString()), 
            new TranslatedValue(Strings.Scope_TestRun, Scope.Document.ToString())};

        /// <summary>
        /// Severity.Information, Warning and Error are stored by their ToString names.
        /// </summary>
        internal static readonly TranslatedValue[] AVAILABLE_SEVERITIES = new TranslatedValue[] {
            new TranslatedValue(Strings.Severity_Information, Severity.Information.ToString()), 
            new TranslatedValue(Strings.Severity_Warning, Severity.Warning.ToString()), 
            new TranslatedValue(Strings.Severity_Error, Severity.Error.ToString()) };
    }
}
