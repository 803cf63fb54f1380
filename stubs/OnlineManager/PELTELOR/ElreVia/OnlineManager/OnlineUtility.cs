// Stand-in half of the host's online manager plug-in (type OnlineUtility): compiled into part 084 beside its
// user management files, a plain replacement so the part compiles and runs; not the real host.
using ELREVIA.Online.Services;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>Results of the online services.</summary>
    internal static class OnlineUtility
    {
        /// <summary>Throws for every result but NoError.</summary>
        public static void ThrowResultException(ERROR error)
        {
            if (error != ERROR.NoError)
                throw new OnlineManagerException(string.Format(Strings.ErrOnlineResult, error, (ushort)error));
        }
    }
}
