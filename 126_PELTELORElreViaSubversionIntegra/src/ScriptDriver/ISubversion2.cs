/*
 * Adds checkout overloads that take a trailing as_library flag, pairing a string or Uri URL with
 * no revision, a numeric revision or a DateTime revision. The six ISubversion checkout methods
 * without as_library are still inherited, so each call shape has two forms and the presence of
 * as_library picks between them.
 */
#pragma warning disable 1591
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using Path = System.IO.Path;

#region Interfaces

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	[ReleasedInterface]
	public interface ISubversion2 : ISubversion
	{
		/// <summary>
		/// The Optional and DefaultParameterValue attributes carry the defaults (true for
		/// as_primary_project, false for omit_externals), because C# rejects "= value" defaults
		/// before the required as_library. A C# caller can skip them only by passing as_library as
		/// a named argument.
		/// </summary>
		IExtendedObject<IScriptProject> checkout(string url, string project_path, string project_name, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool as_primary_project, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(false)] bool omit_externals, bool as_library);
		IExtendedObject<IScriptProject> checkout(System.Uri url, string project_path, string project_name, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool as_primary_project, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(false)] bool omit_externals, bool as_library);
		/// <summary>
		/// The long revision selects a numbered revision; otherwise the parameters match the
		/// overload above.
		/// </summary>
		IExtendedObject<IScriptProject> checkout(string url, string project_path, string project_name, long revision, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool as_primary_project, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(false)] bool omit_externals, bool as_library);
		IExtendedObject<IScriptProject> checkout(System.Uri url, string project_path, string project_name, long revision, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool as_primary_project, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(false)] bool omit_externals, bool as_library);
		/// <summary>
		/// The DateTime overloads select the revision by time rather than by number.
		/// </summary>
		IExtendedObject<IScriptProject> checkout(string url, string project_path, string project_name, DateTime revision, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool as_primary_project, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(false)] bool omit_externals, bool as_library);
		IExtendedObject<IScriptProject> checkout(System.Uri url, string project_path, string project_name, DateTime revision, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(true)] bool as_primary_project, [System.Runtime.InteropServices.Optional, System.Runtime.InteropServices.DefaultParameterValue(false)] bool omit_externals, bool as_library);
	}
}

#endregion
