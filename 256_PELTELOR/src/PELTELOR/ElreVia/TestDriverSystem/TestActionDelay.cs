using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System.Windows.Forms;
using System.Threading;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    /// <summary>
    /// Stops execution e.g. to let a plc being restarted.
    /// </summary>
    class TestActionDelay : TestActionBase
    {
        /// <summary>
        /// Verb of this action's description.
        /// </summary>
        public const string VERB = "Delay";

        /// <summary>
        /// Configuration key for "delay time" entry.
        /// </summary>
        public const string CFG_DELAY_TIME = "DelayTime";

        private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[] 
        {
            Factories.ConfigEntry.CreateDescription(CFG_DELAY_TIME, Strings.Description_CFG_DELAY_TIME)   
        };

        /// <summary>
        /// Gets configuration entries.
        /// </summary>
        public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
        {
            get { return _configDescriptions; }
        }

        /// <summary>
        /// Returns the configuration page(s).
        /// </summary>
        /// <param name="action">Action to configure.</param>
        /// <returns>configuration page(s)</returns>
        public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            return new ITestCaseConfiguratorPage[] { new ConfigPages.DelayPage(action) };
        }

        /// <summary>
        /// Executes the test action.
        /// </summary>
        /// <param name="action">The test action to execute.</param>
        /// <param name="inputArgs">Input arguments.</param>
        /// <param name="outputArgs">Output arguments.</param>
        /// <param name="context">Current execution context of running test case.</param>
        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            // The value is read as milliseconds; the helper's two flags are not shown here, so the
            // range it accepts is set by the helper.
            int delayTime = Helpers.Configuration.GetIntParameterValue(action, CFG_DELAY_TIME, true, false, inputArgs);
            DateTime startTime = DateTime.Now;
            // Example: a configured 2500 gives a TimeSpan of 2.5 seconds.
            TimeSpan delay = new TimeSpan(0, 0, 0, 0, delayTime);
            // Do not use Apartment.Sleep() because timer repeat is ignored till sleeping ends.
            while (delay > new TimeSpan(DateTime.Now.Ticks - startTime.Ticks))
            {
                // The wait is measured against the wall clock, so a clock change during the wait
                // makes it shorter or longer than configured.
                Application.DoEvents();  // prevents blocking of ElreVia visual feedback
                // Pumping messages while waiting lets timers and the user interface keep running;
                // a single long sleep would freeze both until the delay ends.
                Thread.Sleep(1);  // reduces CPU load
            }
        }

        /// <summary>
        /// Validates the action.
        /// </summary>
        /// <returns>List of occurred messages (never null).</returns>
        public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 helper = Helpers.Configuration as ITestConfigurationHelper2;
            List<IMessage> result = new List<IMessage>();
            IConfigurationMessage message;
            // Execute reads the delay with the flags true, false while validation passes true,
            // true, so the two checks may accept different ranges.
            if (!helper.ValidateIntParameterValue(action, CFG_DELAY_TIME, true, true, out message))
                result.Add(message);
            return result;
        }
    }
}
