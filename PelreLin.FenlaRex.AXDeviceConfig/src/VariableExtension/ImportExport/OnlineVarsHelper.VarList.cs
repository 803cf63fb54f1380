// Written for this build: the missing piece of 034's partial OnlineVarsHelper: the variables of the declaration in the
// active editor with their watch references. Simple variables are watched by name; structures and arrays are split into
// their members (the returned map lists each one's members); a persistent list gives its referenced variables instead.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.ImportExport
{
    internal static partial class OnlineVarsHelper
    {
        public static Dictionary<string, List<VarDeclaration>> GetVarListAndRef(Queue<IVarRef> varRefs)
        {
            var complexVarMap = new Dictionary<string, List<VarDeclaration>>(StringComparer.OrdinalIgnoreCase);
            if (Utilities.IsPersistentVars())
            {
                GetPersistentVarsAndRef(varRefs);
                return complexVarMap;
            }

            var editorView = SystemInstances.Engine.Frame?.ActiveView as IEditorView;
            if (editorView?.Editor == null)
            {
                return complexVarMap;
            }
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);
            ISignature signature = APEnvironment.LanguageModelMgr.FindSignature(mos.ObjectGuid, out IPreCompileContext pcc);
            if (signature == null || pcc == null)
            {
                return complexVarMap;
            }

            var complexVars = new List<ComplexVar>();
            var simpleVarNames = new List<string>();
            foreach (IVariable variable in signature.All)
            {
                if (variable.Type is IPointerType || variable.Type is IReferenceType || !IsValidType(variable))
                {
                    continue;
                }
                if (IsComplexType(variable.Type, pcc, mos.ObjectGuid))
                {
                    var infos = pcc.GetIdentifierInfo(mos.ObjectGuid, variable.OrgName);
                    if (infos == null || infos.Length != 1)
                    {
                        continue;
                    }
                    complexVars.Add(new ComplexVar
                    {
                        rootName = variable.OrgName,
                        isArray = variable.Type is IArrayType,
                        children = ParseComplexVar(infos[0], null, pcc, mos.ObjectGuid)
                    });
                }
                else
                {
                    simpleVarNames.Add(variable.OrgName);
                }
            }

            GetSimpleVarRef(simpleVarNames, mos.Name, Utilities.AppGuid, varRefs);
            foreach (var item in GetComplexVarRef(complexVars, mos.Name, Utilities.AppGuid, mos.ObjectGuid, varRefs))
            {
                complexVarMap[item.Key] = item.Value;
            }
            return complexVarMap;
        }
    }
}
