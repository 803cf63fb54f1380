using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using Xunit;

namespace ProfinetIO.Tests
{
    [Collection("Program")]
    public class EditorTests
    {
        /// <summary>
        /// The IP parameters of the identification page: the model's address, mask and gateway shown; the user's edits
        /// written back into the model; findings shown at the field they name.
        /// </summary>
        [Fact]
        public void IPParameterControlShowsAndEditsTheIdentificationsAddresses()
        {
            var model = new IdentificationModel { IPAddress = new byte[] { 192, 168, 0, 10 }, SubnetMask = new byte[] { 255, 255, 255, 0 }, DefaultGateway = new byte[] { 192, 168, 0, 1 } };
            using (var control = new IPParameterControl())
            {
                control.Init(model);
                control.DisplayModelValues();
                IPAddressControl address = Host.FindAll<IPAddressControl>(control).Single(c => c.Name == "_ipAdrCtrlAddress");
                IPAddressControl gateway = Host.FindAll<IPAddressControl>(control).Single(c => c.Name == "_ipAdrCtrlGateway");

                Assert.Equal(new byte[] { 192, 168, 0, 10 }, address.AddressBytes);
                Assert.Equal(new byte[] { 192, 168, 0, 1 }, gateway.AddressBytes);

                address.AddressBytes = new byte[] { 192, 168, 0, 11 };
                Assert.Equal(new byte[] { 192, 168, 0, 11 }, model.IPAddress);

                Assert.Same(address, control.GetControl(ValidationPos.Address));
                Assert.Same(gateway, control.GetControl(ValidationPos.DefaultGateway));
                Assert.Null(control.GetControl(ValidationPos.StationName));
                Assert.False(control.TrySelect((long)ValidationPos.StationName, 0));
            }
        }
    }
}
