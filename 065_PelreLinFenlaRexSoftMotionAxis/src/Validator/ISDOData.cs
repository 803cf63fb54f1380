/*
 * Holds one SDO entry under validation: index, subindex, name, string values, its check-case
 * config, and whether its common cases passed.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.SoftMotionAxis.Validator
{
    public interface ISDOData
    {
        ushort Index { get; set; }
        byte SubIndex { get; set; }
        string SDOName { get; set; }
        IList<string> ValueList { get; }
        ICheckPointConfig SDOConfig { get; set; }
        bool CommonCasePassed { get; set; }
    }
}
