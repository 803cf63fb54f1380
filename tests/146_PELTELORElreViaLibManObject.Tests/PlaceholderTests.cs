using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using Xunit;

namespace LibManObject.Tests
{
    public class PlaceholderTests
    {
        static UnboundPlaceholderService Service => (UnboundPlaceholderService)ComponentManager.Singleton.GetSystemInstance<IUnboundPlaceholderService>();

        /// <summary>The candidates for an unbound placeholder are the installed libraries that declare it, each by its newest version.</summary>
        [Fact]
        public void CandidatesForAPlaceholder_AreTheNewestLibrariesDeclaringIt()
        {
            Host.Install(Host.MakeLibrary("Axis", "1.0.0.0", "Acme", values: info => info.PutValue("Placeholder", "AxisPh")));
            Host.Install(Host.MakeLibrary("Axis", "1.2.0.0", "Acme", values: info => info.PutValue("Placeholder", "AxisPh")));
            Host.Install(Host.MakeLibrary("AxisLite", "0.9.0.0", "Other", values: info => info.PutValue("Placeholder", "AxisPh")));
            Host.Install(Host.MakeLibrary("Unrelated", "5.0.0.0", "Acme"));

            Assert.Equal(new[] { "Axis, 1.2.0.0 (Acme)", "AxisLite, 0.9.0.0 (Other)" }, Service.FindNewestCandidatesForPlaceholderUsingNameOnly("AxisPh").ToArray());
            Assert.Empty(Service.FindNewestCandidatesForPlaceholderUsingNameOnly("NoSuchPlaceholder"));
        }
    }
}
