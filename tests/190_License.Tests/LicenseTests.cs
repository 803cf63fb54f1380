using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Key;
using License.OccurrenceRegistry;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace License.Tests
{
    public class LicenseTests
    {
        class RecordingMessageService : IMessageService
        {
            public readonly List<string> Messages = new List<string>();
            public void Error(string stMessage) { Messages.Add("error: " + stMessage); }
            public void Warning(string stMessage) { Messages.Add("warning: " + stMessage); }
            public void Information(string stMessage) { Messages.Add("information: " + stMessage); }
            public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { Messages.Add("prompt: " + stMessage); return defaultResult; }
            public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { selection = null; return Prompt(stMessage, choice, defaultResult); }
        }

        static RecordingMessageService StartHost()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            var messages = new RecordingMessageService();
            ((IEngine2)SystemInstances.Engine).SetMessageService(messages);
            return messages;
        }

        static ICommand LicenseCommand()
        {
            return SystemInstances.Engine.CommandManager.GetCommand(Constants.LicenseCommandGuid);
        }

        [Fact]
        public void LicenseCommandIsInTheHelpMenuAndAsksToCloseTheOpenProject()
        {
            var messages = StartHost();
            var frame = ComponentManager.Singleton.CreateInstance<IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));
            SystemInstances.Engine.Frame = frame;
            try
            {
                var help = frame.Form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(m => m.Text == "Help");
                Assert.Contains(help.DropDownItems.Cast<ToolStripItem>(), item => item.Text == "Configure License...");

                SystemInstances.Engine.Projects.CreateProject("licensed.project", true);
                LicenseCommand().ExecuteBatch(new string[0]);

                Assert.Equal("information: The license can only be configured when no project is open. Close the project and try again.", messages.Messages.Single());
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                frame.Form.Dispose();
            }
        }

        [Fact]
        public void LicenseCommandNeedsTheWindowAndTakesNoArguments()
        {
            StartHost();

            Assert.Throws<BatchInteractiveException>(() => LicenseCommand().ExecuteBatch(new string[0]));
            Assert.Throws<BatchTooManyArgumentsException>(() => LicenseCommand().ExecuteBatch(new[] { "key" }));
        }

        [Fact]
        public void LicenseDialogRefusesAnyKey()
        {
            StartHost();
            using (var form = new LicenseForm())
            {
                form.LicenseKey = new LicenseKey { Company = "ACME", SerialNumber = "0042", SoftwareKey = "ABCD-EFGH-IJKL" };

                Assert.False(form.Controls.Find("applyButton", true).Single().Enabled);
                Assert.False(form.Controls.Find("removeButton", true).Single().Enabled);
                Assert.False(SoftwareInformation.Instance.License.IsValid);
            }
        }

        [Fact]
        public void LicenseDialogHoldsEveryControlAtItsSizeAndApplyRefusesAMadeUpKey()
        {
            StartHost();
            using (var form = new LicenseForm())
            {
                form.Show();
                Application.DoEvents();
                ((TextBox)form.Controls.Find("txtCompany", true).Single()).Text = "ACME";
                ((TextBox)form.Controls.Find("txtSerialNumber", true).Single()).Text = "0042";
                ((TextBox)form.Controls.Find("txtSoftwareKey", true).Single()).Text = "ABCD-EFGH-IJKL";

                Assert.Equal(new System.Drawing.Size(460, 340), form.ClientSize);
                var named = new List<Control>();
                var pending = new Stack<Control>(form.Controls.Cast<Control>());
                while (pending.Count > 0)
                {
                    Control control = pending.Pop();
                    if (control.Name != "")
                        named.Add(control);
                    foreach (Control child in control.Controls)
                        pending.Push(child);
                }
                Assert.Equal(16, named.Count);
                foreach (Control control in named)
                {
                    var bounds = control.Bounds;
                    for (Control parent = control.Parent; parent != form; parent = parent.Parent)
                        bounds.Offset(parent.Location);
                    Assert.True(form.ClientRectangle.Contains(bounds), control.Name + " lies outside the dialog: " + bounds);
                }
                Assert.False(form.Controls.Find("applyButton", true).Single().Enabled);
            }
        }

        static int NewProject()
        {
            return SystemInstances.Engine.Projects.CreateProject("registry" + Guid.NewGuid().ToString("N") + ".project", false).Handle;
        }

        static IOccurrenceRegistryService RegistryService()
        {
            return ComponentManager.Singleton.CreateInstance<IOccurrenceRegistryService>(new Guid("{abf99b55-ae92-4a80-8e0c-9391ac129031}"));
        }

        [Fact]
        public void OccurrencesAreSavedWithTheProjectAndReadBack()
        {
            StartHost();
            int handle = NewProject();
            var service = RegistryService();
            IOccurrenceRegistry registry = service.LoadOrCreate(handle);
            Assert.Empty(registry.Occurrences);

            Guid target = Guid.NewGuid();
            registry.AddOccurrence(OccurrenceActionEnum.LoadProject, "Safety", "00CE 3810", "1.0.0.0", target);
            service.Save(handle, registry);

            IOccurrence occurrence = service.LoadOrCreate(handle).Occurrences.Single();
            Assert.Equal("Safety", occurrence.ProfileName);
            Assert.Equal("00CE 3810", occurrence.TargetId);
            Assert.Equal(target, occurrence.TargetGuid);
        }

        [Fact]
        public void LegacyRegistryBecomesOneLoadOccurrence()
        {
            StartHost();
            int handle = NewProject();
            var legacy = new MemoryStream();
            legacy.Write(new byte[8], 0, 8);
            foreach (string text in new[] { "Safety", "2.1" })
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                legacy.WriteByte((byte)bytes.Length);
                legacy.Write(bytes, 0, bytes.Length);
            }
            ComponentManager.Singleton.GetSystemInstance<IObjectManager>().PutAuxiliaryFileEntry(handle, "ProjectTimestampHash_6b2d8ac0", legacy);

            IOccurrence occurrence = RegistryService().LoadOrCreate(handle).Occurrences.Single();

            Assert.Equal("Safety (2.1)", occurrence.ProfileName);
            Assert.Equal(OccurrenceActionEnum.LoadProject, occurrence.Action);
        }
    }
}
