// Stand-in of the host (IDE core) type MainWindow: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.StandIn;

namespace PELTELOR.ElreVia.Controls
{
    /// <summary>
    /// The main window of the stand-in host: a menu for each command category listing the loaded
    /// commands by name (choosing one runs it; a list command's item shows its entries, read when the menu opens, and
    /// choosing one runs the command for it), left the navigators of the primary project (the devices
    /// view above, the POUs view below), the views (editors) beside them, one tab each with its caption (selecting a tab
    /// makes its view the active one, Close on the tab's context menu closes it), and below them the message view
    /// (the list of messages of the message store).
    /// </summary>
    public class MainWindow : Form
    {
        /// <summary>Menu of the commands whose category no loaded plug-in describes.</summary>
        internal const string OTHER_CATEGORY = "Other";

        readonly StandIn.Engine _engine;
        readonly MenuStrip _menu = new MenuStrip();
        readonly Panel _messageArea = new Panel { Dock = DockStyle.Bottom, Height = 180 };
        readonly SplitContainer _navigatorArea = new SplitContainer { Dock = DockStyle.Left, Width = 240, Height = 400, Orientation = Orientation.Horizontal, SplitterDistance = 250 };
        readonly StatusStrip _status = new StatusStrip();
        readonly TabControl _viewArea = new TabControl { Dock = DockStyle.Fill };
        readonly ContextMenuStrip _tabMenu = new ContextMenuStrip();
        /// <summary>The tab of the last right button down on the tabs; null when it was on none.</summary>
        TabPage _tabClicked;

        internal MainWindow(StandIn.Engine engine, IFrame frame)
        {
            _engine = engine;
            Text = Application.ProductName + " - " + ComponentManager.Singleton.ActiveProfileName;
            ClientSize = new Size(900, 600);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(_viewArea);
            Controls.Add(_navigatorArea);
            Controls.Add(_messageArea);
            Controls.Add(_status);
            // One menu per category: more than fit in a row wrap to the next row, so every one can be reached.
            _menu.LayoutStyle = ToolStripLayoutStyle.Flow;
            Controls.Add(_menu);
            MainMenuStrip = _menu;
            new PELTELOR.ElreVia.Frame.MenuHandler(_menu, menuBar => BuildMenus()).Rebuild();
            var storage = ComponentManager.Singleton.TryGetSystemInstance<IMessageStorage>();
            if (storage != null)
                storage.MessageAdded += OnMessageAdded;
            Shown += (s, e) => _engine.ReportUIReady();
            // A tab's context menu (opened by a right click on the tab) closes its view through the frame's CloseView, so
            // the view's own closing code runs.
            _viewArea.ContextMenuStrip = _tabMenu;
            _viewArea.MouseDown += (s, e) =>
            {
                if (e.Button == MouseButtons.Right)
                    _tabClicked = _viewArea.TabPages.Cast<TabPage>().Where((page, i) => _viewArea.GetTabRect(i).Contains(e.Location)).FirstOrDefault();
            };
            _tabMenu.Opening += (s, e) =>
            {
                _tabMenu.Tag = _tabClicked;
                _tabClicked = null;
                e.Cancel = _tabMenu.Tag == null;
            };
            _tabMenu.Items.Add("Close", null, (s, e) => frame.CloseView(ViewOf((TabPage)_tabMenu.Tag)));
            _viewArea.SelectedIndexChanged += (s, e) =>
            {
                if (ViewOf(_viewArea.SelectedTab) != null)
                    frame.ActiveView = ViewOf(_viewArea.SelectedTab);
            };
        }

        /// <summary>The view shown on the tab, or null.</summary>
        static IView ViewOf(TabPage page)
        {
            return page?.Controls.OfType<IView>().FirstOrDefault();
        }

        void BuildMenus()
        {
            var categories = new Dictionary<Guid, string>();
            foreach (Guid guid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ICommandCategory).FullName))
            {
                var category = ComponentManager.Singleton.TryCreateInstance<ICommandCategory>(guid);
                if (category != null)
                    categories[guid] = SafeGet(() => category.Text, guid.ToString("B"));
            }
            var commands = _engine.Commands.ToList();
            var groups = commands.GroupBy(c =>
            {
                string text;
                return categories.TryGetValue(SafeGet(() => c.Category, Guid.Empty), out text) ? text : OTHER_CATEGORY;
            });
            foreach (var group in groups.OrderBy(g => g.Key == OTHER_CATEGORY ? 1 : 0).ThenBy(g => g.Key, StringComparer.CurrentCultureIgnoreCase))
            {
                var menu = new ToolStripMenuItem(group.Key);
                foreach (ICommand command in group.OrderBy(CommandText, StringComparer.CurrentCultureIgnoreCase))
                {
                    ICommand cmd = command;
                    var item = new ToolStripMenuItem(CommandText(cmd)) { ToolTipText = SafeGet(() => cmd.ToolTipText, null), Tag = cmd };
                    if (ListCommandOf(cmd) == null)
                        item.Click += (s, e) => Run(cmd);
                    menu.DropDownItems.Add(item);
                }
                menu.DropDownOpening += (s, e) => UpdateItems(menu);
                _menu.Items.Add(menu);
            }
            _status.Items.Add(string.Format("{0} plug-ins, {1} commands loaded", ComponentManager.Singleton.PlugInCache.GetPlugInsFast().Count(), commands.Count));
        }

        /// <summary>The command's name, else its batch words, else its class name.</summary>
        internal static string CommandText(ICommand command)
        {
            string name = SafeGet(() => command.Name, null);
            if (string.IsNullOrEmpty(name))
            {
                string[] batch = SafeGet(() => command.BatchCommand, null);
                name = batch != null && batch.Length > 0 ? string.Join(" ", batch) : command.GetType().Name;
            }
            return name;
        }

        void UpdateItems(ToolStripMenuItem menu)
        {
            foreach (ToolStripMenuItem item in menu.DropDownItems.OfType<ToolStripMenuItem>())
            {
                IListCommand list = ListCommandOf(item.Tag as ICommand);
                if (list != null)
                {
                    item.Enabled = SafeGet(() => list.Enabled, true);
                    item.Visible = SafeGet(() => list.IsVisible(false), true);
                    ShowEntries(item, list, false);
                    continue;
                }
                var standard = item.Tag as IStandardCommand;
                if (standard != null)
                {
                    item.Enabled = SafeGet(() => standard.Enabled, true);
                    item.Visible = SafeGet(() => standard.IsVisible(false), true);
                }
            }
        }

        /// <summary>
        /// Runs the command through the command manager (by its type guid, as a script's ExecuteCommand does: its
        /// CommandExecuting and CommandExecuted are raised) with the arguments it takes from the user interface (none when
        /// it gives null); a command cancelled there (SilentOperationCancelledException, e.g. its dialog) is not run;
        /// errors go to the message service.
        /// </summary>
        internal void Run(ICommand command)
        {
            Run(command, command.CreateBatchArguments);
        }

        /// <summary>Runs the list command for its entry of the index as <see cref="Run(ICommand)"/> runs a command (with the arguments of a context menu's choice when it is one).</summary>
        internal void Run(IListCommand command, int nIndex, bool bContextMenu)
        {
            Run(command, () => bContextMenu && command is IListCommand2 list2 ? list2.CreateBatchArguments(nIndex, true) : command.CreateBatchArguments(nIndex));
        }

        void Run(object command, Func<string[]> createArguments)
        {
            try
            {
                string[] arguments = createArguments() ?? new string[0];
                _engine.CommandManager.ExecuteCommand(TypeGuidAttribute.FromObject(command).Guid, arguments);
            }
            catch (SilentOperationCancelledException)
            {
            }
            catch (Exception ex)
            {
                _engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>The list command that the command manager's command is (or holds, see ListCommandAsCommand); null for another command.</summary>
        internal static IListCommand ListCommandOf(ICommand command)
        {
            return command is ListCommandAsCommand wrapper ? wrapper.ListCommand : command as IListCommand;
        }

        /// <summary>Shows the list command's entries (its subcommands as it gives them now) below the item; choosing one runs the command for it.</summary>
        internal void ShowEntries(ToolStripMenuItem item, IListCommand command, bool bContextMenu)
        {
            item.DropDownItems.Clear();
            string[] entries = SafeGet(() => command.Subcommands, null) ?? new string[0];
            for (int i = 0; i < entries.Length; i++)
            {
                int nIndex = i;
                item.DropDownItems.Add(entries[i], null, (s, e) => Run(command, nIndex, bContextMenu));
            }
        }

        void OnMessageAdded(IMessageCategory category, IMessage message)
        {
            Console.Error.WriteLine(MessageView.Text(category, message));
        }

        /// <summary>Where a view opened in the window goes: the message view below, a navigator left (that of the POUs view below that of the devices view), the others each on a new tab of the editor area beside them.</summary>
        internal Control ViewParent(PELTELOR.ElreVia.Core.Views.IView view)
        {
            if (view is PELTELOR.ElreVia.NavigatorControl.INavigatorControl navigator)
                return navigator.StructuredViewGuid == StandIn.StructuredView.GUID_POUS ? _navigatorArea.Panel2 : _navigatorArea.Panel1;
            if (view is MessageView)
                return _messageArea;
            // A view's caption may need its object, which a view opened by OpenView gets after it is shown.
            var page = new TabPage(SafeGet(() => view.Caption, null));
            _viewArea.TabPages.Add(page);
            return page;
        }

        internal static T SafeGet<T>(Func<T> get, T fallback)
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
