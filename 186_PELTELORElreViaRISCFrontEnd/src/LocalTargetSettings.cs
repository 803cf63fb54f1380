/*
 * Exposes two code-generator target settings as static properties; each getter looks its setting
 * up by key from the environment's target settings provider on every access, with nothing cached.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
    [TypeGuid("{BAF3E184-F425-4801-A859-428AF26F5463}")]
    class LocalTargetSettings : ITargetSettingsUser
	{
		static internal IRegisteredTargetSetting BackendGuid
        {
			get 
            { 
                // The doubled backslash escapes to a single one, so the lookup key is
                // codegenerator\backend-guid.
                return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\backend-guid");
            }
        }
		
		static internal IRegisteredTargetSetting BreakpointMarkAfterExternalCall
        {
			get 
            { 
                return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_BREAKPOINT_MARK_AFTER_EXTERNAL_CALL);
            }
        }
    }
}
