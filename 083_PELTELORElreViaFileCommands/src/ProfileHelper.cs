/*
 * Looks up a profile by name in three sources in turn: the main profile list, the informational
 * profile list, then a lazily created custom informational profile service.
 */
using System;

namespace PELTELOR.ElreVia.FileCommands
{
    internal class ProfileHelper
    {
        internal static PELTELOR.ElreVia.Core.Components.Profile GetProfile(string stProfileName)
        {
            PELTELOR.ElreVia.Core.Components.Profile profile = null;
            // Only an exception moves the lookup to the next source; a null returned here is
            // passed back as is.
            try { profile = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.ProfileList.GetProfile(stProfileName); }
            catch (Exception ex)
            {
                try { profile = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.InformationalProfileList.GetProfile(stProfileName); }
                catch (Exception ex2)
                {
                    // Errors from this last source are swallowed, so the method returns null.
                    try { profile = CustomInformationalProfileService.GetProfile(stProfileName); }
                    catch (Exception ex3) { }
                }
            }
            return profile;
        }
        /// <summary>
        /// The service is created on first access to the property, not when the class loads.
        /// </summary>
        static Lazy<ObjectManagerUtilities.ICustomInformationalProfileService> cips = new Lazy<ObjectManagerUtilities.ICustomInformationalProfileService>(() => APEnvironment.CreateCustomInformationalProfileService());
        public static ObjectManagerUtilities.ICustomInformationalProfileService CustomInformationalProfileService { get { return cips.Value; } }
    }
}
