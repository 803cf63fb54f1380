using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using ALDARIO.Combivis.Base.ParameterList;
using ALDARIO.Combivis.Base.ParameterList.Conversion;
using ALDARIO.Combivis.Base.ParameterList.ImExport.CVXPL;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.Combivis.Utilities;
using ALDARIO.Utilities.Diff.Engine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using Xunit;

namespace ALDARIO.Combivis.Base.Tests
{
    public class ParameterListTests
    {
        static readonly Guid GUID_AddParameterListCommand = new Guid("{AF6FDCFB-91CB-4EBE-AC97-0EC7CC305EB0}");
        static readonly Guid GUID_CompareParameterListsCommand = new Guid("{0C1E8DFC-5CA6-406E-B795-9E578069A3CB}");
        static readonly Guid GUID_POUsView = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

        static ParameterListTests()
        {
            HostStart.Ensure();
            ListBuilder.LoadDescription();
        }

        [Fact]
        public void AddParameterListCommand_AddsAParameterListUnderTheProjectRoot()
        {
            IProject project = ListBuilder.NewProject("Add");
            var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_AddParameterListCommand);
            Assert.Contains("add parameterlist", command.BatchCommand);

            HostStart.WithFrame(() => HostStart.AcceptingDialog<IKEBObjectFactoryDialog>(() => command.ExecuteBatch(new string[0])));

            IMetaObjectStub added = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetAllALDARIOParameterListStubs(project.Handle).Single();
            Assert.Equal("ParameterList", added.Name);
            Assert.Equal(Guid.Empty, added.ParentObjectGuid);
            project.Close();
        }

        [Fact]
        public void AddParameterListCommand_ShowsTheNameAndTheImportOfTheNewListInsideTheDialogAndOverNoOther()
        {
            IProject project = ListBuilder.NewProject("AddLayout");
            var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_AddParameterListCommand);
            var problems = new List<string>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is IKEBObjectFactoryDialog && f.Visible);
                    Control page = form == null ? null : Descendants(form).OfType<ALDARIO.Combivis.Base.ParameterList.Model.PelteViaFactory>().FirstOrDefault();
                    if (page == null)
                        return;
                    timer.Stop();
                    Check(page, problems);
                    form.AcceptButton.PerformClick();
                };
                timer.Start();
                HostStart.WithFrame(() => command.ExecuteBatch(new string[0]));
            }
            Assert.Empty(problems);
            project.Close();
        }

        static IEnumerable<Control> Descendants(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        static void Check(Control parent, List<string> problems)
        {
            var controls = parent.Controls.Cast<Control>().Where(c => c.Visible).ToList();
            foreach (Control c in controls)
            {
                if (c.Width <= 0 || c.Height <= 0 || !parent.ClientRectangle.Contains(c.Bounds))
                    problems.Add(c.Name + " " + c.Bounds + " is not inside " + parent.Name + " " + parent.ClientRectangle);
                if ((c is ButtonBase || c is GroupBox || c is Label) && string.IsNullOrEmpty(c.Text))
                    problems.Add(c.Name + " has no text");
                problems.AddRange(controls.Where(o => o != c && o.Bounds.IntersectsWith(c.Bounds)).Select(o => c.Name + " lies over " + o.Name));
                if (c is GroupBox || c is Panel || c is TableLayoutPanel)
                    Check(c, problems);
            }
        }

        [Fact]
        public void CompareCommand_OpensTheComparer_WhichReportsReplacedAndAddedEntries()
        {
            IProject project = ListBuilder.NewProject("Compare");
            IPelteVia list1 = ListBuilder.AddList(project, "A", ListBuilder.Parameter(0x2000, 1, 10), ListBuilder.Parameter(0x2001, 1, 20));
            IPelteVia list2 = ListBuilder.AddList(project, "B", ListBuilder.Parameter(0x2000, 1, 10), ListBuilder.Parameter(0x2001, 1, 21),
                ParameterListUtilities.CreateDelayEntry(500, "wait"));
            var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_CompareParameterListsCommand);
            Assert.Contains("compare aldario_parameterlists", command.BatchCommand);

            ParameterListComparer comparer = null;
            HostStart.WithFrame(() =>
            {
                command.ExecuteBatch(new string[0]);
                comparer = Application.OpenForms.OfType<ParameterListComparer>().Single();
            });
            comparer.List1 = list1;
            comparer.List2 = list2;
            List<DiffResultSpan> report = comparer.Compare();
            comparer.Close();

            Assert.Equal(new[] { DiffResultSpanStatus.Unchanged, DiffResultSpanStatus.Replaced, DiffResultSpanStatus.Added }, report.Select(s => s.Status).ToArray());
            Assert.Equal(1, report[1].SourceIndex);
            Assert.Equal(2, report[2].DestIndex);
            project.Close();
        }

        /// <summary>
        /// The compare command is offered in the context menu of the window's POUs navigator with a list selected there
        /// once the navigator has the focus (it is then the frame's active view), and not while another view has it; its
        /// context menu offers it then.
        /// </summary>
        [Fact]
        public void CompareCommand_IsOfferedInTheNavigatorThatHasTheFocus()
        {
            IProject project = ListBuilder.NewProject("CompareOffer");
            Guid list = ListBuilder.AddList(project, "A", ListBuilder.Parameter(0x2000, 1, 10)).MetaObject.ObjectGuid;
            var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_CompareParameterListsCommand);
            HostStart.WithFrame(() =>
            {
                IFrame frame = SystemInstances.Engine.Frame;
                frame.Form.Show();
                var navigator = frame.GetViews().OfType<INavigatorControl>().Single(n => n.StructuredViewGuid == GUID_POUsView);
                navigator.SelectedSVNodes = new[] { SystemInstances.ObjectMgr.GetStructuredView(project.Handle, GUID_POUsView).GetNode(list) };
                var messages = (Control)frame.GetViews().Single(v => v is PELTELOR.ElreVia.StandIn.MessageView);

                messages.Focus();
                Assert.False(command.IsVisible(true));
                ((Control)navigator).Focus();
                Assert.True(command.IsVisible(true));
                // The navigator's context menu offers it.
                ContextMenuStrip menu = ((Control)navigator).ContextMenuStrip;
                menu.Show((Control)navigator, System.Drawing.Point.Empty);
                Assert.Contains(menu.Items.OfType<ToolStripMenuItem>(), item => item.Text == command.Name);
                menu.Close();
                frame.Form.Dispose();
            });
            project.Close();
        }

        /// <summary>The user at the message boxes: keeps the errors shown.</summary>
        class User : IMessageService
        {
            internal readonly List<string> Shown = new List<string>();
            public void Error(string stMessage) { Shown.Add(stMessage); }
            public void Warning(string stMessage) { Shown.Add(stMessage); }
            public void Information(string stMessage) { Shown.Add(stMessage); }
            public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { Shown.Add(stMessage); return defaultResult; }
            public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
            {
                Shown.Add(stMessage);
                selection = new bool[items == null ? 0 : items.Length];
                return defaultResult;
            }
        }

        /// <summary>
        /// A command chosen in a context menu, the navigator's own or the one a view shows through the frame, and cancelled while
        /// it asks for its arguments runs nothing and shows no error, as in the menus.
        /// </summary>
        [Fact]
        public void CommandCancelledFromAContextMenu_RunsNothingAndShowsNoError()
        {
            IProject project = ListBuilder.NewProject("CancelInMenu");
            var user = new User();
            ((IEngine2)SystemInstances.Engine).SetMessageService(user);
            CancelledCommand.Runs = 0;
            try
            {
                HostStart.WithFrame(() =>
                {
                    IFrame frame = SystemInstances.Engine.Frame;
                    frame.Form.Show();
                    var navigator = (Control)frame.GetViews().OfType<INavigatorControl>().Single(n => n.StructuredViewGuid == GUID_POUsView);
                    navigator.Focus();
                    ContextMenuStrip menu = navigator.ContextMenuStrip;
                    menu.Show(navigator, System.Drawing.Point.Empty);
                    menu.Items.OfType<ToolStripMenuItem>().Single(item => item.Text == "Cancelled command").PerformClick();
                    menu.Close();
                    // a view's context menu, as an editor shows it on a right click (the frame's menu of that command only)
                    Guid cancelled = TypeGuidAttribute.FromObject(new CancelledCommand()).Guid;
                    frame.DisplayContextMenu(Guid.Empty, null, g => g == cancelled, navigator, System.Drawing.Point.Empty);
                    ContextMenuStrip shown = OpenContextMenu();
                    shown.Items[0].PerformClick();
                    shown.Close();
                    frame.Form.Dispose();
                });
            }
            finally
            {
                ((IEngine2)SystemInstances.Engine).SetMessageService(null);
                project.Close();
            }

            Assert.Empty(user.Shown);
            Assert.Equal(0, CancelledCommand.Runs);
        }

        /// <summary>The context menu that is open (the WinForms of Mono, which the tests run on, keeps every tool strip made).</summary>
        static ContextMenuStrip OpenContextMenu()
        {
            var made = (List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            return made.Select(w => w.Target).OfType<ContextMenuStrip>().Single(m => m.Visible);
        }

        [Fact]
        public void Comparer_ShowsTheDifferencesInTheDiffResultsDialog()
        {
            IProject project = ListBuilder.NewProject("CompareShow");
            IPelteVia list1 = ListBuilder.AddList(project, "A", ListBuilder.Parameter(0x2000, 1, 10), ListBuilder.Parameter(0x2001, 1, 20));
            IPelteVia list2 = ListBuilder.AddList(project, "B", ListBuilder.Parameter(0x2000, 1, 10), ListBuilder.Parameter(0x2001, 1, 21),
                ParameterListUtilities.CreateDelayEntry(500, "wait"));
            var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_CompareParameterListsCommand);

            ParameterListComparer comparer = null;
            HostStart.WithFrame(() =>
            {
                command.ExecuteBatch(new string[0]);
                comparer = Application.OpenForms.OfType<ParameterListComparer>().Single();
            });
            comparer.List1 = list1;
            comparer.List2 = list2;
            var dialog = comparer.ShowDifferences();
            comparer.Close();

            Assert.True(dialog.Visible);
            Assert.Equal("Number of differences: 2", dialog.Controls.Find("labelDifferences", true).Single().Text);
            dialog.Close();
            project.Close();
        }

        [Fact]
        public void CVXPL_ExportedListIsImportedIntoAnotherList_WithDeviceReassignment()
        {
            IProject project = ListBuilder.NewProject("Cvxpl");
            IPelteVia source = ListBuilder.AddList(project, "Source", ListBuilder.Parameter(0x2000, 4, 7), ParameterListUtilities.CreateEmptyLineEntry("sep"));
            var file = new CVXPLFile(source.GetViewModel());
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".cvxpl");
            using (var stream = File.Create(path))
                new XmlSerializer(typeof(CVXPLFile), new[] { typeof(ALDARIOListParameter), typeof(SpecialListParameter) }).Serialize(stream, file);

            IParameterList target = ListBuilder.AddList(project, "Target").GetViewModel();
            new CVXPLFile(target).ImportXML(path, new Dictionary<ushort, ushort> { { 3, 5 } });

            Assert.Equal("Source comment", target.Comment);
            Assert.Equal(2, target.Entries.Count);
            var parameter = Assert.IsAssignableFrom<IDefaultParameterListEntry>(target.Entries[0]);
            Assert.Equal(new[] { 0x2000, 4, 7, 5 }, new[] { parameter.Address, parameter.SetCode, parameter.OfflineValue, parameter.DeviceReference });
            Assert.Equal("sep", Assert.IsAssignableFrom<IEmptyLineParameterListEntry>(target.Entries[1]).Comment);
            project.Close();
        }

        [Fact]
        public void CVXPL_ImportReadsAFileThatAnotherProgramHoldsOpenForReading()
        {
            IProject project = ListBuilder.NewProject("CvxplHeld");
            IPelteVia source = ListBuilder.AddList(project, "Source", ListBuilder.Parameter(0x2000, 4, 7));
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".cvxpl");
            using (var stream = File.Create(path))
                new XmlSerializer(typeof(CVXPLFile), new[] { typeof(ALDARIOListParameter), typeof(SpecialListParameter) }).Serialize(stream, new CVXPLFile(source.GetViewModel()));

            IParameterList target = ListBuilder.AddList(project, "Target").GetViewModel();
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                HostStart.AcceptingDialog<Form>(() => new CVXPLFile(target).ImportXML(path, null));

            Assert.Equal(0x2000, Assert.IsAssignableFrom<IDefaultParameterListEntry>(target.Entries.Single()).Address);
            project.Close();
        }

        [Fact]
        public void DirectToCANopenConversion_SplitsASetCodeIntoOneEntryPerSet_AndKeepsIndirectSets()
        {
            IProject project = ListBuilder.NewProject("Convert");
            IParameterList list = ListBuilder.AddList(project, "Direct", ListBuilder.Parameter(0x2000, 5, 1), ListBuilder.Parameter(0x2001, 512, 2)).GetViewModel();
            var settings = new ParameterListConversionSettings(ParameterListConversionMode.Direct_to_CANopen, false, false, new SortedList<ushort, bool> { { 3, true } }, list);

            var converter = ParameterListConversionHelper.CreateParameterListConverter(settings);
            var converted = converter.GetNewParameterlistEntries().Cast<IDefaultParameterListEntry>().ToList();

            Assert.Equal(new[] { "True 1", "True 3", "False 0" }, converted.Select(e => e.UseCANopenMode + " " + e.SubIndex).ToArray());
            Assert.Equal(512, converted[2].SetCode);
            Assert.Equal(3, converter.Log.Count);
            project.Close();
        }

        [Fact]
        public void ParameterList_GivesNewEntriesFreshPositionIds_AndRenumbersIndices()
        {
            IProject project = ListBuilder.NewProject("Positions");
            IParameterList list = ListBuilder.AddList(project, "L", ListBuilder.Parameter(0x2000, 1, 1), ListBuilder.Parameter(0x2001, 1, 2)).GetViewModel();
            long removedId = list.Entries[0].PositionID;

            list.Entries.RemoveAt(0);
            list.Entries.Add(ParameterListUtilities.CreateDelayEntry(100));

            Assert.Equal(new[] { 0, 1 }, list.Entries.Select(e => e.Index).ToArray());
            Assert.True(list.Entries[1].PositionID > removedId + 1);
            Assert.Equal(2, list.ListObject.GetViewModel().Entries.Count);
            project.Close();
        }
    }
}
