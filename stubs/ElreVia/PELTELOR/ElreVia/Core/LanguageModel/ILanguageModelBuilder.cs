// Stand-in of the host (IDE core) type ILanguageModelBuilder: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Creates the nodes of a structured language model.</summary>
    public interface ILanguageModelBuilder
    {
        /// <summary>A new POU of the language model (035 calls it on this interface).</summary>
        ILMPOU CreatePou(string stName, System.Guid objectGuid);

        /// <summary>The statements of a piece of ST code (035 calls it on this interface).</summary>
        ISequenceStatement ParseSTSnippet(string stCode);

        IVariableExpression2 CreateVariableExpression(IExprementPosition position, string stName);

        ILiteralExpression CreateLiteralExpression(IExprementPosition position, ulong ulValue, TypeClass typeClass);

        IAssignmentExpression CreateAssignmentExpression(IExprementPosition position, IExpression left, IExpression right);

        IStructureInitialization CreateStructureInitialisation(IExprementPosition position, List<IAssignmentExpression> assignments);

        /// <summary>Parses an expression written in structured text.</summary>
        IExpression ParseExpression(string stExpression);

        /// <summary>A language model of a library manager (of the application or PLC logic above it, in the library project named, "" for none).</summary>
        ILanguageModel CreateLanguageModel(System.Guid applicationGuid, System.Guid plcLogicGuid, System.Guid objectGuid, string stLibraryId);

        /// <summary>The list of the libraries a library manager object references.</summary>
        ILMLibraryList CreateLibraryList(System.Guid objectGuid);

        /// <summary>A placeholder reference of the library list.</summary>
        ILMPlaceholderInfo CreateLibraryPlaceholder(string stName, string stDefaultLibraryId, string stNamespace, bool bPublishSymbolsInContainer, bool bLinkAllContent, bool bLinkInSimulation, System.Guid resolverGuid);

        /// <summary>A library reference of the library list.</summary>
        ILMLibraryInfo CreateLibInfo(string stLibraryId, string stDefaultNamespace, string stNamespace, bool bSystemLibrary, bool bPublishSymbolsInContainer, bool bLinkAllContent, bool bLinkInSimulation, bool bQualifiedAccessOnly);

        /// <summary>A table of the values of a library's parameters.</summary>
        ILibParameterTable CreateLibraryParameterTable();

        /// <summary>An assignment of the kind the operator gives (an assignment, output assignment, set or reset).</summary>
        IAssignmentExpression CreateAssignmentExpression(IExprementPosition position, IExpression left, IExpression right, Operator op);

        /// <summary>Parses an expression; with bWithPositions the position pragmas ({p n}) in the text set the nodes' positions.</summary>
        IExpression ParseExpression(string stExpression, bool bWithPositions);

        IExpression ParseExpression(IExprementPosition position, string stExpression, bool bWithPositions);

        IExpression ParseExpression(IExprementPosition position, string stExpression, bool bWithPositions, bool bAllowWarnings, out string stWarnings);
    }
}
