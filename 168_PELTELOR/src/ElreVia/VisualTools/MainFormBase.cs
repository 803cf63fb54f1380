// Missing code of the VisualTools family (not shipped with this part), written for this build: the main window of a
// standalone editor, which is the host's frame while the editor runs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;

namespace PELTELOR.ElreVia.VisualTools
{
    /// <summary>
    /// The main window of a standalone editor: a menu for each command category listing the
    /// commands of the loaded plug-ins, then a menu with the editor's own commands; choosing one
    /// runs it, errors go to <see cref="Error"/>.
    /// </summary>
    public abstract class MainFormBase : Form, IFrame
    {
        /// <summary>Menu of the commands whose category no loaded plug-in describes.</summary>
        internal const string OTHER_CATEGORY = "Other";

        readonly MenuStrip _menu = new MenuStrip();

        protected MainFormBase()
        {
            ClientSize = new Size(900, 600);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(_menu);
            MainMenuStrip = _menu;
        }

        /// <summary>The editor's name, shown as the window title.</summary>
        public abstract string AppName { get; }

        public Form Form
        {
            get { return this; }
        }

        protected abstract void Error(string message);

        /// <summary>Reads what the editor takes from the command line; called once when the window loads.</summary>
        protected abstract void EvaluateCommandLine();

        /// <summary>False keeps the window open when the user closes it.</summary>
        protected abstract bool AllowFormClosing();

        /// <summary>The editor's own commands, listed in a menu named after the editor.</summary>
        protected abstract IEnumerable<ICommandBase> GetAdditionalCommands();

        protected override void OnLoad(EventArgs e)
        {
            Text = AppName;
            BuildMenus();
            EvaluateCommandLine();
            base.OnLoad(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!AllowFormClosing())
                e.Cancel = true;
            base.OnFormClosing(e);
        }

        void BuildMenus()
        {
            PlugInCache cache = ComponentManager.Singleton.PlugInCache;
            ICommandManager commandManager = SystemInstances.Engine.CommandManager;
            var categories = new Dictionary<Guid, string>();
            foreach (Guid guid in cache.GetTypes(typeof(ICommandCategory).FullName))
            {
                var category = ComponentManager.Singleton.TryCreateInstance<ICommandCategory>(guid);
                if (category != null)
                    categories[guid] = SafeGet(() => category.Text, guid.ToString("B"));
            }
            var commands = cache.GetTypes(typeof(ICommand).FullName).Select(commandManager.GetCommand).Where(c => c != null).ToList();
            foreach (var group in commands.GroupBy(c => categories.TryGetValue(SafeGet(() => c.Category, Guid.Empty), out string text) ? text : OTHER_CATEGORY)
                .OrderBy(g => g.Key == OTHER_CATEGORY ? 1 : 0).ThenBy(g => g.Key, StringComparer.CurrentCultureIgnoreCase))
            {
                var menu = new ToolStripMenuItem(group.Key);
                foreach (ICommand command in group.OrderBy(c => SafeGet(() => c.Name, c.GetType().Name), StringComparer.CurrentCultureIgnoreCase))
                {
                    ICommand cmd = command;
                    menu.DropDownItems.Add(new ToolStripMenuItem(SafeGet(() => cmd.Name, cmd.GetType().Name), null,
                        (s, e) => Run(() => cmd.ExecuteBatch(cmd.CreateBatchArguments() ?? new string[0]))) { Tag = cmd });
                }
                _menu.Items.Add(menu);
            }
            var additional = GetAdditionalCommands().ToList();
            if (additional.Count > 0)
            {
                var menu = new ToolStripMenuItem(AppName);
                foreach (ICommandBase command in additional)
                {
                    ICommandBase cmd = command;
                    menu.DropDownItems.Add(new ToolStripMenuItem(cmd.Name, null, (s, e) => Run(cmd.Execute)) { Tag = cmd });
                }
                _menu.Items.Add(menu);
            }
        }

        void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Error(ex.Message);
            }
        }

        static T SafeGet<T>(Func<T> get, T fallback)
        {
            try
            {
                return get();
            }
            catch (Exception)
            {
                return fallback;
            }
        }
    }
}
