// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PelreLin.FenlaRex.AxisGroup.AXKinematics;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>The kinematic of the axis groups of a controller family: creates the kinematic and its language model.</summary>
    public interface IDiaKinematicProvider
    {
        bool Match(int projectHandle, Guid objectGuid);
        IDiaKinematic CreateKinematic(IDiaAxisGroupObject ag);
        ILMPOU CreatePOU(ILanguageModelBuilder3 lmBuilder, IDiaAxisGroupObject ag);
        ILMGlobVarlist CreateGVL(ILanguageModelBuilder3 lmBuilder, IDiaAxisGroupObject ag, Guid gvlGuid);
        ILMGlobVarlist CreateErrorGVL(ILanguageModelBuilder3 lmBuilder, IDiaAxisGroupObject ag, Guid gvlGuid);
        BusTask DetermineBusTask(IDiaAxisGroupObject ag);
    }
}
