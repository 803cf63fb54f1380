using ALDARIO.Combivis.Base.ParameterList.UpDownload;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ALDARIO.Combivis.Base.ParameterList.Tests
{
    /// <summary>The upload/download helper of this test, under the guid the factory asks for.</summary>
    [TypeGuid("{FA4DA890-17ED-40A3-A1F5-9EB7F8CD213D}")]
    public class TestUpDownloadHelper : IUpDownloadHelper
    {
        public void StartUpload(bool lockChannels) { }
        public void StartDownload(bool lockChannels) { }
        public void Abort() { }
    }

    public class UpDownloadHelperFactoryTests
    {
        [Fact]
        public void CreatesTheHelperByItsComponentGuid()
        {
            Assert.IsType<TestUpDownloadHelper>(UpDownloadHelperFactory.CreateUpDownloadHelper());
        }
    }
}
