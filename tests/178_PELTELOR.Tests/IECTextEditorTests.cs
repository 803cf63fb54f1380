using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;
using Xunit;

namespace PELTELOR.ElreVia.IECTextEditor.Tests
{
    public class IECTextEditorTests
    {
        static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        const string TEXT = "IF bStart THEN\n\tnCount := nCount + 1;\nEND_IF";

        /// <summary>An edit of the text goes into the object's document and undoes as one step; IF finds its END_IF.</summary>
        [Fact]
        public void EditsReachTheDocument_UndoRevertsThem_AndBlocksMatch()
        {
            using (var host = new EditorHost(TEXT))
            {
                long nPosition = PositionHelper.CombinePosition(host.Document.GetLineId(1), 1);
                Assert.True(host.Editor.UndoableReplace(nPosition, 6, "nTotal"));
                Assert.Equal("\tnTotal := nCount + 1;", host.Document.GetLineText(1));

                host.Editor.ExecuteStandardCommand(GUID_EDITUNDO);
                Assert.Equal(TEXT, host.Document.Text);

                int nOffset, nLength;
                host.TextControl.Buffer.TokenMarker.FindMatchingBracket(host.TextControl, 0, 0, false, out nOffset, out nLength);
                Assert.Equal(host.Document.GetLineStartOffset(2), nOffset);
                Assert.Equal("END_IF".Length, nLength);
            }
        }

        /// <summary>The editor's window handle can be created anew (as when it moves to another window); the editor goes on working.</summary>
        [Fact]
        public void TheHandleCreatedAnew_TheEditorGoesOn()
        {
            using (var host = new EditorHost(TEXT))
            {
                typeof(Control).GetMethod("RecreateHandle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(host.Editor, null);

                Assert.True(host.Editor.IsHandleCreated);
                long nPosition = PositionHelper.CombinePosition(host.Document.GetLineId(1), 1);
                Assert.True(host.Editor.UndoableReplace(nPosition, 6, "nTotal"));
                Assert.Equal("\tnTotal := nCount + 1;", host.Document.GetLineText(1));
            }
        }

        /// <summary>Online the text cannot be changed, offline again it can; a watch box tells when it cuts a long string.</summary>
        [Fact]
        public void OnlineTheTextIsReadOnly_AndWatchBoxesCutLongStrings()
        {
            using (var host = new EditorHost(TEXT))
            {
                Guid application = Guid.NewGuid();
                long nPosition = PositionHelper.CombinePosition(host.Document.GetLineId(1), 1);
                host.Editor.OnlineState = new OnlineState { OnlineApplication = application, InstancePath = "App.PLC_PRG" };
                host.Editor.UndoableReplace(nPosition, 6, "nTotal");
                Assert.Equal(TEXT, host.Document.Text);

                host.Editor.OnlineState = new OnlineState();
                host.Editor.UndoableReplace(nPosition, 6, "nTotal");
                Assert.StartsWith("\tnTotal", host.Document.GetLineText(1));

                var languageModel = (PELTELOR.ElreVia.StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
                var app = languageModel.AddCompiledApplication(application, "App");
                app.SetVariable("PLC_PRG.sShort", TypeClass.STRING, "abc");
                app.SetVariable("PLC_PRG.sLong", TypeClass.STRING, "abcdefghijklmnop");
                var onlineManager = ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
                Func<string, WatchBox> watch = stName =>
                {
                    IVarRef varRef = languageModel.GetVarReference(application, stName, true);
                    return new WatchBox(0, varRef, onlineManager.CreateWatch(varRef), DisplayMode.Decimal, false);
                };
                Assert.False(watch("PLC_PRG.sShort").IsShortened());
                Assert.True(watch("PLC_PRG.sLong").IsShortened());
            }
        }

        /// <summary>The option pages come by type guid; a colour chosen on the syntax page reaches an open editor.</summary>
        [Fact]
        public void OptionPages_SyntaxColourReachesOpenEditors()
        {
            var textPage = ComponentManager.Singleton.CreateInstance<IOptionEditor>(new Guid("{211EC2BB-7F59-40d1-929D-69586118E71B}"));
            var syntaxPage = ComponentManager.Singleton.CreateInstance<IOptionEditor>(new Guid("{F4497D23-DEBC-4349-AD5E-472447304611}"));
            Assert.Equal("Text Editor", textPage.Name);
            Assert.Equal("Syntax Highlighting", syntaxPage.Name);

            using (var host = new EditorHost(TEXT))
            using (var form = new Form())
            {
                Control page = syntaxPage.CreateControl();
                form.Controls.Add(page);
                form.Show();
                ListBox items = page.Controls.OfType<ListBox>().Single();
                items.SelectedIndex = items.Items.IndexOf("Keywords");
                ColorPicker foreground = page.Controls.OfType<ColorPicker>().Single(c => c.Name == "_itemForegroundColorPicker");
                foreground.Color = Color.Red;

                Assert.Equal(Color.Red, host.TextControl.Properties.SyntaxStyles[host.TextControl.GetToken(0, 0).Id].ForegroundColor);
            }
        }

        /// <summary>The call tip of a function call typed in the editor names the function, as the precompiled project knows it.</summary>
        [Fact]
        public void CallTip_OfAFunctionCall_NamesTheFunction()
        {
            using (var host = new EditorHost("nResult := F_Scale(2);"))
            {
                var pou = (PELTELOR.ElreVia.POUObject.IPOUObject)ComponentManager.Singleton.CreateInstance(new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}"));
                ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)pou.Interface).TextDocument.Text = "FUNCTION F_Scale : REAL\nVAR_INPUT\n\tx : INT;\nEND_VAR";
                ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>().AddObject(host.ProjectHandle, Guid.Empty, Guid.NewGuid(), pou, "F_Scale", -1);
                ((PELTELOR.ElreVia.StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).Precompile(host.ProjectHandle, Guid.Empty);

                host.TextControl.Buffer.TokenMarker.QueryStartQuickTip(host.TextControl, "nResult := F_Scale(".Length);

                Assert.StartsWith("FUNCTION F_Scale", host.TextControl.QuickTip?.HeaderLines[0].Text);
            }
        }
    }
}
