// Stand-in of the host (IDE core): the scope of a signature's variables, CreateIScope, FindVariable, CreateSimpleType and ConvertRaw of a type, as extension members (the interfaces have implementers in the repository without them).
using System;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// Lookups that 016's area data loader makes: the scope of a compiled signature (its variables by name), a simple
    /// type of a type class, and the value of raw bytes of such a type.
    /// </summary>
    public static class SignatureScopes
    {
        /// <summary>The scope of one signature: its variables.</summary>
        sealed class SignatureScope : IScope
        {
            internal readonly ISignature Signature;

            internal SignatureScope(ISignature signature)
            {
                Signature = signature;
            }

            public ISignature this[int nSignatureId]
            {
                get { return Signature != null && Signature.Id == nSignatureId ? Signature : null; }
            }

            public ISignature[] FindSignature(string stName)
            {
                return Signature != null && string.Equals(Signature.Name, stName, StringComparison.OrdinalIgnoreCase) ? new[] { Signature } : new ISignature[0];
            }
        }

        extension(ICompileContext10 context)
        {
            /// <summary>The scope of the signature of that id in the compiled application (an empty one when it has none).</summary>
            public IScope CreateIScope(int nSignatureId)
            {
                return new SignatureScope((context as IScope)?[nSignatureId]);
            }
        }

        extension(IScope scope)
        {
            /// <summary>The variables of that name in the scope: of a signature's scope its variable; empty else.</summary>
            public IVariable[] FindVariable(string stName)
            {
                IVariable variable = (scope as SignatureScope)?.Signature?[stName];
                return variable != null ? new[] { variable } : new IVariable[0];
            }
        }

        extension(ILanguageModelBuilder5 builder)
        {
            /// <summary>The simple type of the type class (e.g. a pointer).</summary>
            public IType CreateSimpleType(TypeClass typeClass)
            {
                return new StandIn.CompiledType(typeClass);
            }
        }

        extension(ILanguageModelManager manager)
        {
            /// <summary>The value raw bytes stand for in a type made by the language model (a compiled type).</summary>
            public object ConvertRaw(byte[] rawValue, IType type, Guid applicationGuid, ByteOrder byteOrder)
            {
                ICompiledType compiledType = type as ICompiledType;
                if (compiledType == null)
                    throw new ArgumentException("The type was not made by the language model.", "type");
                return manager.ConvertRaw(rawValue, compiledType, applicationGuid, byteOrder);
            }
        }
    }
}
