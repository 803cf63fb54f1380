using System;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using Xunit;

namespace PELTELOR.ElreVia.AxisGroupObject.Tests
{
    public class OptionHelperTests
    {
        [Fact]
        public void GetSoftMotionVersion_ReadsTheVersionStoredInTheProjectOptions()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IOptionStorage storage = ComponentManager.Singleton.GetSystemInstance<IOptionStorage>();
            storage.GetRootKey(OptionRoot.Project).CreateSubKey("{ADFBE88D-1C5C-459C-A64E-48BAB890FAA0}")["SoftMotionVersion"] = "4.12.0.0";
            Type helper = Assembly.Load("085_PELTELORElreViaAxisGroupObject").GetType("PELTELOR.ElreVia.AxisGroupObject.OptionHelper");

            object version = helper.GetMethod("GetSoftMotionVersion").Invoke(null, null);

            Assert.Equal(new Version(4, 12, 0, 0), version);
        }
    }
}
