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
        // The names part 107's scanner generation uses. Its "Reserved" is a key word or a symbol; this
        // scanner reports symbols as Operator, so Reserved matches key words only.
        End_of_Text = Eof,
        Invalid_Syntax = Error,
        Reserved = Keyword,
        Numeric = Integer
    }
}
