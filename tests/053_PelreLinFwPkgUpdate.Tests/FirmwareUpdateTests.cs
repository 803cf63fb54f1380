using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FwPkg.Update.Communication;
using PelreLin.FwPkg.Update.Contract;
using PelreLin.FwPkg.Update.State;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using Xunit;

namespace PelreLin.FwPkg.Update.Tests
{
    /// <summary>
    /// The firmware update the "firmwareupdater" command's window runs (its view model drives 053's state machine with the update
    /// service): connect to the controller, stop its program, take the access code, download the verified package's files to the
    /// controller and let it finish and restart. The controller is the tests' stand-in.
    /// </summary>
    public class FirmwareUpdateTests
    {
        static readonly Guid PACKAGE_SERVICE_PROVIDER = new Guid("{44EBBADD-168A-4375-98FC-82CD73F14ED3}");

        /// <summary>The update service of the program, talking to the given controller (the online manager would create its online device).</summary>
        class UpdateService : FirmwareUpdateService
        {
            readonly Controller _controller;

            internal UpdateService(Controller controller)
                : base(null, new FileDownloadServiceCreator(DeviceType.NONE).Create(null, null), null)
            {
                _controller = controller;
            }

            public override IOnlineDevice22 GetOnlineDevice(string stGateway, IDeviceAddress deviceAddress, PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification)
            {
                return _controller;
            }
        }

        /// <summary>A controller whose application runs until it is stopped; the update progress answers with <paramref name="progress"/>.</summary>
        static Controller RunningController(string progress = "0")
        {
            bool running = true;
            return new Controller(command =>
            {
                if (command.StartsWith("getprgstat"))
                    return "Application Status:\r\nApplication: App1 [" + (running ? "Run" : "Stop") + "]";
                if (command.StartsWith("stopprg"))
                {
                    running = false;
                    return "Stop Application:\r\nApplication: App1 [OK]";
                }
                if (command.StartsWith("AccessCodeGet"))
                    return "0 20240617";
                if (command.StartsWith("InquireProgress"))
                    return progress;
                return "0";
            });
        }

        static IPackage SignedPackage()
        {
            var provider = ComponentManager.Singleton.CreateInstance<IPackageServiceProvider>(PACKAGE_SERVICE_PROVIDER);
            return provider.PackageService.Load(Packages.Signed(Packages.Firmware()));
        }

        static List<StateChangedEventArgs> Run(Controller controller, IPackage package)
        {
            var service = new UpdateService(controller);
            service.Initialize(package, "Gateway-1", null, null);
            var context = new StateContext(null);
            var changes = new List<StateChangedEventArgs>();
            context.StateChanged += (sender, e) => changes.Add(e);
            context.TransitionTo(new DisconnectedState());
            context.Execute(service);
            return changes;
        }

        [Fact]
        public void RunningControllerIsStoppedGetsThePackageFilesAndRestarts()
        {
            var controller = RunningController();
            var changes = Run(controller, SignedPackage());

            Assert.Equal(new[] { "getprgstat", "stopprg", "getprgstat", "AccessCodeGet", "StartFWUpdate", "FinFWUpdate", "InquireProgress", "WarmRestart" },
                controller.Commands.Select(c => c.Split(' ')[0]).ToArray());
            Assert.Contains("20240617", controller.Commands.Single(c => c.StartsWith("StartFWUpdate")));
            Assert.Equal(Packages.Firmware()["kernel.bin"], controller.Files["FWUPDT/kernel.bin"]);
            Assert.Equal(Packages.Firmware()["rootfs.img"], controller.Files["FWUPDT/rootfs.img"]);
            Assert.Equal(DeviceState.ReadyForReboot, changes.Last().PreviousState);
            Assert.DoesNotContain(changes, e => e.CurrentState == DeviceState.Error);
        }

        [Fact]
        public void FailedUpdateOnTheControllerEndsInErrorWithoutRestart()
        {
            var controller = RunningController(progress: "6");
            var changes = Run(controller, SignedPackage());

            var error = changes.Single(e => e.CurrentState == DeviceState.Error);
            Assert.Equal(DeviceState.UpdateInProcess, error.PreviousState);
            Assert.Equal(ErrorCode.FirmwareUpdateFailed, error.ErrorCode);
            Assert.DoesNotContain(controller.Commands, c => c.StartsWith("WarmRestart"));
        }

        [Fact]
        public void WithALoggedInUserTheServicePackCheckRefusesAControllerItDoesNotList()
        {
            var controller = RunningController();
            controller.LogIn("admin", "secret");
            var changes = Run(controller, SignedPackage());

            Assert.Equal(ErrorCode.UnCompatibleVersion, changes.Single(e => e.CurrentState == DeviceState.Error).ErrorCode);
            Assert.Empty(controller.Files);
            Assert.DoesNotContain(controller.Commands, c => c.StartsWith("StartFWUpdate"));
        }
    }
}
