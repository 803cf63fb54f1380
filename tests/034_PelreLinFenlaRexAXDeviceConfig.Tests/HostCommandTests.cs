using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>
    /// The host's "rename active device" command (a host plug-in, not in the repository), as the test plays it: it asks the
    /// user for the new name (the test gives it) and renames with it.
    /// </summary>
    [TypeGuid("{A101E9EA-181F-4f34-B417-59E36089BF09}")]
    public class HostRenameActiveDeviceCommand : IStandardCommand
    {
        public static string TypedName;
        public static string[] RenamedWith;
        public Guid Category => Guid.Empty;
        public string Name => "Rename active device";
        public string Description => Name;
        public string ToolTipText => Name;
        public Icon SmallIcon => null;
        public Icon LargeIcon => null;
        public string[] BatchCommand => new[] { "device", "rename" };
        public bool Enabled => true;
        public bool IsVisible(bool bContextMenu) => true;
        public string[] CreateBatchArguments() => new[] { TypedName };
        public void ExecuteBatch(params string[] arguments) { RenamedWith = arguments; }
        public void AddedToUI() { }
        public void RemovedFromUI() { }
    }

    /// <summary>Job: the part's replacements of host commands (here: the host-name check of "rename active device").</summary>
    public class HostCommandTests
    {
        static readonly Guid RENAME_ACTIVE_DEVICE = new Guid("{A101E9EA-181F-4f34-B417-59E36089BF09}");

        [Fact]
        public void RenameActiveDevice_TakesAValidHostName_AndRefusesOneThatIsNoHostName()
        {
            Host.Start();
            ICommand rename = SystemInstances.Engine.CommandManager.GetCommand(RENAME_ACTIVE_DEVICE);
            Assert.IsNotType<HostRenameActiveDeviceCommand>(rename);

            int shown = Host.User.Shown.Count;
            HostRenameActiveDeviceCommand.TypedName = "PLC-01";
            Assert.Equal(new[] { "PLC-01" }, rename.CreateBatchArguments());
            Assert.Equal(shown, Host.User.Shown.Count);

            // Not a host name (a space): the user is told and declines to type another one.
            HostRenameActiveDeviceCommand.TypedName = "PLC 01";
            Assert.Equal(new[] { string.Empty }, rename.CreateBatchArguments());
            Assert.Equal(shown + 1, Host.User.Shown.Count);
            Assert.Contains("PLC 01", Host.User.Shown[shown]);

            rename.ExecuteBatch("PLC-01");
            Assert.Equal(new[] { "PLC-01" }, HostRenameActiveDeviceCommand.RenamedWith);
        }
    }
}

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    public class HostCommandFaultTests
    {
        static readonly Guid RENAME_ACTIVE_DEVICE = new Guid("{A101E9EA-181F-4f34-B417-59E36089BF09}");

        [Fact]
        public void RenameActiveDevice_RefusesALongOrWideName_AndAsksAgainWhileTheUserWantsTo()
        {
            Host.Start();
            ICommand rename = SystemInstances.Engine.CommandManager.GetCommand(RENAME_ACTIVE_DEVICE);
            try
            {
                Host.User.Answer = PromptResult.No;
                HostRenameActiveDeviceCommand.TypedName = new string('a', 50);
                Assert.Equal(new[] { string.Empty }, rename.CreateBatchArguments());
                HostRenameActiveDeviceCommand.TypedName = "Pumpe\u00FC";
                Assert.Equal(new[] { string.Empty }, rename.CreateBatchArguments());
                HostRenameActiveDeviceCommand.TypedName = new string('a', 49);
                Assert.Equal(new[] { new string('a', 49) }, rename.CreateBatchArguments());

                // The user wants to try again: the host's prompt for the name comes again and takes the next name.
                Host.User.Answer = PromptResult.Yes;
                HostRenameActiveDeviceCommand.TypedName = "PLC 01";
                Host.User.OnPrompt = () => HostRenameActiveDeviceCommand.TypedName = "PLC-02";
                Assert.Equal(new[] { "PLC-02" }, rename.CreateBatchArguments());
            }
            finally
            {
                Host.User.Answer = PromptResult.No;
                Host.User.OnPrompt = null;
            }
        }
    }
}
