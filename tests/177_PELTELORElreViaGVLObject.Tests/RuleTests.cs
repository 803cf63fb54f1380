using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using Xunit;

namespace GVLObject.Tests
{
    /// <summary>Rules the jobs of 177 rest on: network variable settings, changes of persistent variables, file links, names.</summary>
    public class RuleTests
    {
        static ILanguageModelManager LanguageModel => ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();

        class Parameter : INetVarParameter
        {
            public string Name { get; set; }
            public string Type => "UDINT";
            public string DefaultValue => "0";
            public string Value { get; set; }
        }

        [Fact]
        public void NetVarProperties_KeepParameterValuesPerProtocol_AndTheExportCarriesOnlyTheChosenOnes()
        {
            var properties = new NetVarProperties();
            Assert.False(properties.Enabled);
            properties.ProtocolName = "UDP";
            properties.Parameter = new INetVarParameter[] { new Parameter { Name = "Port", Value = "1202" } };
            properties.ProtocolName = "CAN";
            properties.Parameter = new INetVarParameter[] { new Parameter { Name = "Port", Value = "7" } };
            Assert.False(properties.Enabled);
            properties.TransmitOnChange = true;
            Assert.True(properties.Enabled);

            properties.ProtocolName = "UDP";
            string stValue;
            Assert.True(properties.GetParameterValue("Port", out stValue));
            Assert.Equal("1202", stValue);

            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("GVL");
            doc.AppendChild(root);
            Assert.True(properties.Export(doc, root));
            var imported = new NetVarProperties();
            Assert.True(imported.Import(root));
            Assert.True(imported.HasEqualSettings(properties));
            Assert.True(imported.GetParameterValue("Port", out stValue));
            Assert.Equal("1202", stValue);
            imported.ProtocolName = "CAN";
            Assert.False(imported.GetParameterValue("Port", out stValue));
        }

        /// <summary>Importing a list again over one that already holds parameters of the protocol replaces them.</summary>
        [Fact]
        public void NetVarProperties_ImportOverParametersOfTheProtocol_ReplacesThem()
        {
            var properties = new NetVarProperties();
            properties.ProtocolName = "UDP";
            properties.Parameter = new INetVarParameter[] { new Parameter { Name = "Port", Value = "1202" } };
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("GVL");
            doc.AppendChild(root);
            Assert.True(properties.Export(doc, root));

            properties.SetParameterValue("Port", "1300");
            Assert.True(properties.Import(root));
            string stValue;
            Assert.True(properties.GetParameterValue("Port", out stValue));
            Assert.Equal("1202", stValue);
        }

        /// <summary>A controller whose target settings keep the persistent variables in the extended mode, an application and its list.</summary>
        static Guid PersistentList(Host host, string stDeclaration, out Guid app)
        {
            var device = new DeviceDouble();
            Guid plc = host.Add(Guid.Empty, device, "PLC");
            app = host.Add(plc, new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App");
            ((PELTELOR.ElreVia.StandIn.TargetSettingsManager)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager>())
                .GetOrAddTargetSettings(device.DeviceIdentification).SetValue("gvl_editor\\extended_persistent_variables", "true");
            Guid pers = host.Add(app, ComponentManager.Singleton.CreateInstance<IObjectFactory>(new Guid("{509905c1-389c-4ab0-9409-f430cb10cffe}")).Create(), "PersistentVars");
            host.SetDeclaration(pers, stDeclaration);
            LanguageModel.Compile(app);
            return pers;
        }

        static IMessage[] BuildMessages => SystemInstances.MessageStorage.GetMessages(new PELTELOR.ElreVia.StandIn.CompileMessageCategory());

        [Fact]
        public void PersistentVariables_ATypeChange_IsAsked_RefusedItKeepsTheLayout_AcceptedTheOldPlaceIsKept()
        {
            using (var host = new Host())
            {
                Guid app;
                Guid pers = PersistentList(host, "VAR_GLOBAL PERSISTENT RETAIN\n\tnA : INT;\n\tnB : INT;\nEND_VAR\n", out app);
                SystemInstances.MessageStorage.ClearMessages(new PELTELOR.ElreVia.StandIn.CompileMessageCategory());

                host.SetDeclaration(pers, "VAR_GLOBAL PERSISTENT RETAIN\n\tnA : DINT;\n\tnB : INT;\nEND_VAR\n");
                Host.Messages.PromptAnswer = PromptResult.No;
                LanguageModel.Compile(app);
                Assert.Contains(Host.Messages.All, m => m.StartsWith("Prompt:") && m.Contains("'nA': INT -> DINT"));
                Assert.Contains(BuildMessages, m => m.Severity == Severity.Error && m.Text.Contains("not accepted"));
                Assert.Equal(new[] { "nA:2", "nB:2" }, host.Get<VarPersistentObject>(pers).MyPersistents.Select(v => v.Name + ":" + v.TypeSize));

                // accepted: the old nA keeps its place as a placeholder of its size, the new nA goes to the end
                Host.Messages.PromptAnswer = PromptResult.Yes;
                LanguageModel.Compile(app);
                Assert.Equal(new[] { "Dummy__nA:2", "nB:2", "nA:4" }, host.Get<VarPersistentObject>(pers).MyPersistents.Select(v => v.Name + ":" + v.TypeSize));
            }
        }

        /// <summary>An attribute after a comment attribute of a persistent variable keeps its own value in the language model of the compile.</summary>
        [Fact]
        public void PersistentVariables_AnAttributeAfterAComment_KeepsItsValue()
        {
            using (var host = new Host())
            {
                Guid app;
                Guid pers = PersistentList(host, "VAR_GLOBAL PERSISTENT RETAIN\n\t{attribute 'comment' := 'counter'}\n\t{attribute 'monitoring' := 'call'}\n\tnA : INT;\nEND_VAR\n", out app);
                string stModel = ((PELTELOR.ElreVia.StandIn.LanguageModelManager)LanguageModel).LanguageModels.Last(m => m.Contains(pers.ToString()));
                Assert.Contains("{attribute 'monitoring' := 'call'}", stModel);
            }
        }

        [Fact]
        public void PersistentVariables_APointer_IsWarnedAbout()
        {
            using (var host = new Host())
            {
                Guid app;
                Guid pers = PersistentList(host, "VAR_GLOBAL PERSISTENT RETAIN\n\tnA : INT;\nEND_VAR\n", out app);
                SystemInstances.MessageStorage.ClearMessages(new PELTELOR.ElreVia.StandIn.CompileMessageCategory());
                host.SetDeclaration(pers, "VAR_GLOBAL PERSISTENT RETAIN\n\tnA : INT;\n\tpA : POINTER TO INT;\nEND_VAR\n");
                LanguageModel.Compile(app);
                IMessage warning = BuildMessages.Single(m => m.Severity == Severity.Warning);
                Assert.Contains("pointer", warning.Text);
                Assert.Equal(pers, warning.ObjectGuid);
            }
        }

        [Fact]
        public void FileLink_ImportReadsTheFileAtCompile_AndAMissingFileIsAWarningOfTheList()
        {
            using (var host = new Host())
            {
                Guid app = host.Add(Guid.Empty, new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App");
                Guid gvl = host.Gvl(app, "GVL_Imported", "VAR_GLOBAL\nEND_VAR\n");
                string stFile = Path.Combine(Path.GetTempPath(), "177_" + Guid.NewGuid().ToString("N") + ".gvl");
                try
                {
                    File.WriteAllText(stFile, "<GVL><Declarations><![CDATA[VAR_GLOBAL\n\txFromFile : BOOL;\nEND_VAR\n]]></Declarations></GVL>");
                    IMetaObject metaObject = host.ObjectMgr.GetObjectToModify(host.Project, gvl);
                    metaObject.AddProperty(new FileLink { FileName = stFile, Linkage = LinkType.Import });
                    host.ObjectMgr.SetObject(metaObject, true, null);

                    LanguageModel.Compile(app);
                    Assert.Contains("xFromFile : BOOL;", host.Declaration(gvl));

                    File.Delete(stFile);
                    LanguageModel.Compile(app);
                    string stModel = host.Get<PELTELOR.ElreVia.GVLObject.GVLObject>(gvl).GetLanguageModel();
                    Assert.Contains("{warning 'The variable list could not be read from the file", stModel);
                }
                finally
                {
                    File.Delete(stFile);
                }
            }
        }

        [Fact]
        public void SenderListPage_RefusesANameThatIsNoIdentifier()
        {
            using (var page = new SenderGVLWizardPage())
            {
                page.ObjectNameControl.Text = "GVL 1";
                string stMessage = null;
                Control failed = null;
                Assert.False(page.Validate(ref stMessage, ref failed));
                Assert.Equal("The name must be an identifier.", stMessage);
                Assert.Same(page.ObjectNameControl, failed);
                // (With a valid name the page goes on to read the error marks of its controls: under Mono the error provider
                // adds a control to the page for each control it is asked about, so that loop never ends there; not tested.)
            }
        }
    }
}
