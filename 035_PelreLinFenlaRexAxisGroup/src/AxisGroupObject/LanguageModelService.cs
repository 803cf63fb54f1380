/*
 * Supplies language-model building blocks. It creates an empty model for a project, wraps
 * interface and body text into a POU, wraps declaration text into a global variable list, and
 * formats one parameter assignment for a structure initializer. The service keeps no state: each
 * method uses only the builder and arguments it is given.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using _ISequenceStatement = PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupObject
{
  [TypeGuid("{9AAE4F18-BDCF-46A1-A424-3DA8377660C3}")]
  public class LanguageModelService : PelreLin.FenlaRex.AxisGroup.Itf.IDiaLanguageModelService
  {
    public ILanguageModel CreateLanguageModel(ILanguageModelBuilder3 lmBuilder, int nProj, Guid gdApp, Guid gdId)
    {
      string stLibraryId = string.Empty;

      PELTELOR.ElreVia.Core.IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProj);
      // Library projects pass their project id. Otherwise the library id stays empty.
      if (project.Library)
        stLibraryId = project.Id;

      // gdId is passed for both guid arguments after the application guid.
      return lmBuilder.CreateLanguageModel(gdApp, gdId, gdId, stLibraryId);
    }

    /// <summary>
    /// Variablenzuweisung im Strukturinitialisierer
    /// </summary>
    /// <param name="part">Teil der Achsgruppenposition.</param>
    /// <param name="parameterValue">Zuzuweisender Parameterwert.</param>
    public string ParamInitCode(PelreLin.FenlaRex.AxisGroup.Itf.AxisGroupPositionPart part, PelreLin.FenlaRex.AxisGroup.Itf.IDiaParameterValue parameterValue)
    {
      StringBuilder sb = new StringBuilder();
      AxisGroupPosition position = new AxisGroupPosition(part, parameterValue.Id, 0);
      sb.AppendFormat("{0}{1}:= {0}{2}", Pragma.Pos(position.PositionLM), parameterValue.Name, parameterValue.Value);
      return sb.ToString();
    }

    public ILMPOU CreatePOU(ILanguageModelBuilder3 lmBuilder, bool allowImplicit, string stPOUName, Guid pouGuid, string stInterface, string stBody)
    {
      ILMPOU retVal = lmBuilder.CreatePou(stPOUName, pouGuid);

      // Empty or null interface or body text leaves that part unset on the returned POU.
      if (!string.IsNullOrEmpty(stInterface))
        retVal.Interface = lmBuilder.ParseInterfaceSnippet(stInterface, allowImplicit);
      
      if (!string.IsNullOrEmpty(stBody))
        retVal.Body = (_ISequenceStatement) lmBuilder.ParseSTSnippet(stBody);

      return retVal;
    }

    public ILMGlobVarlist CreateGVL(ILanguageModelBuilder3 lmBuilder, bool allowImplicit, string gvlName, Guid gvlGuid, string gvlInterface, Guid objGuid)
    {
      ILMGlobVarlist retVal = lmBuilder.CreateGlobVarlist(gvlName, gvlGuid);
      // ObjectGuid is set only when declarations are given. Empty text returns a bare list without
      // an object guid.
      if (!string.IsNullOrEmpty(gvlInterface))
      {
        retVal.Interface = lmBuilder.ParseInterfaceSnippet(gvlInterface, allowImplicit);
        retVal.ObjectGuid = objGuid;
      }
      return retVal;
      
    }

  }
}
