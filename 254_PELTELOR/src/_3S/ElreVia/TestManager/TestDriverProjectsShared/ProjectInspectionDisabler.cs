/*
 * Records the user-level inspection option when constructed, lets callers switch it, and writes
 * the recorded value back on Dispose. The finalizer path writes nothing, so the option is restored
 * only by an explicit Dispose.
 */
using System;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.TestManager.TestDriverProjectsShared
{
	/// <summary>
	/// Switches the project inspection option on or off and restores its initial value when disposed.
	/// </summary>
	internal class ProjectInspectionDisabler : IDisposable
	{
		internal const string Name = "TM_ProjectInspectionDisabler";
		private const string SUB_KEY_INSTALLER_INTEGRATION = "{4F397DD5-A3AE-4C83-9DE3-B622AD6A5403}";
		private const string KEY_INSPECTION_ENABLED = "InspectionEnabled";

		private readonly bool initialValue;

		internal ProjectInspectionDisabler()
		{
			IOptionKey key = SharedAPEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY_INSTALLER_INTEGRATION);
			// A missing value, or one that is not a bool, counts as enabled. Restoring then writes
			// true rather than removing the value.
			initialValue = key.HasValue(KEY_INSPECTION_ENABLED, typeof(bool)) ? (bool)key[KEY_INSPECTION_ENABLED] : true;
		}

		internal void EnableInspection()
		{
			SetOption(true);
		}

		internal void DisableInspection()
		{
			SetOption(false);
		}

		private void SetOption(bool option)
		{
			// Opens the subkey on every write instead of keeping the key from the constructor.
			SharedAPEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY_INSTALLER_INTEGRATION)[KEY_INSPECTION_ENABLED] = option;
		}

		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				SetOption(initialValue);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ProjectInspectionDisabler()
		{
			Dispose(false);
		}
	}
}
