using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Editor
{
    /// <summary>
    /// Represents a configurator page to get the configuration of a test case
    /// </summary>
    [ReleasedInterface()]
    public interface ITestCaseConfiguratorPage
    {
        /// <summary>
        /// name of the page
        /// </summary>
        string PageName { get; }

        /// <summary>
        /// control to show in the GUI
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// will be called to reload the configuration from the configuration file
        /// </summary>
        void Reload();

        /// <summary>
        /// is called when the GUI wants to close, thus the configurator has to check whether the configuration is valid
        /// </summary>
        /// <param name="stMessage">message to show to the user if the configuration is invalid</param>
        /// <param name="failedControl">the control that is responsible for the failure</param>
        bool SaveAndValidate(out string stMessage, out Control failedControl);

        /// <summary>
        /// Determines whether the given standard command can be executed on this page.
        /// </summary>
        /// <param name="commandGuid">Guid key for the existing <see cref="Command.ElreViaCommands"/> instances.</param>
        [ReleasedAPI("5.2.0.0")]
        bool CanExecuteStandardCommand(Guid commandGuid);

        /// <summary>
        /// Executes the standard action instance result, usually makes local modifications.
        /// </summary>
        /// <param name="commandGuid">Guid key for the existing <see cref="Command.ElreViaCommands"/> instances.</param>
        /// <remarks>
        /// Get the according <see cref="Controls.CustomAction"/> instance, call <see cref="Controls.CustomAction.ExecuteCommand"/>
        /// and set the this dirty flag.
        /// </remarks>
        [ReleasedAPI("5.2.0.0")]
        void ExecuteStandardCommand(Guid commandGuid);
    }
}
