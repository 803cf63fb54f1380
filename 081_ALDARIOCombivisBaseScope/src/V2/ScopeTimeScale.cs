/*
 * Time units for the scope time scale, from nanoseconds to days, numbered 0 through 6.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.Scope.V2
{
    [TypeGuid("{2FBD218B-E9E6-4F16-8932-28E238BA7EF4}")]
    public enum ScopeTimeScale
    {
        ns = 0,
        us = 1,
        ms = 2,
        s = 3,
        min = 4,
        h = 5,
        d = 6
    }
}
