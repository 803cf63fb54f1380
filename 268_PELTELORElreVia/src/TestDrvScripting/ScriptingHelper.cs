namespace PELTELOR.ElreVia.TestDrvScripting
{
	using System;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;
	using PELTELOR.ElreVia.ScriptEngine;
	using PELTELOR.ElreVia.Views;
	using PELTELOR.ElreVia.OptionStorage;
	using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Offers necessary handlers to execute test actions
    /// </summary>
    internal class ScriptingHelper
    {
        internal static ITestDataAccess CreateDataWrapper(ITestAction action)
        {
            ITestDataAccess data = APEnvironment.CreateTestDataAccess();
            data.TestAction = action;
            return data;
        }

        /// <summary>
        /// Checks the given iron python code. 
        /// </summary>
        /// <param name="line">The line of the first syntax error</param>
        /// <param name="col">The col of the first syntax error</param>
        /// <returns>Compilation error, first warning or an empty string if nothing was detected</returns>
        internal static string CheckSyntax(string stCode, out int line, out int col, out bool bWarning)
        {
            string stWarning = null;
            int warningLine = -1;
            int warningColumn = -1;

            // The null argument here is only passed through; no script runs, the code is just
            // compiled.
            IScriptExecutor2 python = APEnvironment.ScriptEngine.CreateScriptExecutor(null);

            try
            {
                python.CompileSource(stCode, "TestScript", (sender, e)=>
                {
                    // python gives the first warning last, so only store the first warning
                    if (e.Severity == PELTELOR.ElreVia.Core.Messages.Severity.Warning && string.IsNullOrEmpty(stWarning))
                    {
                        stWarning = e.Message;
                        warningLine = e.StartLine;
                        warningColumn = e.StartColumn;
                    }
                });
            }
            catch (SyntaxErrorException ex)
            {
                // Only the first syntax error is reported; warnings already collected are dropped.
                line = ex.Line;
                col = ex.Column;
                bWarning = false;
                return ex.Message;
            }
            catch (Exception ex)
            {
                // Non-syntax failures have no position, so line and column are both -1.
                line = col = -1;
                bWarning = false;
                return ex.Message;
            }

            // With no warning the result is "" at line and column -1, and bWarning is false.
            bWarning = stWarning != null;
            line = warningLine;
            col = warningColumn;
            return stWarning ?? "";
        }
    }
}
