/*
 * On load, the driver registers one static ScriptTestHelper with each script executor under the
 * name "testhelper", so every script shares that same helper.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.TestDrvScripting
{
    [TypeGuid("{4825E1B1-A162-4DD3-9426-44DD6E6CF861}")]
    public class TestManagerScriptDriver : IScriptDriver
    {
        private static readonly ScriptTestHelper SCRIPT_TEST_HELPER = new ScriptTestHelper();

        public void OnDriverLoad(IScriptExecutor executor)
        {
            executor.ProvideObjectForScript("testhelper", SCRIPT_TEST_HELPER);
        }
    }
}
