using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using Xunit;

namespace GVLObject.Tests
{
    /// <summary>One test per job of 177, through the plug-in's classes as the host creates them (by type guid).</summary>
    public class JobTests
    {
        static readonly Guid PERSISTENT_FACTORY = new Guid("{509905c1-389c-4ab0-9409-f430cb10cffe}");
        static readonly Guid NETVAR_CROSS_REFERENCES = new Guid("{540c7c09-119b-49d0-b128-440da414a467}");
        static readonly Guid FILE_LINK_PAGE = new Guid("{27508151-7EC4-44a2-BA04-5D6014B49D3B}");

        static ILanguageModelManager LanguageModel => ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();

        [Fact]
        public void GlobalVariableList_GivesItsDeclarationToTheLanguageModel_AndIsSearchedAndReplaced()
        {
            using (var host = new Host())
            {
                Guid app = host.Add(Guid.Empty, new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App");
                Guid gvl = host.Gvl(app, "GVL_Main", "VAR_GLOBAL\n\tnCount : INT;\nEND_VAR\n");
                var list = host.Get<PELTELOR.ElreVia.GVLObject.GVLObject>(gvl);
                list.ParameterList = true;

                XElement model = XDocument.Parse(list.GetLanguageModel()).Root;
                Assert.Equal(app.ToString(), model.Attribute("application-id").Value);
                XElement itf = model.Element("global-interface");
                Assert.Equal("GVL_Main", itf.Attribute("name").Value);
                Assert.StartsWith("{attribute 'parameterlist'}", itf.Element("interface").Value);
                Assert.Contains("nCount : INT;", itf.Element("interface").Value);

                SearchableTextBlock block = list.GetSearchableTextBlocks().Single(b => b.Text.Contains("nCount"));
                long nLineId;
                short nOffset;
                PositionHelper.SplitPosition(block.Position, out nLineId, out nOffset);
                list.Replace(PositionHelper.CombinePosition(nLineId, (short)block.Text.IndexOf("nCount")), "nCount".Length, "nTotal");
                Assert.Contains("nTotal : INT;", host.Declaration(gvl));
            }
        }

        [Fact]
        public void PersistentVariables_KeepTheirPlacesAcrossCompiles()
        {
            using (var host = new Host())
            {
                var device = new DeviceDouble();
                Guid plc = host.Add(Guid.Empty, device, "PLC");
                Guid app = host.Add(plc, new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App");
                ((PELTELOR.ElreVia.StandIn.TargetSettingsManager)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager>()).GetOrAddTargetSettings(device.DeviceIdentification).SetValue("gvl_editor\\extended_persistent_variables", "true");
                var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(PERSISTENT_FACTORY);
                Assert.True(factory.AcceptsParentObject(host.Get<IObject>(app)));
                Guid pers = host.Add(app, factory.Create(), "PersistentVars");
                Assert.False(factory.AcceptsParentObject(host.Get<IObject>(app)));

                host.SetDeclaration(pers, "VAR_GLOBAL PERSISTENT RETAIN\n\tnA : INT;\n\tfB : REAL;\nEND_VAR\n");
                LanguageModel.Compile(app);
                var list = host.Get<VarPersistentObject>(pers);
                Assert.Equal(new[] { "nA:2", "fB:4" }, list.MyPersistents.Select(v => v.Name + ":" + v.TypeSize));

                // nA removed, nC added: nA's place is kept by a placeholder of its size, nC goes to the end
                host.SetDeclaration(pers, "VAR_GLOBAL PERSISTENT RETAIN\n\tfB : REAL;\n\tnC : DINT;\nEND_VAR\n");
                LanguageModel.Compile(app);
                Assert.Equal(new[] { "Dummy__nA:2", "fB:4", "nC:4" }, host.Get<VarPersistentObject>(pers).MyPersistents.Select(v => v.Name + ":" + v.TypeSize));
            }
        }

        /// <summary>Fix: the places were read back with the host's newer archive reader, which was not loaded, so they were lost.</summary>
        [Fact]
        public void PersistentVariables_TheirPlacesAreSavedWithTheProject_AndReadBackWhenItIsOpened()
        {
            string stPath;
            Guid pers;
            using (var host = new Host())
            {
                Guid plc = host.Add(Guid.Empty, new StoredDevice(), "PLC");
                Guid app = host.Add(plc, new StoredApplication(), "App");
                ((PELTELOR.ElreVia.StandIn.TargetSettingsManager)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager>())
                    .GetOrAddTargetSettings(host.Get<PELTELOR.ElreVia.DeviceObject.IDeviceObject>(plc).DeviceIdentification).SetValue("gvl_editor\\extended_persistent_variables", "true");
                pers = host.Add(app, ComponentManager.Singleton.CreateInstance<IObjectFactory>(PERSISTENT_FACTORY).Create(), "PersistentVars");
                host.SetDeclaration(pers, "VAR_GLOBAL PERSISTENT RETAIN\n\tnA : INT;\n\tfB : REAL;\nEND_VAR\n");
                LanguageModel.Compile(app);
                IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(host.Project);
                stPath = Path.GetFullPath(project.Path);
                project.Save();
            }
            try
            {
                IProject reopened = SystemInstances.Engine.Projects.OpenProject(stPath, ProjectAttributes.Primary);

                var list = (VarPersistentObject)SystemInstances.ObjectMgr.GetObjectToRead(reopened.Handle, pers).Object;
                Assert.Equal(new[] { "nA:2", "fB:4" }, list.MyPersistents.Select(v => v.Name + ":" + v.TypeSize));
                reopened.Close();
            }
            finally
            {
                File.Delete(stPath);
            }
        }

        [Fact]
        public void SenderList_EventVariable_IsACrossReferenceOfTheGlobalVariable()
        {
            using (var host = new Host())
            {
                Guid app = host.Add(Guid.Empty, new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App");
                host.Gvl(app, "GVL_Events", "VAR_GLOBAL\n\txSend : BOOL;\nEND_VAR\n");
                Guid sender = host.Gvl(app, "GVL_Sender", "VAR_GLOBAL\n\tnValue : INT;\nEND_VAR\n");
                IMetaObject metaObject = host.ObjectMgr.GetObjectToModify(host.Project, sender);
                var list = (IGVLObject2)metaObject.Object;
                var properties = (INetVarProperties3)((PELTELOR.ElreVia.GVLObject.GVLObject)list).CreateNetVarProperties();
                properties.ProtocolName = "UDP";
                properties.TransmitOnEvent = true;
                properties.EventVariable = "xSend";
                ((PELTELOR.ElreVia.GVLObject.GVLObject)list).NetVarProperties = properties;
                host.ObjectMgr.SetObject(metaObject, true, null);
                LanguageModel.Compile(app);

                var provider = ComponentManager.Singleton.CreateInstance<ISimpleAdditionalCrossReferenceProvider>(NETVAR_CROSS_REFERENCES);
                ICrossReferenceNode node = provider.ProvideAdditionalCrossReferences().Single();
                Assert.Equal("xSend", node.NameText);
                Assert.Equal(sender, node.ObjectGuid);
            }
        }

        [Fact]
        public void FileLink_ThePageLinksTheList_AndTheCompileWritesTheFile()
        {
            using (var host = new Host())
            {
                Guid app = host.Add(Guid.Empty, new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App");
                Guid gvl = host.Gvl(app, "GVL_Linked", "VAR_GLOBAL\n\txLinked : BOOL;\nEND_VAR\n");
                var factory = ComponentManager.Singleton.CreateInstance<IPropertiesEditorViewFactory>(FILE_LINK_PAGE);
                Assert.True(factory.AcceptsObjectType(typeof(PELTELOR.ElreVia.GVLObject.GVLObject), new Type[0]));
                IPropertiesEditorView page = factory.Create(host.ObjectMgr.GetMetaObjectStub(host.Project, gvl));
                string stFile = Path.Combine(Path.GetTempPath(), "177_" + Guid.NewGuid().ToString("N") + ".gvl");
                try
                {
                    var dialog = new PropertiesDialog(host.Project, gvl);
                    page.Initialize(dialog);
                    page.Reload();
                    Control(page, "_textBoxFileName").Text = stFile;
                    dialog.Save(true);

                    LanguageModel.Compile(app);
                    XElement written = XDocument.Load(stFile).Root;
                    Assert.Equal("GVL", written.Name.LocalName);
                    Assert.Contains("xLinked : BOOL;", written.Element("Declarations").Value);
                }
                finally
                {
                    File.Delete(stFile);
                }
            }
        }

        static System.Windows.Forms.Control Control(IPropertiesEditorView page, string stName)
        {
            return page.Control.Controls.Find(stName, true).Single();
        }
    }
}

namespace GVLObject.Tests
{
    /// <summary>An application that a project file keeps (by its type guid; it has nothing else to store).</summary>
    [TypeGuid("{5D0B7A0E-2C1F-4E8A-9B63-4A7E1C2D9F51}")]
    public class StoredApplication : PELTELOR.ElreVia.ApplicationObject.IApplicationObject
    {
        public IMetaObject MetaObject { get; set; }
    }

    /// <summary>A controller that a project file keeps (by its type guid), its description's identification only.</summary>
    [TypeGuid("{9E3C5F14-7B2A-4D6C-8E01-3F5A9B7C2D64}")]
    public class StoredDevice : PELTELOR.ElreVia.DeviceObject.IDeviceObject
    {
        public IMetaObject MetaObject { get; set; }
        public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; } = new DeviceIdentificationDouble();
        public PELTELOR.ElreVia.DeviceObject.IDeviceInfo DeviceInfo => null;
        public PELTELOR.ElreVia.DeviceObject.IConnectorCollection Connectors => null;
        public PELTELOR.ElreVia.DeviceObject.IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public PELTELOR.ElreVia.DeviceObject.ICommunicationSettings CommunicationSettings => null;
    }
}
