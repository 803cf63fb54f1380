using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.Tests
{
    public class LoadOptionPatchTests
    {
        [Fact]
        public void CorruptOptionsFile_DoesNotStopLoading_AfterAllSystemInstancesAreReady()
        {
            PatchHub.Raise(EventId.AllSystemInstancesAvailable);
            var corrupt = new MemoryStream(Encoding.UTF8.GetBytes("<Options><Value Name=\"Size\">1"));

            new PELTELOR.ElreVia.OptionStorage.OptionStorage().Load(OptionRoot.User, corrupt);

            Assert.Null(SystemInstances.OptionStorage.GetRootKey(OptionRoot.User)["Size"]);
        }
    }
}
