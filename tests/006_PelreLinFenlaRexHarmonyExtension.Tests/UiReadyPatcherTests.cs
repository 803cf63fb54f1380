using System.Windows.Forms;
using PELTELOR.ElreVia.CAMEditor;
using PELTELOR.ElreVia.CAMObject;
using PELTELOR.ElreVia.Controls.Controls;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.CAMTappetControlUpdateObjectPatch.Tests
{
    public class UiReadyPatcherTests
    {
        readonly CAMObject _cam = new CAMObject();
        readonly CAMTappetTrack _track1 = new CAMTappetTrack(1);
        readonly CAMTappetTrack _track2 = new CAMTappetTrack(2);

        static UiReadyPatcherTests()
        {
            PatchHub.Raise(EventId.UIReady);
        }

        public UiReadyPatcherTests()
        {
            _track1.AddTappet(new CAMTappet(90));
            _track2.AddTappet(new CAMTappet(10));
            _track2.AddTappet(new CAMTappet(20));
            _cam.AddTappetTrack(_track1);
            _cam.AddTappetTrack(_track2);
        }

        [Fact]
        public void UpdatingTappetControlLeavesFocusWhereItIs()
        {
            using (var form = new Form())
            {
                var textBox = new TextBox();
                var editor = new CAMEditor(_cam);
                form.Controls.Add(textBox);
                form.Controls.Add(editor);
                form.Show();
                form.ActiveControl = textBox;

                editor.TappetControl.UpdateObject();

                Assert.Same(textBox, form.ActiveControl);
            }
        }

        [Fact]
        public void DeletingLastTappetOfTrackInTableRemovesTrack()
        {
            using (var editor = new CAMEditor(_cam))
            {
                TreeTableView table = editor.TappetTableWindow.Table;
                TreeTableViewNode row = table.Nodes[1];
                row.Selected = true;

                table.GetModelNode(row).SetValue(0, true);

                Assert.Null(_cam.GetTappetTrackByID(1));
                Assert.Equal(2, _track2.NumberOfTappets);
                Assert.Equal(3, table.Nodes.Count);
            }
        }
    }
}
