/*
 * Declares string constants that name configuration keys; each key is the constant's string value,
 * so renaming a constant leaves the key unchanged.
 */
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.TestDriverProjects
{
	internal static class TestActionBase
	{
		#region Constants

		/// <summary>
		/// The key text here is shorter than the constant name, so searches must use the value.
		/// </summary>
		public const string CFG_FAIL_IF_NO_PRIMARY_PROJECT = "FailNoProject";
		public const string CFG_FILE_NAME = "FileName";
		public const string CFG_APPDEVICE_NAME = "DeviceName";
		public const string CFG_APPLICATION_NAME = "AppName";
		public const string CFG_PROJECTPATH = "PathToProject";

		#endregion
	}
}
