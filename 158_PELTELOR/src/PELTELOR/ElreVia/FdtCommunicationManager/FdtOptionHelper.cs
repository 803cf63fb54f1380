/*
 * Reads the user-level VerboseMode flag from option storage, under the subkey named by FDT_KEY.
 */
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    internal abstract class FdtOptionHelper
    {
        internal static readonly string FDT_KEY = @"{C1C52F1C-FD9D-40cd-8E62-D1512B6171C7}";
        private static readonly string VERBOSE_MODE = "VerboseMode";

        protected FdtOptionHelper()
        {
        }

        internal static bool VerboseMode
        {
            get
            {
                // Returns false when the value is missing or is not a bool. The HasValue check
                // guards the cast.
                return OptionKeyUser.HasValue(VERBOSE_MODE, typeof(bool)) && (bool)OptionKeyUser[VERBOSE_MODE];
            }
        }

        private static IOptionKey OptionKeyUser
        {
            get
            { 
                // The key is fetched again on every read, so changes in storage are seen without
                // caching.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(FDT_KEY);
            }
        }
    }
}
