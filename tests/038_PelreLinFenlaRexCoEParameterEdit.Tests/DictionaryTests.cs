using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.Core.Interface;
using Xunit;

namespace PelreLin.FenlaRex.CoEParameterEditor.Tests
{
    /// <summary>Rules of the object dictionary that the description parser and the manager build, and of the values they keep.</summary>
    public class DictionaryTests
    {
        [Fact]
        public void RecordArrayAndEnumerationTypes_GiveSubItemsTextsAndDefaultsFromTheDescription()
        {
            IBaseODManager manager = OnlineServiceTests.Load(new Slave());

            Assert.Equal("Vendor ID", manager.FindItemObject(0x1018, 1).Item.Name);
            Assert.Equal("43690", manager.FindItemObject(0x1018, 1).Value);
            Assert.Equal("4660", manager.FindItemObject(0x1018, 2).Value);
            Assert.Equal(new[] { "SubIndex 001", "SubIndex 002" }, manager.FindItemObject(0x1C12, 0).SubItemObjects.Select(o => o.Item.Name));
            Assert.Equal(new[] { "UINT", "UINT" }, manager.FindItemObject(0x1C12, 0).SubItemObjects.Select(o => o.Item.DataType));
            Assert.Equal("5633", manager.FindItemObject(0x1C12, 2).Value);
            IODItem modes = manager.FindItemObject(0x6060, 0).Item;
            Assert.Equal("USINT", modes.DataType);
            Assert.Equal("Cyclic sync position", modes.EnumTexts[8]);
            Assert.Equal("8", manager.FindItemObject(0x6060, 0).Value);
            Assert.True(manager.FindItemObject(0x607A, 0).Item.IsMappable);
            Assert.False(manager.FindItemObject(0x1000, 0).Item.IsWritable);
        }

        [Fact]
        public void CategoriesOfTheVendorPart_FormTheCategoryTree()
        {
            var manager = (IODManager)OnlineServiceTests.Load(new Slave());

            IODCategory motion = Assert.Single(manager.RootCategory.SubCategories);
            Assert.Equal("Motion", motion.Names[0].Name);
            Assert.Equal("Limits", Assert.Single(motion.SubCategories).Names[0].Name);
            Assert.Contains(1, manager.FindItemObject(0x2000, 0).Item.CategoryIdList);
        }

        [Theory]
        [InlineData("16#00001234", "16#00010000", true)]
        [InlineData("16#00001235", "16#00010000", false)]
        [InlineData("16#00001234", "16#00020000", false)]
        public void DescriptionDevice_IsFoundByProductCodeAndRevision(string productCode, string revision, bool found)
        {
            var slave = new Slave(productCode: productCode, revision: revision);
            IBaseODManager manager = new CoEODManager.ODManagerFactory().Create();

            Assert.Equal(found, manager.Load(slave.Read(slave.Drive), 1));
        }

        [Fact]
        public void HiddenRevision_IsFoundWhenNoDeviceHasTheRevision()
        {
            string esi = Slave.ESI.Replace("<Name LcId='1033'>Test servo drive</Name>", "<HideType RevisionNo='#x00020000'/><Name LcId='1033'>Test servo drive</Name>");
            var slave = new Slave(esi, revision: "16#00020000");

            Assert.True(new CoEODManager.ODManagerFactory().Create().Load(slave.Read(slave.Drive), 1));
        }

        [Fact]
        public void ChangedValues_AreKeptInTheDevice_AndLoadedAgain()
        {
            var slave = new Slave();
            var manager = (IODManager)OnlineServiceTests.Load(slave);
            manager.FindItemObject(0x2000, 0).Value = "2750";
            manager.Save(slave.Read(slave.Drive), 1);

            var storedItems = (ICustomItemList2)((IConnector2)slave.Connector).CustomItems;
            ICustomItem stored = storedItems[Assert.Single(storedItems.FindCustomItems(Constants.XML_ELEMENT_ODITEM_OBJ))];
            Assert.Equal("be0a", XElement.Parse(stored.Data).Element("Data").Value);
            Assert.Equal("2750", OnlineServiceTests.Load(slave).FindItemObject(0x2000, 0).Value);
        }

        [Fact]
        public void ExportedValues_AreImportedBack_ButNotIntoAnotherProduct()
        {
            var slave = new Slave();
            var manager = (IODManager)OnlineServiceTests.Load(slave);
            manager.FindItemObject(0x607A, 0).Value = "-5000";
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            Assert.True(manager.Export(slave.Read(slave.Drive), path, new ValidationResult()));

            var loaded = (IODManager)OnlineServiceTests.Load(slave);
            Assert.True(loaded.Import(slave.Read(slave.Drive), path, new ValidationResult()));
            Assert.Equal("-5000", loaded.FindItemObject(0x607A, 0).Value);

            File.WriteAllText(path, File.ReadAllText(path).Replace("ProductCode=\"16#1234\"", "ProductCode=\"16#9999\""));
            var result = new ValidationResult();
            Assert.False(loaded.Import(slave.Read(slave.Drive), path, result));
            Assert.Single(result.Messages);
        }
    }
}
