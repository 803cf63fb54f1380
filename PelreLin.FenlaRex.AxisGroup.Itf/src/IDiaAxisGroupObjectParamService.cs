// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>Reads and writes the parameters of one axis group object for its editor.</summary>
    public interface IDiaAxisGroupObjectParamService
    {
        int ProjectHandle { get; }
        string GetAxisParaValue(string stName);
        string GetKineParaValue(string stName);
        string GetRampTypeValue();
        void UpdateTask(string stTask, Guid busTaskGuid);
        void UpdateParameter(string name, uint id, string value);
        IDiaAxisGroupObject GetAxisGroupObject(bool bToModify = false);
        void Release(bool bCommit, IEditor editor);
        void Reload();
    }
}
