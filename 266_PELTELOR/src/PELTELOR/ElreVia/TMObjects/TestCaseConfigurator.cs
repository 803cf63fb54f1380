/*
 * Entry point for the test manager editor: it reports this driver's name and description. Once the
 * activator check passes, it asks the test case registered for the action's verb for its
 * configuration pages; otherwise it offers none.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.APTestDriverActivator;

using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.TMObjects;


namespace PELTELOR.ElreVia.TMObjects
{
  [TypeGuid("{A51CEAC6-D88E-47d2-BA9D-03B73BEAF8E7}")] // this implements the PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfigurator interface
	public class TestCaseConfigurator : ITestCaseConfigurator
	{
		#region ITestCaseConfigurator Members

		public string Name
		{
			get { return TestDriver.DriverName; }
		}

		public string Description
		{
			get { return Strings.TestDriver_Description; }
		}

		public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
      if (!APActivator.Singleton.CheckForActiveActivator())
        return new ITestCaseConfiguratorPage[0];
      // The verb selects the test case, and the action title is passed along to the lookup.
      return TestDriver
        .TestCaseByVerb(action.Command.Verb, action.Title)
        .CreateConfigPages(action);
		}
		#endregion

	}
}
