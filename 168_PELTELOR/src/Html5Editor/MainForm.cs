/*
 * Main window of the HTML5 editor on top of MainFormBase: sets the window icon from a resource
 * image, supplies the app name, sends errors to the engine's message service, ignores the command
 * line, always allows closing and adds no extra commands.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.VisualTools;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;
using PELTELOR.Html5Editor.Properties;
using System;
using static PELTELOR.ElreVia.Core.SystemInstances;

namespace PELTELOR.Html5Editor
{
    public class MainForm : MainFormBase
    {
        public MainForm()
        {
            // The icon is built from a native handle created from the resource bitmap.
            nint handleToIcon = Resources.Html5Controls.GetHicon();
            Icon = Icon.FromHandle(handleToIcon);
        }

        public override string AppName => Resources.Html5Editor;

        protected override void Error(string message)
        {
            Engine.MessageService.Error(message);
        }

        protected override void EvaluateCommandLine()
        {
        }

        protected override bool AllowFormClosing()
        {
            return true;
        }

        protected override IEnumerable<ICommandBase> GetAdditionalCommands()
        {
            return new List<ICommandBase>();
        }
    }
}
