/*
 * Yes-or-no test on a System.Version, used here as the compiler version blacklist.
 */
using System;

namespace ALDARIO.Combivis.Base.Customizing
{
    public interface IVersionFilter
    {
        bool MatchesVersion(Version version);
    }
}
