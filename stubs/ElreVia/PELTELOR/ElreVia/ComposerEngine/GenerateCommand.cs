// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type GenerateCommand: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>Runs the composer's generation on the primary project (batch: composer generate).</summary>
    [TypeGuid("{917ACB80-E8A4-4c60-B3C5-C6289B9B9687}")]
    public class GenerateCommand : IStandardCommand
    {
        static readonly Guid CATEGORY = new Guid("{42645D08-79C8-4c26-8194-D34A74605945}");

        public Guid Category { get { return CATEGORY; } }

        public string Name { get { return "Generate code"; } }

        public string Description { get { return "Runs the generators of the application composer on the module instances of the project"; } }

        public string ToolTipText { get { return Name; } }

        public Icon SmallIcon { get { return null; } }

        public Icon LargeIcon { get { return null; } }

        public string[] BatchCommand { get { return new[] { "composer", "generate" }; } }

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
            bool bOk = new GenerationRun(primary.Handle).Run();
            Console.WriteLine(bOk ? "[Application Composer] Generation finished." : "[Application Composer] Generation failed.");
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}
