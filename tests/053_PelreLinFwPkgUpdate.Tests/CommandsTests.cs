using System;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace PelreLin.FwPkg.Update.Tests
{
    /// <summary>The part's commands as the main window and the batch find them, and its FoE task compile check.</summary>
    public class CommandsTests
    {
        static readonly Guid FIRMWARE_UPDATE_COMMAND = new Guid("{75B24300-4280-436D-B106-3960882778C9}");
        static readonly Guid EXTENSION_DOWNLOAD_COMMAND = new Guid("{E4C6528E-7077-417C-9A4A-70810A973A8F}");
        static readonly Guid FOE_TASK_VALIDATOR = new Guid("{BB90FA2A-A218-47F2-A06B-F393AC80A34B}");
        static readonly Guid DEVICE_ID_FACTORY = new Guid("{F5282349-ABBD-4A9C-AB99-6112B7D0B0BB}");

        [Fact]
        public void FirmwareUpdateAndExtensionDownloadAreOfferedInTheMenuNotInAContextMenuWithoutADeviceView()
        {
            Host.Start();
            var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(FIRMWARE_UPDATE_COMMAND);

            Assert.Contains("firmwareupdater", command.BatchCommand);
            Assert.True(command.IsVisible(false));
            Assert.True(command.Enabled);
            Assert.False(command.IsVisible(true));
            // The main window shows it by its name and picture (the part's resources).
            Assert.Equal("Firmware Update", command.Name);
            Assert.NotNull(command.SmallIcon);

            var extensions = ComponentManager.Singleton.CreateInstance<IStandardCommand>(EXTENSION_DOWNLOAD_COMMAND);
            Assert.Contains("ExtensionDownload", extensions.BatchCommand);
            Assert.True(extensions.IsVisible(false));
            Assert.False(extensions.IsVisible(true));
        }

        [Fact]
        public void FoETaskCheckDoesNotApplyToAControllerOutsideTheConfiguredSeries()
        {
            Host.Start();
            var validator = ComponentManager.Singleton.CreateInstance<IValidator>(FOE_TASK_VALIDATOR);
            var ids = ComponentManager.Singleton.CreateInstance<IDiaDeviceIdentificationFactory>(DEVICE_ID_FACTORY);

            Assert.Equal(MatchCode.Unknown, validator.GetMatch(ids.Create(4096, "7002 0001", "1.0.0.0", ProductType.Plc, string.Empty, string.Empty, string.Empty)));
        }
    }
}
