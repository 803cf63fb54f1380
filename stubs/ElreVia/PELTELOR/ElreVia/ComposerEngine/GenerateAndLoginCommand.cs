// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type GenerateAndLoginCommand: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// Generates, then logs in to the applications generated into (batch: composer generate login). The stand-in reaches
    /// no controller: after a generation without errors the login is reported as failed (an error of the composer's category).
    /// </summary>
    [TypeGuid("{B91A3AA4-5445-480C-96C9-8E10B03378E1}")]
    public class GenerateAndLoginCommand : IStandardCommand
    {
        public Guid Category { get { return new Guid("{42645D08-79C8-4c26-8194-D34A74605945}"); } }

        public string Name { get { return "Generate code and login"; } }

        public string Description { get { return "Runs the generators, then logs in to the applications and offers the download"; } }

        public string ToolTipText { get { return Name; } }

        public Icon SmallIcon { get { return null; } }

        public Icon LargeIcon { get { return null; } }

        public string[] BatchCommand { get { return new[] { "composer", "generate", "login" }; } }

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
            var run = new GenerationRun(primary.Handle);
            if (!run.Run())
                return;
            run.Logger.Log(PELTELOR.ElreVia.Composer.ELogSeverity.Error, new LoggerPosObject(primary.Handle, Guid.Empty),
                "The login failed: no controller is reachable.");
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}
