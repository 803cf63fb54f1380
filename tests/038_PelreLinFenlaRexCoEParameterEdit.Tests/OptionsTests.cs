using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.CoEParameterEditor.CoEParameters;
using Xunit;

namespace PelreLin.FenlaRex.CoEParameterEditor.Tests
{
    /// <summary>Job: the options page of the CoE parameter editor (a project option, offered for export).</summary>
    public class OptionsTests
    {
        static readonly Guid OPTION_EDITOR = new Guid("{E02E30C6-8B9C-487C-A9FD-01A7BE1CB53A}");
        static readonly Guid EXPORTABLE_OPTION = new Guid("{1B48828C-FA9F-4947-88CD-7B9765BC38C3}");

        [Fact]
        public void OptionPage_TurnsTheCategoryViewOff_AndTheSlavesAreNoLongerEditedByTheCoEPage()
        {
            var slave = new Slave();
            var exportable = ComponentManager.Singleton.CreateInstance<IExportableOption>(EXPORTABLE_OPTION);
            Assert.Equal(OptionRoot.Project, exportable.Root);
            Assert.Equal("{6728310F-1FBA-498C-88AF-96BCBBDE3E1C}", Assert.Single(exportable.Path));

            var editor = ComponentManager.Singleton.CreateInstance<IOptionEditor2>(OPTION_EDITOR);
            Control page = editor.CreateControl();
            var showByCategory = (CheckBox)page.Controls.Find("ShowCoEParamsByCateCheckBox", true).Single();
            Assert.True(showByCategory.Checked);
            showByCategory.Checked = false;
            string message = null;
            Control failed = null;
            Assert.True(editor.Save(page, ref message, ref failed));

            try
            {
                Assert.False(((CheckBox)editor.CreateControl().Controls.Find("ShowCoEParamsByCateCheckBox", true).Single()).Checked);
                Assert.Equal(-1, new CoEParametersConnectorEditorFactory().GetMatch(slave.Read(slave.Drive), slave.Connector));
            }
            finally
            {
                showByCategory.Checked = true;
                editor.Save(page, ref message, ref failed);
            }
        }

        [Fact]
        public void OptionsDialogOfTheWindow_ListsThePage_AndSavesItThroughTheEditor()
        {
            Host.Start();
            ToolStripMenuItem file = SystemInstances.Engine.Frame.Form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "File");
            string[] pages = null;
            using (var timer = new Timer { Interval = 100 })
            {
                // As the user: in the dialog, choose the page, turn the category view off and press OK.
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Options" && f.Visible);
                    if (dialog == null)
                        return;
                    timer.Stop();
                    ListBox list = dialog.Controls.OfType<ListBox>().Single();
                    pages = list.Items.Cast<string>().ToArray();
                    list.SelectedItem = "RALLAVIK - CoE Parameter Editor";
                    ((CheckBox)dialog.Controls.Find("ShowCoEParamsByCateCheckBox", true).Single()).Checked = false;
                    dialog.AcceptButton.PerformClick();
                };
                timer.Start();
                file.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Options...").PerformClick();
            }

            var editor = ComponentManager.Singleton.CreateInstance<IOptionEditor2>(OPTION_EDITOR);
            Control page = editor.CreateControl();
            var showByCategory = (CheckBox)page.Controls.Find("ShowCoEParamsByCateCheckBox", true).Single();
            bool bSaved = showByCategory.Checked;
            showByCategory.Checked = true;
            string message = null;
            Control failed = null;
            editor.Save(page, ref message, ref failed);

            Assert.Contains("RALLAVIK - CoE Parameter Editor", pages);
            Assert.False(bSaved);
        }
    }
}
