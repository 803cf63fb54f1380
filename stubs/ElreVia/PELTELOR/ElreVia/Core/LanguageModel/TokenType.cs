// Stand-in of the host (IDE core) type TokenType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The kind of a token of the structured text scanner.</summary>
    public enum TokenType
    {
        /// <summary>The end of the text.</summary>
        Eof,

        /// <summary>A name: a letter or underscore, then letters, digits and underscores.</summary>
        Identifier,

        /// <summary>A character that starts no token the stand-in scanner knows.</summary>
        Error,
        Boolean,
        Comment,
        DocComment,
        Pragma,
        Date,
        DateAndTime,
        DirectVariableAbsolute,
        DirectVariableLocated,
        DoubleByteString,
        Duration,
        LongDuration,
        Integer,
        Keyword,
        Real,
        SingleByteString,
        Text,
        TimeOfDay,
        CommentBegin,
        Whitespace,
        Undefined,
        Operator,
        TimeConstant,
        VersionInfo,
        PragmaBegin,
        PragmaEnd,
        // Other names of the members above. Keep them last: a member added after them would take an existing value.
        EOF = Eof,
        EndOfStream = Eof,
        Id = Identifier,
        BooleanLiteral = Boolean,
        CommentLine = Comment,
        DocumentationCommentLine = DocComment,
        DateLiteral = Date,
        DateAndTimeLiteral = DateAndTime,
        DirectlyRepresentedVariableLiteral = DirectVariableAbsolute,
        PartialDirectlyRepresentedVariableLiteral = DirectVariableLocated,
        DoubleByteStringLiteral = DoubleByteString,
        DurationLiteral = Duration,
        LongDurationLiteral = LongDuration,
        IntegerLiteral = Integer,
        KeywordOrOperator = Keyword,
        RealLiteral = Real,
        SingleByteStringLiteral = SingleByteString,
        SingleByteCommentLiteral = Text,
        TimeOfDayLiteral = TimeOfDay,
        ErrorToken = Error,
        IntConstant = Integer,
        RealConstant = Real,
        StringConstant = SingleByteString,
        InvalidToken = Error,
        // The name 161 uses.
        Ident = Identifier,
        // The names part 107's scanner generation uses. Its "Reserved" is a key word or a symbol; this
        // scanner reports symbols as Operator, so Reserved matches key words only.
        End_of_Text = Eof,
        Invalid_Syntax = Error,
        Reserved = Keyword,
        Numeric = Integer,
        // Names 034 uses (added for this build; numbered apart, since the members above end with other names).
        EndOfLine = 1000,
        // Names 202 and 123 use (added for this build): other names of the members above, and kinds this scanner
        // does not return (numbered apart).
        End = Eof,
        EndOfText = Eof,
        TokIdentifier = Identifier,
        T_Ident = Identifier,
        Op = Operator,
        PragmaOpen = PragmaBegin,
        StringLiteral = SingleByteString,
        WideStringLiteral = DoubleByteString,
        Literal = 2000,
        AttributeOpen = 2001,
        CSharpPragmaOpen = 2002,
        Lpar = 2003,
        Open = 2004,
        T_Colon = 2005,
        Operator_OP_COLON = 2006,
        // Names the input assistant (179) uses (added for this build): other names of the members above, and kinds
        // this scanner does not tell apart (numbered apart).
        Bool = Boolean,
        String = SingleByteString,
        WString = DoubleByteString,
        Time = Duration,
        StandardDate = Date,
        StandardDateAndTime = DateAndTime,
        StandardTimeOfDay = TimeOfDay,
        SimpleDecimalNumber = Integer,
        DirectVariable = DirectVariableAbsolute,
        DirectVariableIncomplete = DirectVariableLocated,
        BitString = 3000,
        Based10Number = 3001,
        Based16Number = 3002,
        // Names 177 uses (added for this build): other names of the members above.
        BasedInteger = Integer,
        BasedFloat = Real,
        LDuration = LongDuration,
        TOD = TimeOfDay,
        DT = DateAndTime,
        EOS = Eof,
        // Names 002 uses (added for this build): other names of the members above.
        TokenTypeTime = Duration,
        TokenTypeLTime = LongDuration,
        TokenTypeEOI = Eof,
        // The name 056 uses (added for this build).
        IDENT = Identifier,
        // Names 023 uses (added for this build): other names of the members above (this scanner gives a comma as an operator).
        True = Boolean,
        FloatLiteral = Real,
        Comma = Operator,
        Eos = Eof,
        // Names 219 uses (added for this build): a time literal, a decimal integer literal.
        KeyWordTime = Duration,
        DecimalInteger = Integer
    }
}
