/*
 * Reads a per-user Boolean option that turns automatic cross-referencing on, treating it as
 * enabled unless a stored Boolean value says otherwise.
 */
using System;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
	internal abstract class SmartCodingOptionsHelper
	{
        private static readonly String ENABLE_AUTOCROSSREF = "EnableAutoCrossRef";
        // sub key
        private static readonly String SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";

        protected SmartCodingOptionsHelper ()
		{
			// nothing to do
		}

        public static bool EnableAutoCrossRef
        {
            get
            {
                // When no Boolean value is stored under this name, the option counts as enabled.
                if (!OptionKey.HasValue (ENABLE_AUTOCROSSREF, typeof (Boolean)))
                {
                    return true;
                }
                return (Boolean) OptionKey[ENABLE_AUTOCROSSREF];
            }
        }

        private static IOptionKey OptionKey
        {
            get
            {
                // The key is looked up again on every access rather than cached.
                return APEnvironment.OptionStorage.GetRootKey (OptionRoot.UserKey).CreateSubKey (SUB_KEY);
            }
        }
    }
}
