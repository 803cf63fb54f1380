/*
 * Supplies extra cross-reference nodes for CNC objects in the primary project whose compile mode
 * is FILE. Each object is filtered by exact type, and its source's used IEC variable references
 * are read. Each reference name is parsed as an expression and resolved by a precompile visitor in
 * the context of the object's parent. Every resolved variable or signature becomes a node whose
 * source position is derived through the source's sub-position function. The public entry point is
 * a lazy iterator, so no lookup runs until the caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CNCEditor
{
    [TypeGuid("{2F93A86A-B8C6-4D1D-88E8-70F9B421AD02}")]
    public class AdditionalXRefs : ISimpleAdditionalCrossReferenceProvider
    {
        /// <summary>
        /// Yields nothing when no primary project is loaded; otherwise scans every object handle of
        /// that project.
        /// </summary>
        public IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences()
        {
            IProject primProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primProject == null)
                yield break;

            ICrossReferenceService2 crs = APEnvironment.CrossReferenceService;
            Guid[] mosGuids = APEnvironment.ObjectMgr.GetAllObjects(primProject.Handle);
            foreach (Guid gdMOS in mosGuids)
            {
                IMetaObjectStub mosCNC = APEnvironment.ObjectMgr.GetMetaObjectStub(primProject.Handle, gdMOS);
                // Exact type comparison, so objects of types derived from CNCObject are skipped
                // too.
                if (typeof(CNCObject) != mosCNC.ObjectType)
                    continue;

                foreach (ICrossReferenceNode crsRefNode in GetAdditionalXRefsForCNC(crs, mosCNC))
                {
                    yield return crsRefNode;
                }
            }
        }

        private static IEnumerable<ICrossReferenceNode> GetAdditionalXRefsForCNC(ICrossReferenceService2 crs, IMetaObjectStub mosCNC)
        {
            IEnumerable<ICrossReferenceNode> result = new ICrossReferenceNode[0];

            ICNCProperty cncProp = CNCProperty.GetCNCPropertyToRead(mosCNC);
            // Only FILE compile mode contributes nodes; any other mode returns the empty starting
            // sequence.
            if (cncProp.CompileMode != CNCCompileMode.FILE)
            {
                return result;
            }

            CNCObject cncObj = (CNCObject)APEnvironment.ObjectMgr.GetObjectToRead(mosCNC.ProjectHandle, mosCNC.ObjectGuid).Object;

            foreach (GVarRef varRef in cncObj.SourceObject.UsedIECVariables)
            {
                // The result is rebuilt on each pass by joining the sequence so far with this
                // reference's nodes. CreateXRefNodes is an iterator, so its lookups run only when
                // the joined result is enumerated.
                result = Fun.Join(new IEnumerable<ICrossReferenceNode>[] { result, CreateXRefNodes(crs, mosCNC, varRef, cncObj.SourceObject.CreateSubPosition) });
            }
            
            return result;
        }

        private static IEnumerable<ICrossReferenceNode> CreateXRefNodes(ICrossReferenceService2 crs, IMetaObjectStub mosCNC, GVarRef varRef, Func<long, short, long> createSubPos)
        {
            if (!string.IsNullOrEmpty(varRef.stVarname.Trim()))
            {
                // Names are resolved in the scope of the CNC object's parent, with Guid.Empty
                // passed as the signature guid.
                Guid gdApp = mosCNC.ParentObjectGuid;
                foreach (var varInfo in Lookup(gdApp, Guid.Empty, varRef.stVarname))
                {
                    // Entries resolving to neither a variable nor a signature get no node.
                    if (varInfo.variable == null && varInfo.sig == null)
                        continue;

                    // find sub position of variable (if it exists)
                    short nLRefVar = 0;
                    string stVarname = varRef.stVarname;
                    short nLenVarname = (short)stVarname.Length;
                    // The offset is always 0 and the length is the whole name. So for a name "X1"
                    // at position 120, the node covers createSubPos(120, 0) with length 2. Every
                    // variable found in one name shares this position and the full name text.
                    long subpos = createSubPos(varRef.nPos, nLRefVar);

                    // actual search type (variable or signature)
                    CrossRefSearchType searchType = varInfo.variable != null ? CrossRefSearchType.Variable : CrossRefSearchType.SymbolName;

                    // create x-ref node
                    yield return CreateXRefNode(crs, mosCNC, stVarname, varInfo.variable, varInfo.sig,
                        CreateSourcePos(crs, mosCNC, subpos, nLenVarname), searchType,
                        CrossReferenceMatchType.Exact, varInfo.access);
                }
            }
        }

        /// <summary>
        /// Holds one visitor hit: the expression, how it was accessed, and what it resolved to
        /// (either may be null).
        /// </summary>
        private struct VarRefInfo
        {
            public readonly IVariableExpression varExp;
            public readonly AccessFlag access;
            public readonly ISignature sig;
            public readonly IVariable variable;

            public VarRefInfo(IVariableExpression varExp_, AccessFlag access_, ISignature sig_, IVariable variable_)
            {
                this.varExp = varExp_;
                this.access = access_;
                this.sig = sig_;
                this.variable = variable_;
            }
        }

        /// <summary>
        /// Collects every variable reported during VisitAllVariables, in visiting order.
        /// </summary>
        private class VarVisitor : IVariableVisitor
        {
            List<VarRefInfo> m_refs;

            public VarVisitor()
            {
                m_refs = new List<VarRefInfo>();
            }

            public void visit(IVariableExpression varExp, AccessFlag access, IPrecompileScope5 scope)
            {
                // A failed cast throws inside Lookup's try block, which turns that name's lookup
                // into an empty result.
                IVariableExpression2 ve = (IVariableExpression2)varExp;
                IVariable variable = ve.GetVariable(scope);
                ISignature sig = ve.GetSignature(scope);
                m_refs.Add(new VarRefInfo(varExp, access, sig, variable));
            }

            /// <summary>
            /// Exposes the internal list itself rather than a snapshot.
            /// </summary>
            public IEnumerable<VarRefInfo> Refs { get { return m_refs; } }
        }

        private static IPreCompileUtilities6 PreCompUtils
        {
            // Null when the utilities object does not implement IPreCompileUtilities6, which
            // Lookup treats as no results.
            get { return APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities6; }
        }

        /// <summary>
        /// Searches the variables in an expression, taken from a string. Returns none if errors occurs.
        /// </summary>
        private static IEnumerable<VarRefInfo> Lookup(Guid gdApp, Guid gdSig, string stExp)
        {
            IPreCompileContext9 ctx9 = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp) as IPreCompileContext9;
            // Without an extended precompile context for the application nothing can be resolved,
            // so the result is empty.
            if (ctx9 == null)
            {
                return new VarRefInfo[0];
            }

            IPreCompileUtilities6 utils6 = PreCompUtils;
            if (utils6 == null)
            {
                return new VarRefInfo[0];
            }

            // Any exception from parsing or visiting yields an empty result, so one bad name does
            // not stop the enumeration of the others. Lookup is not an iterator, so this work runs
            // as soon as it is called.
            try
            {
                // parse input string
                IExpression exp = ParseExpression(stExp);
                if (exp == null)
                {
                    return new VarRefInfo[0];
                }

                // compile expression, collect variables
                ISignature4 sig = ctx9.GetSignature(gdSig) as ISignature4;
                VarVisitor visitor = new VarVisitor();
                utils6.VisitAllVariables(visitor, sig, ctx9, exp);
                return visitor.Refs;
            }
            catch (Exception)
            {
                return new VarRefInfo[0];
            }
        }

        public static IExpression ParseExpression(string stExp)
        {
            IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(stExp, false, false, false, false);
            IParser2 par = APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser2;
            return par.ParseExpression();
        }

        private static ICrossReferenceNode CreateXRefNode(ICrossReferenceService2 crs, IMetaObjectStub mos,
            string stName, IVariable variable, ISignature signature, ISourcePosition pos,
            CrossRefSearchType searchType, CrossReferenceMatchType matchType, AccessFlag access)
        {
            // Access info binds the position and access kind to both the parent guid and the CNC
            // object guid.
            IAccessInfo2 accessInfo = crs.CreateAccessInfo(pos, access, mos.ParentObjectGuid, mos.ObjectGuid);
            return crs.CreateNode(stName, accessInfo, variable, signature, searchType, CrossRefOccurence.VariableExpression, matchType);
        }

        private static ISourcePosition CreateSourcePos(ICrossReferenceService2 crs,
            IMetaObjectStub mosCNC, long nPos, short nLength)
        {
            // The length argument sets how much text the cross-reference highlights.
            return crs.CreateSourcePosition(mosCNC.ProjectHandle, mosCNC.ObjectGuid, nPos, null, nLength);
        }
    }
}
