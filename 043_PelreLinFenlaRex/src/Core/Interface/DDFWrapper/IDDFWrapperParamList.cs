/*
 * Parameters of a wrapper, which can be enumerated as a whole or looked up one at a time by name.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Interface.DDFWrapper
{
    public interface IDDFWrapperParamList
    {
        IEnumerable<IDDFWrapperParameter> ParameterList { get; }

        IDDFWrapperParameter GetParameter(string name);
    }
}
