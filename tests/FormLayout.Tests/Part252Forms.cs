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
        /// <summary>The pages of the steps that add and move objects, as the test manager's editor gets them from the objects
        /// driver (the script counts the move page's table with the add page, the two share a file).</summary>
        static IEnumerable<Func<Control>> Forms252()
        {
            foreach (string stVerb in new[] { "AddNewObject", "MoveObjects" })
                yield return () =>
                {
                    ITestCaseConfigurator driver = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestCaseConfigurator).FullName)
                        .Select(g => ComponentManager.Singleton.CreateInstance<ITestCaseConfigurator>(g)).Single(c => c.Name == "TestManager.Objects");
                    return driver.CreateConfigPages(new TestAction(stVerb, "TestManager.Objects", stVerb)).Single().Control;
                };
        }
    }
}
