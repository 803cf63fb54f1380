using System.IO;
using System.Xml.Serialization;
using ALDARIO.XMLParameterModel.Model;
using Xunit;

namespace ALDARIOXMLParameterModel.Tests
{
    public class LibraryRootTests
    {
        // Job: XML data model of parameter-description library files, read and written by XmlSerializer.
        [Fact]
        public void LibraryFileIsReadAndWrittenBack()
        {
            // "Ïðèâîä" is the Windows-1252 reading of the Windows-1251 bytes of "Привод".
            string xml = "<LibraryRoot FileVersion=\"2\">" +
                "<FileHeaders><Header><Cfgid>5</Cfgid><Groupname>B</Groupname></Header><Header><Cfgid>6</Cfgid><Groupname>A</Groupname></Header></FileHeaders>" +
                "<Paras><Para><Adr>0x2A</Adr><Founds>7,,2</Founds><Name1> Speed </Name1><Name6>Ïðèâîä</Name6></Para></Paras>" +
                "</LibraryRoot>";
            XmlSerializer serializer = new XmlSerializer(typeof(LibraryRoot));
            LibraryRoot root = (LibraryRoot)serializer.Deserialize(new StringReader(xml));

            var parameter = root.Parameters[0];
            Assert.Equal(0x2A, parameter.Address);
            Assert.Equal(new[] { 7, 2 }, parameter.ConfigIDs);
            Assert.Equal("Speed", parameter.Name1);
            Assert.Equal("Привод", parameter.Name6);
            Assert.Equal("A,B", root.AvailableDeviceGroups);
            Assert.Equal(33, root.Devices[0].OnlineDefinition);

            StringWriter written = new StringWriter();
            serializer.Serialize(written, root);
            Assert.Contains("<Adr>002Ah</Adr>", written.ToString());
            Assert.Contains("<Founds>2,7</Founds>", written.ToString());
            Assert.Contains("<Name6>Ïðèâîä</Name6>", written.ToString());
            Assert.DoesNotContain("OnlineDefinition", written.ToString());
        }

        [Fact]
        public void ParameterGroupWithoutDeviceTypesIsWrittenBack()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(LibraryRoot));
            LibraryRoot root = (LibraryRoot)serializer.Deserialize(new StringReader("<LibraryRoot><Grps><Grp><Index>3</Index><Name1>Drive</Name1></Grp></Grps></LibraryRoot>"));

            StringWriter written = new StringWriter();
            serializer.Serialize(written, root);
            Assert.Contains("<Name1>Drive</Name1>", written.ToString());
            Assert.Empty(((LibraryRoot)serializer.Deserialize(new StringReader(written.ToString()))).ParameterGroups[0].ConfigIDs);
        }
    }
}
