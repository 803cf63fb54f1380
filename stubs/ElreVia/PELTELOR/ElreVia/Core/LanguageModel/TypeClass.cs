// Stand-in of the host (IDE core) type TypeClass: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The class of a basic data type.</summary>
    public enum TypeClass
    {
        Word,
        DWord,
        UInt,
        BOOL,
        BYTE,
        WORD = Word,
        DWORD = DWord,
        LWORD,
        SINT,
        USINT,
        INT,
        UINT = UInt,
        DINT,
        UDINT,
        LINT,
        ULINT,
        REAL,
        LREAL,
        STRING,
        WSTRING,
        TIME,
        Time = TIME,
        DATE,
        Date = DATE,
        /// <summary>DATE_AND_TIME.</summary>
        DT,
        DateAndTime = DT,
        /// <summary>TIME_OF_DAY.</summary>
        TOD,
        TimeOfDay = TOD,
        /// <summary>A type declared by the user (structure, function block, ...); also "no type asked for".</summary>
        UserDefined,
        /// <summary>No known type.</summary>
        UNKNOWN,
        /// <summary>No type at all (nothing to derive one from).</summary>
        TYPE_UNKNOWN
    }
}
