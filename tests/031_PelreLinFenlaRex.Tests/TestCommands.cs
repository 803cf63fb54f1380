using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Tests
{
    // Commands of this test assembly, which the launcher loads as a plug-in when started from the test bin/ folder.

    [TypeGuid("{4E0C2B7A-9F31-4D6B-8A25-7C1E3F9D0B46}")]
    public class TestCommandCategory : ICommandCategory
    {
        public string Text => "Test";
        public string Description => "Commands of the launcher's tests";
    }

    public abstract class TestCommand : IStandardCommand
    {
        public Guid Category => new Guid("{4E0C2B7A-9F31-4D6B-8A25-7C1E3F9D0B46}");
        public abstract string Name { get; }
        public string Description => Name;
        public string ToolTipText => Name;
        public Icon SmallIcon => null;
        public Icon LargeIcon => null;
        public abstract string[] BatchCommand { get; }
        public string[] CreateBatchArguments() => new string[0];
        public abstract void ExecuteBatch(string[] arguments);
        public void AddedToUI() { }
        public void RemovedFromUI() { }
        public bool Enabled => true;
        public bool IsVisible(bool bContextMenu) => true;
    }

    /// <summary>Writes its arguments, the UI culture and the active profile to standard output.</summary>
    [TypeGuid("{B1D7E3A9-2C54-4F80-9E6B-3A0F5D8C7E21}")]
    public class EchoCommand : TestCommand
    {
        public override string Name => "Echo";
        public override string[] BatchCommand => new[] { "test", "echo" };
        public override void ExecuteBatch(string[] arguments)
        {
            Console.WriteLine("echo: {0} | {1} | {2}", string.Join(" ", arguments), CultureInfo.CurrentUICulture.Name, ComponentManager.Singleton.ActiveProfileName);
        }
    }

    /// <summary>Throws on a worker thread, so the exception goes unhandled.</summary>
    [TypeGuid("{6A2F8D14-E7B3-4C9A-B05E-1D4C7A3E9F68}")]
    public class CrashCommand : TestCommand
    {
        public override string Name => "Crash";
        public override string[] BatchCommand => new[] { "test", "crash" };
        public override void ExecuteBatch(string[] arguments)
        {
            var thread = new Thread(() => { throw new InvalidOperationException("test crash"); });
            thread.Start();
            thread.Join();
        }
    }

    /// <summary>Writes the main window's menus and their items to standard output, then closes the window.</summary>
    [TypeGuid("{D83C5B2E-0A6F-4E17-93B8-5F2A9C1D4E70}")]
    public class MenusCommand : TestCommand
    {
        public override string Name => "Menus";
        public override string[] BatchCommand => new[] { "test", "menus" };
        public override void ExecuteBatch(string[] arguments)
        {
            Form form = SystemInstances.Engine.Frame.Form;
            foreach (ToolStripMenuItem menu in form.MainMenuStrip.Items)
                Console.WriteLine("menu: {0}: {1}", menu.Text, string.Join(", ", menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text)));
            form.BeginInvoke(new Action(form.Close));
        }
    }
}
