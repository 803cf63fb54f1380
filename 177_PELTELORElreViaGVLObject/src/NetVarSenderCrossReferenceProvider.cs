/*
 * Adds cross references for the variables named in the event variable setting of GVLObject
 * instances, so they appear next to ordinary references. ProvideAdditionalCrossReferences scans
 * every object of the primary project and keeps GVLObjects that have a parent and a non-blank
 * event variable. It parses that text as an operand and lets VariableVisitor turn each resolvable
 * variable into a node in one shared list. If one object fails, the error is caught and the scan
 * goes on with the next object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject
{
    [TypeGuid("{540c7c09-119b-49d0-b128-440da414a467}")]
    public class NetVarSenderCrossReferenceProvider : ISimpleAdditionalCrossReferenceProvider
    {
        public IEnumerable<ICrossReferenceNode> ProvideAdditionalCrossReferences()
        {
            var list = new LList<ICrossReferenceNode>();
            // Without a primary project the empty list is returned; otherwise that project's
            // handle is used for every lookup below.
            if (APEnvironment.Engine.Projects.PrimaryProject == null) return list;

            foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle))
            {
                try
                {
                    IMetaObjectStub omstub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid);
                    // Equals on the type lets only objects whose exact type is GVLObject through,
                    // so the cast further down matches.
                    if (!omstub.ObjectType.Equals(typeof(GVLObject)))
                        continue;

                    Guid guidApplication = omstub.ParentObjectGuid;
                    // The parent GUID serves as the application GUID for the precompile context
                    // and the access info, so objects without a parent are skipped.
                    if (guidApplication == Guid.Empty)
                        continue;

                    IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid);
                    GVLObject gvlObject = (GVLObject)metaObject.Object;

                    INetVarProperties netVarProperties = gvlObject.NetVarProperties;
                    if (netVarProperties == null)
                        continue;

                    string eventVariable = netVarProperties.EventVariable;
                    // An event variable that is empty or only whitespace, such as three spaces,
                    // produces no references.
                    if (string.IsNullOrWhiteSpace(eventVariable))
                        continue;

                    IPreCompileContext precompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApplication);
                    if (precompileContext == null)
                        continue;
                    ISignature sig = precompileContext.GetSignature(objectGuid);

                    // make sure the scope is present otherwise FindDeclaration may fail
                    precompileContext.CreatePrecompileScope(objectGuid);

                    // The visitor appends directly to list, so nodes found for this object stay in
                    // the result even if a later step throws.
                    var visitor = new VariableVisitor(guidApplication, objectGuid, list);
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(eventVariable, true, true, true, true);
                    IParser4 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser4;
                    // The event variable text is parsed as a single operand expression. The
                    // visitor then runs over its variables using this object's signature and
                    // precompile context.
                    IExpression expr = parser.ParseOperand();
                    ((IPreCompileUtilities6)APEnvironment.LanguageModelUtilities.PreCompileUtils).VisitAllVariables(visitor, (ISignature4)sig, (IPreCompileContext9)precompileContext, expr);

                }
                catch (Exception exc)
                {
                    // Exceptions are only traced while a debugger is attached; otherwise the
                    // object is skipped without any message.
                    if (Debugger.IsAttached) Trace.WriteLine(exc);
                }
            }
            return list;
        }

        class VariableVisitor : IVariableVisitor
        {
            readonly LList<ICrossReferenceNode> _nodes;
            private readonly Guid _appGuid;
            private readonly Guid _messageGuid;

            public VariableVisitor(Guid appGuid, Guid messageGuid, LList<ICrossReferenceNode> nodes)
            {
                _appGuid = appGuid;
                _messageGuid = messageGuid;
                _nodes = nodes;
            }

            public void visit(IVariableExpression variableExpr, AccessFlag access, IPrecompileScope5 scope)
            {
                IVariable refDecl;
                ISignature refDeclSignature;
                IPrecompileScope refDeclPrecompileScope;
                // A node is made only for names that resolve from the given scope; names that do
                // not resolve are dropped without any message.
                if (scope.FindDeclaration(variableExpr.Name, out refDecl, out refDeclSignature, out refDeclPrecompileScope))
                {
                    // The position points into the reserved event slot of the GVL object. Its
                    // offset and length come from the parsed expression, so they count within the
                    // event variable text and not within the declaration body.
                    ISourcePosition position = APEnvironment.CrossReferenceService.CreateSourcePosition(APEnvironment.Engine.Projects.PrimaryProject.Handle,
                                                                                   _messageGuid, 
                                                                                   GVLObject.RESERVED_POSITION_FOR_NETVAR_EVENT, 
                                                                                   variableExpr.Position.PositionOffset, 
                                                                                   variableExpr.Position.Length);
                    IAccessInfo2 accessInfo = APEnvironment.CrossReferenceService.CreateAccessInfo(position, access, _appGuid, _messageGuid);
                    ICrossReferenceNode node = APEnvironment.CrossReferenceService.CreateNode(variableExpr.Name, accessInfo, refDecl, refDeclSignature);
                    _nodes.Add(node);
                }
            }
        }
    }
}
