// Stand-in of the host (IDE core) type ILanguageModelBuilder3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Creates the nodes of a structured language model (statements, declarations, POUs, lists).</summary>
    public interface ILanguageModelBuilder3 : ILanguageModelBuilder
    {
        /// <summary>The declarations of a piece of interface code (035 calls it).</summary>
        ISequenceStatement ParseInterfaceSnippet(string stCode);

        /// <summary>The same with the second switch of ILanguageModelBuilder5 (035 calls it on this interface).</summary>
        ISequenceStatement ParseInterfaceSnippet(string stCode, bool bWithPositions);

        ISequenceStatement2 CreateSequenceStatement(IExprementPosition position);

        IStatement CreatePragmaStatement2(IExprementPosition position, string stPragma);

        ICompiledType ParseType(string stType);

        IArrayInitialization CreateArrayInitialisation(IExprementPosition position, List<IExpression> elements);

        IVariableDeclarationStatement CreateVariableDeclarationStatement(IExprementPosition position, string stName, ICompiledType type, IExpression initialValue);

        IVariableDeclarationStatement CreateSimpleVariableDeclarationStatement(IExprementPosition position, string stName, ICompiledType type);

        IVariableDeclarationListStatement CreateVariableDeclarationListStatement(IExprementPosition position, VarFlag flags, ISequenceStatement declarations);

        IPOUDeclarationStatement CreatePOUDeclarationStatement(IExprementPosition position, Operator kind, string stName);

        ILMPOU CreatePou(string stName, Guid objectGuid);

        ILMGlobVarlist CreateGlobVarlist(string stName, Guid objectGuid);

        /// <summary>A deep copy of the node.</summary>
        IExprement DuplicateExprement(IExprement exprement);

        /// <summary>Parses statements written in structured text.</summary>
        IStatement ParseSTSnippet(string stCode);

        /// <summary>Parses a type; with bWithPositions the position pragmas in the text set the positions.</summary>
        ICompiledType ParseType(string stType, bool bWithPositions);

        IVariableDeclarationStatement CreateVariableDeclarationStatement(IExprementPosition position, string stName, ICompiledType type, IExpression initialValue, IExpression address);

        /// <summary>A position in the source of the object (moved here from ILanguageModelBuilder5: 273 calls it on this interface).</summary>
        IExprementPosition CreateExprementPosition(long nPosition);

        /// <summary>The pragma naming the object whose messages the statements raise (273 calls it).</summary>
        IStatement CreateMessageGuidPragmaStatement(System.Guid objectGuid);

        /// <summary>A new data type (273 calls it).</summary>
        ILMDataType CreateDataType(string stName, System.Guid objectGuid);

        /// <summary>A STRUCT declaration with its members (273 calls it).</summary>
        IStatement CreateStructDeclaration(IExprementPosition position, string stName, string stExtends, ISequenceStatement attributes, ISequenceStatement members, SignatureFlag flags);

        /// <summary>Parses an initial value such as an array initialisation (273 calls it).</summary>
        IExpression ParseInitialisation(string stInitialisation);
    }
}
