// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>Builds the language model pieces of axis groups (POUs, global variable lists, parameter initialisation).</summary>
    public interface IDiaLanguageModelService
    {
        ILanguageModel CreateLanguageModel(ILanguageModelBuilder3 lmBuilder, int nProj, Guid gdApp, Guid gdId);
        string ParamInitCode(AxisGroupPositionPart part, IDiaParameterValue parameterValue);
        ILMPOU CreatePOU(ILanguageModelBuilder3 lmBuilder, bool allowImplicit, string stPOUName, Guid pouGuid, string stInterface, string stBody);
        ILMGlobVarlist CreateGVL(ILanguageModelBuilder3 lmBuilder, bool allowImplicit, string gvlName, Guid gvlGuid, string gvlInterface, Guid objGuid);
    }
}
