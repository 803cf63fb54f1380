// Stand-in of the host (IDE core): the cross references in the code of a POU, read from the stand-in's parse trees; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The names in the structured text of a POU (of the last precompile) that a symbol is used by, each with how it is
    /// accessed (see <see cref="StandardTreeTraversal"/>) and its place (line id, offset in the line, length).
    /// </summary>
    internal static class CodeCrossReferences
    {
        internal static ICrossReference[] Find(int nPouPrecompileId, Func<_IVariableExpression, bool> match)
        {
            var result = new List<ICrossReference>();
            var languageModelMgr = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>() as LanguageModelManager;
            PreCompileContext context = languageModelMgr == null ? null : languageModelMgr.PrecompiledContext;
            PrecompileSignature pou = context == null ? null : context.FindSignatureById(nPouPrecompileId);
            ICompiledPOU compiled = pou == null ? null : context.GetCompiledPOU(pou.ObjectGuid);
            if (compiled == null)
                return result.ToArray();
            StandardTreeTraversal.VisitVariables(compiled.ParseTree, (expression, access) =>
            {
                var variable = expression as _IVariableExpression;
                ISourcePosition position = expression.Position;
                if (variable != null && position != null && match(variable))
                    result.Add(new CrossReference(access, position));
            });
            return result.ToArray();
        }

        sealed class CrossReference : ICrossReference, ICodePosition
        {
            readonly ISourcePosition _position;

            public CrossReference(AccessFlag access, ISourcePosition position)
            {
                Access = access;
                _position = position;
            }

            public AccessFlag Access { get; }

            public ICodePosition CodePosition
            {
                get { return this; }
            }

            public int Length
            {
                get { return _position.Length; }
            }

            public long EditorPosition
            {
                get { return _position.Position; }
            }

            public short PositionOffset
            {
                get { return _position.PositionOffset; }
            }
        }
    }
}
