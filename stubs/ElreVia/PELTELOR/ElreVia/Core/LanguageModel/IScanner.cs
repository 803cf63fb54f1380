// Stand-in of the host (IDE core) type IScanner: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Reads the tokens of a structured text.</summary>
    public interface IScanner
    {
        /// <summary>
        /// Whether the next token is of that type: its offset (and the token) when it is, else -1. With
        /// bConsume the scanner moves past a matched token.
        /// </summary>
        int Match(TokenType type, bool bConsume, out IToken token);

        /// <summary>Whether names may hold two or more underscores in a row (else such a name is an error).</summary>
        bool AllowMultipleUnderlines { get; set; }

        /// <summary>Whether GetNext hands white space as tokens (219).</summary>
        bool IncludeWhitespaces { get; set; }

        /// <summary>Reads the next token; returns its type.</summary>
        TokenType GetNext(out IToken token);

        /// <summary>Where scanning goes on (after the last token read).</summary>
        int SourceOffset { get; }

        string GetTokenText(IToken token);

        /// <summary>The token read last (before any read: a token of type Undefined at the start of the text).</summary>
        IToken CurrentToken { get; }

        /// <summary>What is wrong with an invalid token (empty for a valid token).</summary>
        string GetError(IToken token);

        /// <summary>The operator code of an operator token; Invalid when it is none.</summary>
        Operator GetOperator(IToken token);

        string GetOperatorText(Operator op);

        /// <summary>The operator code of a text; Invalid when it is none.</summary>
        Operator StrToOpr(string stText);

        /// <summary>The keywords of a language (those with an operator code).</summary>
        Operator[] GetKeywords(IECLanguage language);

        Operator[] GetOperators(IECLanguage language);

        Operator[] GetDataTypes();

        string[] GetConversionOperators();

        /// <summary>The identifier the token stands for (its text).</summary>
        string GetIdentifier(IToken token);

        /// <summary>Goes back (or on) to the token: the next token read is the one after it.</summary>
        void SetPosition(IToken token);

        /// <summary>Starts scanning the text from its beginning.</summary>
        void Initialize(string stText);

        /// <summary>The text of the operator in upper case (<paramref name="bUpperCase"/>) or lower case.</summary>
        string GetOperatorText(Operator op, bool bUpperCase);
    }
}
