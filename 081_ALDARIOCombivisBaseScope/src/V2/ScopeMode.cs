/*
 * Scope mode, online or offline, with fixed values 0 and 1.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.Scope.V2
{
    [TypeGuid("{0DBB4E9C-189E-4CB7-AD92-C1C563BA0C9A}")]
    public enum ScopeMode
    {
        Online = 0,
        Offline = 1,
    }
}
