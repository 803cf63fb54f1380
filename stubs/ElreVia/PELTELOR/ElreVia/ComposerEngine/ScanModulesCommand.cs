// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ScanModulesCommand: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// Reads the module declarations of the open projects anew (batch: composer scan): the messages of reading and
    /// analysing them go to the composer's message category (those of the primary project's declarations).
    /// </summary>
    [TypeGuid("{32B0EB92-CE70-43b8-83D8-1AEACD8181E2}")]
    public class ScanModulesCommand : IStandardCommand
    {
        public Guid Category { get { return new Guid("{42645D08-79C8-4c26-8194-D34A74605945}"); } }

        public string Name { get { return "Read module declarations"; } }

        public string Description { get { return "Reads the module declarations anew and reports their errors"; } }

        public string ToolTipText { get { return Name; } }

        public Icon SmallIcon { get { return null; } }

        public Icon LargeIcon { get { return null; } }

        public string[] BatchCommand { get { return new[] { "composer", "scan" }; } }

        public bool Enabled
        {
            get { return SystemInstances.Engine.Projects.PrimaryProject != null; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(params string[] arguments)
        {
            IProject primary = SystemInstances.Engine.Projects.PrimaryProject;
            if (primary == null)
                throw new InvalidOperationException("There is no primary project.");
            ModuleRepository.Clear();
            var logger = new ComposerLogger(primary.Handle);
            int nModules = 0;
            foreach (Module module in ModuleRepository.Modules(primary.Handle).Where(m => m.ProjectHandle == primary.Handle))
            {
                nModules++;
                foreach (IMsg msg in module.Messages)
                    logger.Log(msg.Severity == ELogSeverity.RelatedInfo ? ELogSeverity.Information : msg.Severity,
                        new LoggerPosObject(primary.Handle, module.ObjectGuid), string.Format("{0}: {1}", module.ModuleName ?? "?", msg.Message));
            }
            Console.WriteLine("[Application Composer] {0} module declarations read{1}.", nModules, logger.HasErrors ? " with errors" : string.Empty);
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}
