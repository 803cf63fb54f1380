/*
 * Declares a delegate type for a warning callback that receives the IronPython code context, the
 * message, the Python warning category, the file name and the line number, with the file object
 * and source line optional and defaulting to null.
 */
using System.Windows.Forms;
using Microsoft.Scripting;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Engine;
using Microsoft.Scripting.Hosting;
using IronPython.Runtime;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Scripting.Runtime;
using IronPython.Runtime.Types;
using System.ComponentModel.Design.Serialization;

namespace PELTELOR.ElreVia.ScriptEngine
{
  public delegate void ShowWarning(CodeContext context, object message, PythonType category,
  string filename, int lineno, object file = null, string line = null);
}
