/*
 * Checks script source for errors by compiling it with the scripting engine. It returns the
 * message and position of the first error or warning, or an empty string when compilation reports
 * neither.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.TestDriverScripting {
    internal static class ScriptingHelper {

        #region members

        static IScriptEngine2 s_Engine;

        #endregion members

        #region properties

        /// <summary>
        /// The engine is fetched from the system instances on first use and is shared by every
        /// later CheckSyntax call.
        /// </summary>
        public static IScriptEngine2 Engine {
            get {
                if (s_Engine == null)
                    s_Engine = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IScriptEngine2>();

                return s_Engine;
            }
        }

        #endregion properties

        internal static string CheckSyntax(string stCode, out int line, out int col, out bool bWarning) {
            string stWarning = null;
            int warningLine = -1;
            int warningColumn = -1;
            IScriptExecutor2 executor = Engine.CreateScriptExecutor(null);
            try {
                executor.CompileSource(stCode, "TestScript", (sender, e) => {
                    if(e.Severity == Core.Messages.Severity.Warning && string.IsNullOrEmpty(stWarning)){
                        stWarning = e.Message;
                        warningLine = e.StartLine;
                        warningColumn = e.StartColumn;                      
                    }
                 });
            }
            catch (SyntaxErrorException See) {
                line = See.Line;
                col = See.Column;
                bWarning = false;
                // A syntax error takes priority over any warning collected before it, and bWarning
                // is false.
                return See.Message;
            }
            catch (Exception e) {
                // Any other failure has no position, so both line and col are -1.
                line = col = -1;
                bWarning = false;
                return e.Message;
            }
            bWarning = stWarning != null;
            line = warningLine;
            col = warningColumn;
            // With no warning, the result is an empty string and line and col stay -1.
            return stWarning ?? ""; 
        }
    }
}
