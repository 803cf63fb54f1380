/*
 * Trigger edge choices: any edge, rising edge, falling edge, or an exact value.
 */
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.Scope.V2
{
    [TypeGuid("{6E0BC2ED-5DCC-4B45-8CAD-FDC518BB48F1}")]
    public enum EdgeMode
    {
        AnyEdge,
        RisingEdge,
        FallingEdge,
        ExactValue
    }
}
