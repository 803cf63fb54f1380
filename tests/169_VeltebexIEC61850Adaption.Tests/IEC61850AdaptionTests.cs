using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorIEC61850;
using Xunit;

namespace Veltebex.IEC61850Adaption.Tests
{
    public class IEC61850AdaptionTests
    {
        class Server : IServer
        {
        }

        [Fact]
        public void EditorCustomizationFromTheHostHidesServerPropertiesButTheName()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            var oem = ((IEngine3)SystemInstances.Engine).OEMCustomization;
            var customization = (IIEC61850Customization)oem.GetValue("IEC61850", "Customization");

            Assert.False(customization.HideNodeProperty("sServerName", new Server()));
            Assert.True(customization.HideNodeProperty("sIPAddress", new Server()));
            Assert.False(customization.HideNodeProperty("sIPAddress", new object()));
            Assert.Equal(new Guid("{3B3A54BC-322C-4700-BB0B-19862C411C89}"), customization.CodeGenerator);
            Assert.Equal("01-0C-CD-01-01-01", customization.DefaultEthernetPort);
            Assert.False(oem.HasValue("IEC61850", "customization"));
        }
    }
}
