using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.RedundancyObject;
using Xunit;

namespace Redundancy.Tests
{
    /// <summary>The rules the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void MemoryAllocationCallback_KeepsTheDefault_ForAnUnregisteredObject_AndOnceTheLibraryIsAPlaceholder()
        {
            using (var host = new Host())
            {
                Guid area = host.Pou("GVL_Sync");
                Guid unregistered = host.Pou("GVL_Other");
                Guid redundancy = JobTests.AddRedundancyObject(host, "RedundancyLib", area);
                var callback = ComponentManager.Singleton.CreateInstance<IMemoryAllocationCallback>(new Guid("{06AEDF43-5D0B-4D83-9B43-BEEC766E4CC4}"));
                ICompileContext6 context = JobTests.CompileContext(host);

                Assert.Equal(DataSegmentFlags.None, callback.GetDataSegmentFlagForGVLSubsequent(new SignatureDouble(area), context, DataSegmentFlags.None));
                var mo = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToModify(host.Project, redundancy);
                ((IRedundancyObject)mo.Object).LibraryName = "Redundancy, 1.0.0.0 (Vendor)";
                PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.SetObject(mo, true);
                Assert.Equal(DataSegmentFlags.None, callback.GetDataSegmentFlagForGVLSubsequent(new SignatureDouble(unregistered), context, DataSegmentFlags.None));
                Assert.Equal(DataSegmentFlags.Retain, callback.GetDataSegmentFlagForGVLSubsequent(new SignatureDouble(area), context, DataSegmentFlags.None));
            }
        }

        [Fact]
        public void Settings_SwapCommunication_ExchangesTheAddressesOfTheTwoControllers()
        {
            var settings = ComponentManager.Singleton.CreateInstance<IRedundancySettings6>(new Guid("{5CD2E929-F4BB-4fa9-9BFC-EE91103AD3A0}"));
            settings.IpAddressPlc1FirstLink = "plc-a.local";
            settings.IpAddressPlc2FirstLink = "plc-b.local";
            settings.SwapCommunicationSettings();
            Assert.Equal("plc-b.local", settings.IpAddressPlc1FirstLink);
            Assert.Equal("plc-a.local", settings.IpAddressPlc2FirstLink);
        }
    }
}
