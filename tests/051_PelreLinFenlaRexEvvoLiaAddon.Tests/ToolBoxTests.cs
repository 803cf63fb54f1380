using System;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ToolBox;
using PelreLin.FenlaRex.EvvoLia.Itf;
using Xunit;

namespace PelreLin.FenlaRex.EvvoLia.Addon.Tests
{
    /// <summary>
    /// Job: the toolbox add-on view. 032's hub imports 051's manager from Common/AddOns; 032's toolbox command opens 051's view,
    /// and the view follows the editor in front. (The tree and the context-menu commands are WPF: their nodes hold WPF pictures and
    /// key gestures, which Mono cannot load; they compile and are not run here.)
    /// </summary>
    public class ToolBoxTests
    {
        static readonly Guid GUID_CALLETIAFACTORY = new Guid("{0E27A15A-B16A-44B6-B1DC-A26165DECA7D}");

        class Item : IToolBoxItem
        {
            public string Name => "TON";
            public string Description => "On-delay timer";
            public IToolBoxCategory Category => null;
            public bool Enabled => true;
            public Icon SmallIcon => null;
        }

        /// <summary>051's manager as the hub's MEF container makes it (its export).</summary>
        static ICalleTiaManager Manager()
        {
            return new CompositionContainer(new TypeCatalog(typeof(CalleTiaManager))).GetExportedValue<ICalleTiaManager>();
        }

        [Fact]
        public void ViewCalleTia_Opens051sToolBoxView_AndChangesOfObjectsMarkItsItemsDirty()
        {
            IEngine engine = Host.Start();

            engine.CommandManager.GetBatchCommand(new[] { "view", "calletia" }).ExecuteBatch(new string[0]);

            var view = Assert.IsType<CalleTiaForm>(engine.Frame.ActiveView);
            Assert.False(view.ItemsDirty);

            // A POU editor in front that offers toolbox items: a new object in the project marks the view's items dirty.
            engine.Frame.ActiveView = new PouEditorView(Host.Pou(new PELTELOR.ElreVia.StandIn.STImplementationObject()), new Item());
            var objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            IMetaObject pou = Host.Pou(null);
            objectManager.AddObject(pou.ProjectHandle, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.STImplementationObject(), "Body", -1);

            Assert.True(view.ItemsDirty);
        }

        [Fact]
        public void ToolBoxOpens_ForAnStEditorInFront_NotForAPouWithoutImplementation()
        {
            IEngine engine = Host.Start();
            ICalleTiaManager manager = Manager();
            int before = engine.Frame.GetViews(GUID_CALLETIAFACTORY).Length;

            manager.ViewOpened(new PouEditorView(Host.Pou(null)));
            Assert.Equal(before, engine.Frame.GetViews(GUID_CALLETIAFACTORY).Length);

            manager.ViewOpened(new PouEditorView(Host.Pou(new PELTELOR.ElreVia.StandIn.STImplementationObject())));
            Assert.Equal(before + 1, engine.Frame.GetViews(GUID_CALLETIAFACTORY).Length);
        }

        [Fact]
        public void ActiveItemProviders_AreTheLanguageEditorOfTheEditorInFront()
        {
            var editor = new PouEditorView(Host.Pou(new PELTELOR.ElreVia.StandIn.STImplementationObject()), new Item());

            IHasToolBoxItems provider = Assert.Single(CalleTiaForm.GetActiveHTBIs(editor));
            Assert.Equal("TON", provider.ToolBoxItems.Single().Name);
            Assert.Empty(CalleTiaForm.GetActiveHTBIs(null));
        }
    }

    /// <summary>Job: toolbox items exported and imported as XML (the favourites and the user's categories, in the toolbox's file layout).</summary>
    public class ToolBoxXmlTests
    {
        [Fact]
        public void FavouritesAndCategories_ReadBackFromTheToolBoxXml()
        {
            string xml =
                "<CustomizedToolBoxItemsData>" +
                "<MyFavoriteItemsData><IsItem>false</IsItem><ChildNodes>" +
                "<ChildNode><Name>TON</Name><Description>On-delay timer</Description><IsItem>true</IsItem><LibTitle>Standard</LibTitle><ViewTypeID>ST</ViewTypeID></ChildNode>" +
                "</ChildNodes></MyFavoriteItemsData>" +
                "<CustomizedItemsData><Name>Motion</Name><IsItem>false</IsItem><ChildNodes>" +
                "<ChildNode><Name>MC_Power</Name><IsItem>true</IsItem><LibTitle>Motion</LibTitle></ChildNode>" +
                "</ChildNodes></CustomizedItemsData>" +
                "<CultureInfo>en-US</CultureInfo>" +
                "</CustomizedToolBoxItemsData>";

            var data = (CustomizedToolBoxItemsData)new XmlSerializer(typeof(CustomizedToolBoxItemsData)).Deserialize(new StringReader(xml));

            CalleTiaFileData favourite = Assert.Single(data.MyFavoriteItemsData.ChildNodes);
            Assert.Equal(("TON", true, "Standard", "ST"), (favourite.Name, favourite.IsItem, favourite.LibTitle, favourite.ViewTypeID));
            CalleTiaFileData category = Assert.Single(data.CustomizedItemsData);
            Assert.Equal(("Motion", false), (category.Name, category.IsItem));
            Assert.Equal("MC_Power", Assert.Single(category.ChildNodes).Name);
            Assert.Equal("en-US", data.CultureInfo);
        }
    }
}
