using System;
using System.Linq;
using System.Windows.Forms;
using ALDARIO.Combivis.Base.DeviceEditor;
using ALDARIO.Combivis.Base.DeviceEditor.ViewModel;
using ALDARIO.Combivis.Base.ParameterList;
using ALDARIO.Combivis.Base.ParameterList.StorageModel;
using ALDARIO.Combivis.Base.ParameterSearch.Adapters;
using ALDARIO.Combivis.Base.ParameterSearch.Views;
using ALDARIO.Combivis.Options;
using ALDARIO.Combivis.ParameterModel.Utilities;
using ALDARIO.Search;
using ALDARIO.Search.Interfaces;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

namespace ALDARIO.Combivis.Base.Tests
{
    public class EditorAndSearchTests
    {
        static readonly Guid GUID_EditorViewFactory = new Guid("{1B5DBF3F-957C-4219-8B11-CCA39502EFDF}");
        static readonly Guid GUID_ParameterSearchCommand = new Guid("{162B507C-8537-4D28-9142-783F22969A67}");
        static readonly Guid GUID_SearchResultsViewFactory = new Guid("{BBD51775-58BD-4114-88DC-BF4BF0043344}");

        static EditorAndSearchTests()
        {
            HostStart.Ensure();
            ListBuilder.LoadDescription();
        }

        // The editor itself hosts a WPF control (the reassignment recommendation), so it is not created under Mono:
        // the host finds it for an object through its factory's type check.
        [Fact]
        public void ListEditor_TheHostsEditorFactoryAcceptsParameterListObjectsOnly()
        {
            IProject project = ListBuilder.NewProject("EditorFactory");
            IPelteVia list = ListBuilder.AddList(project, "L", ListBuilder.Parameter(0x2000, 1, 300));
            var factory = ComponentManager.Singleton.CreateInstance<IEditorViewFactory>(GUID_EditorViewFactory);
            project.Close();

            Assert.True(factory.AcceptsObjectType(list.GetType(), new Type[0]));
            Assert.False(factory.AcceptsObjectType(typeof(ListBuilder), new Type[0]));
        }

        // Opening the find view runs its view-opened handler, which names the list editor (a WPF host): not under Mono.
        [Fact]
        public void ParameterSearch_CommandIsOfferedOnlyWhileAProjectIsOpen()
        {
            var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(GUID_ParameterSearchCommand);
            Assert.False(command.Enabled);

            IProject project = ListBuilder.NewProject("Search");
            bool enabled = command.Enabled;
            project.Close();

            Assert.True(enabled);
            Assert.True(command.IsVisible(false));
            Assert.False(command.IsVisible(true));
        }

        [Fact]
        public void ParameterSearch_FindsADeviceParameterByNameOrIDText_OnAnOpenDeviceEditorPage()
        {
            var device = ParameterModelUtilities.GetDeviceInfo(100);
            var editor = new ALDARIODeviceEditor();
            editor.PageInverterParameter.ReloadTree(new[]
            {
                new DeviceParameterGroup("ud Drive parameters", new[]
                {
                    ParameterModelUtilities.CreateDeviceParameter(device.GetParameter(0x2000), 3),
                    ParameterModelUtilities.CreateDeviceParameter(device.GetParameter(0x2001), 3),
                }),
            });
            var searcher = new Searcher();
            var root = new TreeNodeALDARIODeviceEditor(editor);
            searcher.AddNode(root);
            searcher.ActivePage = root;
            OptionAccess.ParameterSearchOptions.ParameterNameSearchFieldActive = true;
            OptionAccess.ParameterSearchOptions.IDTextSearchFieldActive = true;

            searcher.SearchString = "ramp";
            Assert.True(searcher.MoveNext());
            var found = (TreeNodeIKEBParameter)searcher.Current;
            Assert.Equal(0x2001, found.ALDARIOParameter.XML_Parameter.Address);
            Assert.EndsWith("Inverter parameters - ud Drive parameters - " + found.Caption, ParameterSearchViewHelper.FormatTreeNodeAsPath(found, true));

            searcher.Reset();
            searcher.SearchString = "ud.00";
            Assert.True(searcher.MoveNext());
            Assert.Equal(0x2000, ((TreeNodeIKEBParameter)searcher.Current).ALDARIOParameter.XML_Parameter.Address);
        }

        // The find view opens the results view through the host's frame, by its factory's guid.
        [Fact]
        public void ParameterSearch_TheResultsViewShowsItsNavigationBarAboveTheResultList()
        {
            var factory = ComponentManager.Singleton.CreateInstance<IViewFactory>(GUID_SearchResultsViewFactory);
            Control view = factory.Create().Control;
            using (var form = new Form { ClientSize = view.Size })
            {
                form.Controls.Add(view);
                form.PerformLayout();
                Panel bar = view.Controls.OfType<Panel>().Single();
                ListBox list = view.Controls.OfType<ListBox>().Single();

                Assert.True(bar.Top == 0 && bar.Height > 0 && bar.Bottom <= list.Top, bar.Bounds + " above " + list.Bounds);
                Assert.True(list.Height > 0 && list.Bottom <= view.ClientSize.Height, list.Bounds + " in " + view.ClientSize);
                Assert.All(bar.Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripButton>(), b => Assert.False(string.IsNullOrEmpty(b.ToolTipText)));
            }
        }
    }
}
