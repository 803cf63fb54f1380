using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace FormLayout.Tests
{
    public partial class FormLayoutTests
    {
        /// <summary>The page of the device update step, as the test manager's editor gets it from the devices driver.</summary>
        static IEnumerable<Func<Control>> Forms247()
        {
            yield return () =>
            {
                ITestCaseConfigurator driver = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestCaseConfigurator).FullName)
                    .Select(g => ComponentManager.Singleton.CreateInstance<ITestCaseConfigurator>(g)).Single(c => c.Name == "TestManager.Devices");
                return driver.CreateConfigPages(new TestAction("UpdateDevice", "TestManager.Devices", "UpdateDevice")).Single().Control;
            };
        }
    }
}
