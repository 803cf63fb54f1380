// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>The kinematic of an axis group: the function block it runs and its parameter values.</summary>
    public interface IDiaKinematic
    {
        string FBName { get; }
        List<IDiaParameterValue> Params { get; }
        void AddParameterValue(string stName, uint id, string stValue);
        bool RemoveParameter(string stName);
        bool ContainsParameter(string stName);
    }
}
