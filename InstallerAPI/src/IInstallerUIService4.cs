using ELREVIA.InstallerIntegration;

namespace InstallerAPI
{
    public interface IInstallerUIService4 : IInstallerUIService3
    {
        /// <summary>The prompt for missing plug-ins and add-ons; true: open the project, null: no answer.</summary>
        bool? ShowDialog(InspectionPromptContext context);

        /// <summary>The wizard for missing types; true: open the project, null: no answer.</summary>
        bool? ShowWizard(WizardContext context);
    }
}
