// Stand-in of the host (IDE core) actions on the main window's navigators: a plain replacement so the parts compile and run; not the real host.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// What the host does with a navigator of the main window (a view that is an INavigatorControl2 control holding a
    /// tree table view): its selected node is the primary project's selected node (for the commands that act on it). Its
    /// context menu adds an object made by one of the loaded object factories that accept the selected node as parent
    /// below it (at the top when none is selected; the object manager may still refuse it), and offers the loaded commands
    /// that show in a context menu (IsVisible(true)), a list command with its entries; a double click (or Enter)
    /// opens the object in the editor of the loaded editor view factory that accepts its type. Errors go to the message
    /// service.
    /// </summary>
    internal class NavigatorActions
    {
        readonly INavigatorControl2 _navigator;
        readonly Control _control;

        NavigatorActions(INavigatorControl2 navigator, Control control, TreeTableView view)
        {
            _navigator = navigator;
            _control = control;
            _control.ContextMenuStrip = new ContextMenuStrip();
            _control.ContextMenuStrip.Opening += OnContextMenuOpening;
            view.SelectionChanged += (sender, e) => OnSelectionChanged();
            view.NodeActivate += (sender, e) => Report(Open);
        }

        /// <summary>Hooks the host's actions to the view when it is a navigator that shows its tree in a tree table view.</summary>
        internal static void Attach(IView view)
        {
            var navigator = view as INavigatorControl2;
            var control = view as Control;
            TreeTableView treeTable = control?.Controls.OfType<TreeTableView>().FirstOrDefault();
            if (navigator != null && treeTable != null)
                new NavigatorActions(navigator, control, treeTable);
        }

        static IProject PrimaryProject
        {
            get { return SystemInstances.Engine.Projects.PrimaryProject; }
        }

        /// <summary>The object of the selected node; Guid.Empty when none (or the project's row) is selected.</summary>
        Guid SelectedObjectGuid
        {
            get { return _navigator.SelectedSVNodes.FirstOrDefault()?.ObjectGuid ?? Guid.Empty; }
        }

        void OnSelectionChanged()
        {
            if (PrimaryProject != null && _navigator.ProjectHandle == PrimaryProject.Handle)
                PrimaryProject.SelectedSVNodes = _navigator.SelectedSVNodes;
        }

        void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip menu = _control.ContextMenuStrip;
            menu.Items.Clear();
            if (PrimaryProject == null)
            {
                e.Cancel = true;
                return;
            }
            var add = new ToolStripMenuItem("Add Object");
            Guid parentGuid = SelectedObjectGuid;
            IObject parent = parentGuid == Guid.Empty ? null : SystemInstances.ObjectMgr.GetObjectToRead(PrimaryProject.Handle, parentGuid).Object;
            foreach (IObjectFactory factory in SystemInstances.ObjectMgr.ObjectFactoryManager.Factories.Where(f => MainWindow.SafeGet(() => f.AcceptsParentObject(parent), false))
                .OrderBy(f => Name(f), StringComparer.CurrentCultureIgnoreCase))
            {
                IObjectFactory f = factory;
                add.DropDownItems.Add(Name(f), null, (s, a) => Report(() => AddObject(f)));
            }
            menu.Items.Add(add);
            // The loaded commands that show in a context menu (for the selected node), run as the main window's menus run them.
            var window = _control.FindForm() as MainWindow;
            foreach (ICommand command in ((Engine)SystemInstances.Engine).Commands.Where(c => c is IStandardCommand || MainWindow.ListCommandOf(c) != null)
                .Where(c => MainWindow.SafeGet(() => MainWindow.ListCommandOf(c)?.IsVisible(true) ?? ((IStandardCommand)c).IsVisible(true), false))
                .OrderBy(MainWindow.CommandText, StringComparer.CurrentCultureIgnoreCase))
            {
                ICommand cmd = command;
                IListCommand list = MainWindow.ListCommandOf(cmd);
                var item = new ToolStripMenuItem(MainWindow.CommandText(cmd)) { Enabled = MainWindow.SafeGet(() => list?.Enabled ?? ((IStandardCommand)cmd).Enabled, true) };
                if (list == null)
                    item.Click += (s, a) => window?.Run(cmd);
                else
                    window?.ShowEntries(item, list, true);
                if (menu.Items.Count == 1)
                    menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(item);
            }
        }

        static string Name(IObjectFactory factory)
        {
            return MainWindow.SafeGet(() => factory.Name, null) ?? factory.GetType().Name;
        }

        /// <summary>
        /// Asks for the new object's settings (the factory's wizard page and its name), makes the object with the
        /// factory, adds it below the selected node and tells the factory; the new object is selected (where the
        /// navigator shows it).
        /// </summary>
        void AddObject(IObjectFactory factory)
        {
            int nProjectHandle = PrimaryProject.Handle;
            Guid parentGuid = SelectedObjectGuid;
            string stBaseName = MainWindow.SafeGet(() => factory.ObjectBaseName, null) ?? Name(factory);
            string stName = SystemInstances.ObjectMgr.GetUniqueName(nProjectHandle, parentGuid, factory.Namespace, stBaseName, out Guid _);
            Guid objectGuid;
            using (var dialog = new AddObjectDialog(factory, stName))
            {
                // The factory reads its wizard page, which the dialog holds until it is disposed.
                if (dialog.ShowDialog(_control.FindForm()) != DialogResult.OK)
                    return;
                IObject obj = factory.Create();
                objectGuid = SystemInstances.ObjectMgr.AddObject(nProjectHandle, parentGuid, Guid.NewGuid(), obj, dialog.ObjectName, -1);
                factory.ObjectCreated(nProjectHandle, objectGuid);
            }
            ISVNode node = SystemInstances.ObjectMgr.GetStructuredView(nProjectHandle, _navigator.StructuredViewGuid).GetNode(objectGuid);
            if (node != null)
                _navigator.SelectedSVNodes = new[] { node };
        }

        /// <summary>Opens the selected object in its default editor (or brings the one open on it to the front), as the frame does.</summary>
        void Open()
        {
            ISVNode node = _navigator.SelectedSVNodes.FirstOrDefault();
            if (node == null)
                return;
            IFrame frame = SystemInstances.Engine.Frame;
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
            if (frame.ViewFactoryManager.GetDefaultEditorViewFactory(stub.ObjectType, stub.EmbeddedObjectTypes) == Guid.Empty)
                throw new InvalidOperationException(string.Format("No loaded editor opens the object '{0}' ({1}).", stub.Name, stub.ObjectType));
            frame.OpenEditorView(stub, Guid.Empty, null);
        }

        static void Report(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                SystemInstances.Engine.MessageService.Error(((ex as TargetInvocationException)?.InnerException ?? ex).Message);
            }
        }
    }
}
