// Stand-in of the host (IDE core): other names of language model values and members that 059 calls on the base interfaces,
// as extension members (an enum alias would change what ToString() prints for the value under Mono).
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public static class LanguageModelNames
    {
        extension(TypeClass)
        {
            public static TypeClass T_ENUM => TypeClass.Enum;
            public static TypeClass T_STRUCT => TypeClass.UserDefined;
            public static TypeClass T_USERTYPE => TypeClass.UserDefined;
        }

        extension(TokenType)
        {
            public static TokenType COMMENT => TokenType.Comment;
            public static TokenType IDENTIFIER => TokenType.Identifier;
        }

        extension(Operator)
        {
            public static Operator OO_Program => Operator.Program;
            public static Operator OO_FunctionBlock => Operator.FunctionBlock;
        }

        extension(SignatureFlag)
        {
            public static SignatureFlag Alias => SignatureFlag.ALIAS;
        }

        extension(VarFlag)
        {
            /// <summary>The stand-in's language model declares no external variables: no variable has this flag.</summary>
            public static VarFlag External => (VarFlag)0;
            /// <summary>The stand-in's language model has no patched variables: no variable has this flag.</summary>
            public static VarFlag Patch => (VarFlag)0;
        }

        extension(ILiteralValue value)
        {
            /// <summary>The literal as an int; false when it is no integer or out of range.</summary>
            public bool GetInt(out int nValue)
            {
                nValue = 0;
                if (value == null)
                    return false;
                long l;
                if (value.KindOf == KindOfLiteral.LT_SIGNED_INT)
                    l = value.SignedLong;
                else if (value.KindOf == KindOfLiteral.LT_UNSIGNED_INT && value.UnsignedLong <= int.MaxValue)
                    l = (long)value.UnsignedLong;
                else
                    return false;
                if (l < int.MinValue || l > int.MaxValue)
                    return false;
                nValue = (int)l;
                return true;
            }
        }

        extension(ILanguageModelManager manager)
        {
            /// <summary>The expression at the position (the language model's, when it has this member; else none).</summary>
            public IExprement FindExpressionAtSourcePosition(ISourcePosition position, WhatToFind whatToFind, out IPreCompileContext pcc)
            {
                pcc = null;
                var manager16 = manager as ILanguageModelManager16;
                return manager16 != null ? manager16.FindExpressionAtSourcePosition(position, whatToFind, out pcc) : null;
            }
        }

        extension(ILanguageModelManager17 manager)
        {
            public void ProcessQueuedLibraryPreCompileContexts(bool asyncOnly)
            {
                (manager as ILanguageModelManager9)?.ProcessQueuedLibraryPreCompileContexts(asyncOnly);
            }
        }

        extension(IPreCompileContext pcc)
        {
            /// <summary>The signatures of the name (none when the context cannot search by name).</summary>
            public ISignature[] FindSignature(string stName)
            {
                var pcc2 = pcc as IPreCompileContext2;
                return pcc2 != null ? pcc2.FindSignature(stName) : new ISignature[0];
            }
        }
    }
}
