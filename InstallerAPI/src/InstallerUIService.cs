using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELREVIA.InstallerIntegration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace InstallerAPI
{
    /// <summary>The prompts of the project inspection: the wizard, and messages through the host's message service.</summary>
    public class InstallerUIService : IInstallerUIService4
    {
        public bool? ShowWizard(WizardContext context)
        {
            using (var dialog = new ProjectInspectionWizardDialog())
            {
                dialog.Initialize(context);
                return dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK;
            }
        }

        public bool? ShowDialog(InspectionPromptContext context)
        {
            IEnumerable<string> missing = context.MissingAddOns.Select(a => a.ToString()).Concat(context.MissingPlugins.Select(p => p.ToString()));
            return Ask(string.Format(Strings.PromptMissingPlugIns, List(missing)));
        }

        public bool? PromptOpenProject(int projectHandle, string projectFilename, string profileName, AddOnVersionSelector versionSelector, string[] commandLineArguments)
        {
            var missingTypes = new LHashSet<Guid>();
            var allTypes = new LHashSet<Guid>();
            Common.CollectTypeGuids(projectHandle, missingTypes, allTypes, null);
            if (missingTypes.Count == 0)
                return true;
            IList<IAddOnInformation> required = ELREVIA.InstallerIntegration.InstallerAPI.GetRequiredAddOns(missingTypes.Select(t => new GuidAndVersion(t, Common.VersionEmpty)),
                allTypes.Select(t => new GuidAndVersion(t, null)), null, versionSelector);
            if (required == null || required.Count == 0)
                return true;
            return Ask(string.Format(Strings.PromptMissingAddOns, projectFilename, profileName, List(required.Select(a => a.ToString()))));
        }

        static string List(IEnumerable<string> items)
        {
            return Environment.NewLine + string.Join(Environment.NewLine, items) + Environment.NewLine;
        }

        static bool Ask(string stMessage)
        {
            return APEnvironment.Engine.MessageService.Prompt(stMessage, PromptChoice.YesNo, PromptResult.No) == PromptResult.Yes;
        }
    }
}
