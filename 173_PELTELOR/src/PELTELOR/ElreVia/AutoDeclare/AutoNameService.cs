/*
 * Proposes an instance name: the declared type's name plus an underscore and the lowest index not
 * yet used. It gathers the variables visible to the object, takes numeric suffixes from names
 * starting with the type name, and picks the first gap. With no signature found, the proposal is
 * stBoxType followed by "_0". Exceptions are swallowed, and the name built so far is returned.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Collections;

namespace PELTELOR.ElreVia.AutoDeclare
{
    public class AutoNameService : IAutoNameService
    {
        /// <summary>
        /// Example: with type TON and existing TON_0, TON_1 and TON_3, the indices sort to 0, 1, 3.
        /// The count rises to 2 and stops at 3, giving "TON_2".
        /// </summary>
        public string GetNameProposal(int nProjectHandle, Guid objectGuid, string stBoxType)
        {
            int nExpectedCount = 0;
            string nameProposal = stBoxType;
            try
            {
                IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                Guid applicationGuid = Common.GetAncestorApplicationGuid(objStub);
                if (applicationGuid == Guid.Empty)
                    applicationGuid = Common.GetAncestorPlcLogicGuid(objStub);

                IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(applicationGuid);

                // global variable lists of the context:
                ISignature[] gvls = pcc.GVLSignatures;

                ISignature boxSignature = pcc.GetSignature(objectGuid);
                if (boxSignature != null)
                {
                    ISignature declSignature = null;

                    //NOTES: we don't have the guid to find the signature in pcc. 
                    //       we have to find among all pccs if the type is a standard type, but it requires the name be unique, therefor causes a naming conflice with impicitly declared variables
                    ISignature[] sigs = APEnvironment.LanguageModelMgr.FindSignaturesByName(nProjectHandle, Guid.Empty, objectGuid, stBoxType);
                    if (sigs != null && sigs.Length > 0)
                    {
                        declSignature = sigs[0];
                        // For an action or method, the enclosing POU's signature is used instead.
                        // This also replaces pcc with that POU's precompile context, which the
                        // later lookups use.
                        if (declSignature.POUType == Operator.Action || declSignature.POUType == Operator.Method)
                        {
                            declSignature = APEnvironment.LanguageModelMgr.FindSignature(declSignature.ParentObjectGuid, out pcc);
                        }
                        nameProposal = declSignature.OrgName;// type name of the existing instance

                        // check existing variables, if variables of the same name prefix exist, pick the maximal index
                        LList<int> indices = new LList<int>();

                        LList<IVariable> varList = new LList<IVariable>();

                        if (boxSignature is ISignature2)
                        {
                            varList.AddRange(APEnvironment.LanguageModelMgr.GetAllVariables(boxSignature as ISignature2));
                        }

                        // check variables from global constants
                        if (boxSignature.ParentObjectGuid != Guid.Empty)
                        {
                            IPreCompileContext constPcc;
                            // Variables of the parent object's signature are added too, when one
                            // is found.
                            ISignature gvlSignature = APEnvironment.LanguageModelMgr.FindSignature(boxSignature.ParentObjectGuid, out constPcc);
                            if (gvlSignature != null)
                            {
                                varList.AddRange(gvlSignature.All);
                            }
                        }

                        // The box signature's own variables are used only when neither source
                        // above added any.
                        ProcessVariables(varList == null || varList.Count == 0 ? boxSignature.All : varList.ToArray(), objectGuid, pcc, declSignature, indices);

                        // also check the variables of the global objects:
                        if (gvls != null)
                        {
                            foreach (ISignature gvl in gvls)
                            {
                                ProcessVariables(gvl.All, objectGuid, pcc, declSignature, indices);
                            }
                        }

                        // find the first free index
                        indices.Sort();
                        // Because the indices are sorted, the count moves past each consecutive
                        // used value and stops at the first gap; repeated values are skipped.
                        foreach (int i in indices)
                        {
                            if (i > nExpectedCount)
                                break;
                            else if (i == nExpectedCount)
                                nExpectedCount++;
                        }
                    }
                }
            }
            catch { }

            return nameProposal + "_" + nExpectedCount;
        }

        /// <summary>
        /// Adds to indices the number after the type name, with leading underscores stripped, for
        /// each variable whose name starts with boxSignature's name ignoring case. Example:
        /// "ton__12" with type TON adds 12, while "TONX" adds nothing.
        /// </summary>
        private void ProcessVariables(IVariable[] vars, Guid objectGuid, IPreCompileContext pcc, ISignature boxSignature, IList<int> indices)
        {
            string typeName = boxSignature.Name;

            foreach (IVariable var in vars)
            {
                IIdentifierInfo[] types = pcc.GetIdentifierInfo(objectGuid, var.Type.ToString());

                if (types != null && types.Length > 0)
                {
                    IIdentifierInfo type = types[0];
                    ISignature sig = type.Signature;
                }

                string varName = var.Name;

                if (varName.StartsWith(typeName, StringComparison.OrdinalIgnoreCase))
                {
                    string suffix = varName.Substring(typeName.Length);
                    suffix = suffix.TrimStart('_');
                    int idx;
                    if (int.TryParse(suffix, out idx))
                    {
                        indices.Add(idx);
                    }
                }
            }
        }
    }
}
