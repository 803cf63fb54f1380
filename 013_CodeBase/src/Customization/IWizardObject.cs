/*
 * Describes a program object a wizard can offer: whether it is optional, whether it is limited to
 * redundant or simple projects, which program it depends on, and its POU comment. It also holds
 * its included and excluded language lists and the label and combo box it is shown with. Language
 * queries take a redundant-project flag.
 */
namespace CodeBase.Customization
{
    using System;
    using System.Windows.Forms;
    using System.Collections.Generic;

    public interface IWizardObject
    {
        bool OptionalObject { get; }

        string ProgramName { get; }

        string GroupString { get; }

        bool OnlyRedundantProject { get; }

        bool OnlySimpleProject { get; }

        string DependsOnProgram { get; }

        string PouComment { get; }

        IncludedLanguage[] IncludedLanguages { get; }

        ExcludedLanguage[] ExcludedLanguages { get; }

        Label LabelControl { get; }

        ComboBox LanguageControl { get; }

        void SetControls(Label labelControl, ComboBox comboControl);

        IEnumerable<Guid> GetLanguages(bool redundantProject);

        bool IsValidLanguage(Guid language, bool redundantProject);
    }
}
