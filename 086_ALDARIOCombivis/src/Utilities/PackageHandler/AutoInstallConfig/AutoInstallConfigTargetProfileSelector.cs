/*
 * Classifies target profile names by case-sensitive substring and by list membership, and every
 * method rejects a null name. Full and base version are mutually exclusive, because they differ
 * only in whether "studio" is present. A name without "COMBIVIS" is neither. IsAnyProfile accepts
 * every non-null name.
 */
using System;
using System.Collections.Generic;

namespace ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig
{
    public class AutoInstallConfigTargetProfileSelector
    {
        public bool IsFullVersionProfile(string profileName)
        {
            if (profileName == null) throw new ArgumentNullException("profileName");

            return profileName.Contains("COMBIVIS") && profileName.Contains("studio");
        }

        public bool IsBaseVersionProfile(string profileName)
        {
            if (profileName == null) throw new ArgumentNullException("profileName");

            return profileName.Contains("COMBIVIS") && !profileName.Contains("studio");
        }

        /// <summary>
        /// A name is custom only if the given list contains it; a null list throws.
        /// </summary>
        public bool IsCustomProfile(string profileName, IList<string> customProfileNames)
        {
            if (profileName == null) throw new ArgumentNullException("profileName");
            if (customProfileNames == null) throw new ArgumentNullException("customProfileNames");

            return customProfileNames.Contains(profileName);
        }

        public bool IsAnyProfile(string profileName)
        {
            if (profileName == null) throw new ArgumentNullException("profileName");

            return true;
        }
    }
}
