/*
 * Temporarily overrides the user-level "InspectionEnabled" option and puts it back on dispose. The
 * constructor records the current value, EnableInspection and DisableInspection write true or
 * false, and Dispose writes the recorded value back. Create the instance before changing the
 * option so the right value is captured.
 */
using PELTELOR.ElreVia.Core.Options;
using System;

namespace PELTELOR.ElreVia.TestManager.TestDriverProjectsShared
{
    internal class ProjectInspectionDisabler : IDisposable
    {
        internal const string Name = "TM_ProjectInspectionDisabler";

        private const string SUB_KEY_INSTALLER_INTEGRATION = "{4F397DD5-A3AE-4C83-9DE3-B622AD6A5403}";
        private const string KEY_INSPECTION_ENABLED        = "InspectionEnabled";

        private readonly bool initialValue;
        internal ProjectInspectionDisabler()
        {
            var rootKey = SharedAPEnvironment.OptionStorage.GetRootKey(OptionRoot.User);
            var subKey = rootKey.CreateSubKey(SUB_KEY_INSTALLER_INTEGRATION);
            // A missing value, or one not stored as bool, counts as true. So if nothing was stored
            // beforehand, Dispose writes true rather than leaving the option absent.
            initialValue = subKey.HasValue(KEY_INSPECTION_ENABLED, typeof(bool)) ? (bool)subKey[KEY_INSPECTION_ENABLED] : true;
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
            var rootKey = SharedAPEnvironment.OptionStorage.GetRootKey(OptionRoot.User);
            var subKey = rootKey.CreateSubKey(SUB_KEY_INSTALLER_INTEGRATION);
            // The root and subkey are looked up again on every write instead of being cached from
            // the constructor.
            subKey[KEY_INSPECTION_ENABLED] = option;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The value is restored only on the explicit Dispose path. If the object is merely
                // finalized, the last value set stays in storage.
                SetOption(initialValue);
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ProjectInspectionDisabler()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }
    }
}
