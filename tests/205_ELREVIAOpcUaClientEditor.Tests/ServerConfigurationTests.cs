using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ELREVIA.OpcUaClientEditor.Datasources;
using ELREVIA.OpcUaInformationModelRepository;
using Opc.Ua;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ELREVIA.OpcUaClientEditor.Tests
{
    /// <summary>The data source editor that shows the page: it hands out the data source's settings.</summary>
    class SettingsHost : IProviderSettingsControlHost
    {
        public readonly ProviderSettings Settings = new ProviderSettings();
        public int ProjectHandle => 0;
        public Guid ObjectGuid { get; } = Guid.NewGuid();
        public IProviderSettings GetSettingsToModify() => Settings;
        public IProviderSettings GetSettingsToRead() => Settings;
    }

    public class ServerConfigurationTests
    {
        public ServerConfigurationTests()
        {
            if (ComponentManager.Singleton.ActiveProfile == null)
                ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
        }

        static T Find<T>(Control page, string stName) where T : Control
        {
            return (T)page.Controls.Find(stName, true).Single();
        }

        [Fact]
        public void SettingsPage_WritesEndpointSecurityAndAddressSpace_IntoTheDataSourceSettings()
        {
            string folder = OpcUaInformationModelRepository.OpcUaInformationModelRepository.RepositoryFolder;
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Robotics.NodeSet2.xml"),
                "<UANodeSet xmlns=\"http://opcfoundation.org/UA/2011/03/UANodeSet.xsd\"><Models>"
                + "<Model ModelUri=\"http://opcfoundation.org/UA/Robotics/\" Version=\"1.01.2\" /></Models></UANodeSet>");
            var host = new SettingsHost();
            var page = new ServerConfiguration();
            var form = new Form();
            form.Controls.Add(page);
            form.Show();
            ((IProviderSettingsControl)page).Initialize(host);
            page.Reload();

            Find<TextBox>(page, "TxtServerEndpointUri").Text = " opc.tcp://localhost:4840 ";
            Find<ComboBox>(page, "ComboBoxMessageSecurityMode").SelectedItem = MessageSecurityMode.SignAndEncrypt;
            var models = Find<ComboBox>(page, "ComboBoxInformationModel");
            models.SelectedIndex = 0;
            Find<RadioButton>(page, "RadioDynamicConfig").Checked = true;
            Find<SingleLineIECTextEditorControl>(page, "TxtDynamicConfigVariable").Text = "GVL.serverConfig";
            form.Close();
            Directory.Delete(folder, true);

            Assert.Equal("opc.tcp://localhost:4840", host.Settings.ServerURI);
            Assert.Equal(MessageSecurityMode.SignAndEncrypt, host.Settings.MessageSecurityMode);
            Assert.Equal(SecurityPolicy.Basic256Sha256, host.Settings.SecurityPolicy);
            Assert.Equal(new InformationModelId("http://opcfoundation.org/UA/Robotics/", "1.01.2"), host.Settings.OfflineModelIdentification);
            Assert.True(host.Settings.UseDynamicConfiguration);
            Assert.Equal("GVL.serverConfig", host.Settings.DynamicConfigVariable);
        }

        [Fact]
        public void UserNameAuthentication_CreatedByItsTypeGuid_EqualsOneWithTheSameCredentials()
        {
            var first = ComponentManager.Singleton.CreateInstance<IUserAuthentification>(new Guid("{C7A712FF-A11C-4C4D-8003-373D22B29E42}")) as UserAuthentificationNameAndPassword;
            first.UserName = "operator";
            first.Password = "secret";
            var second = new UserAuthentificationNameAndPassword { UserName = "operator", Password = "secret" };

            Assert.True(first.Equals((IUserAuthentification)second));
            Assert.Equal(first.GetHashCode(), second.GetHashCode());
            second.Password = "other";
            Assert.False(first.Equals(second));
        }
    }
}
