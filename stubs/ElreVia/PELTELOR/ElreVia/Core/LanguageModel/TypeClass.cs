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
        LWORD,
        SINT,
        USINT,
        INT,
        DINT,
        UDINT,
        LINT,
        ULINT,
        REAL,
        LREAL,
        STRING,
        WSTRING,
        TIME,
        DATE,
        /// <summary>DATE_AND_TIME.</summary>
        DT,
        /// <summary>TIME_OF_DAY.</summary>
        TOD,
        /// <summary>A type declared by the user (structure, function block, ...); also "no type asked for".</summary>
        UserDefined,
        /// <summary>No known type.</summary>
        UNKNOWN,
        /// <summary>No type at all (nothing to derive one from).</summary>
        TYPE_UNKNOWN,
        BIT,
        POINTER,
        Array,
        Enum,
        LTime,
        Reference,
        Subrange,
        /// <summary>No valid class of its own (e.g. the expression type of a reference); its base type has one.</summary>
        V_INVALID,
        AnyBit,
        Alias,
        SubrangeSigned,
        SubrangeUnsigned,
        // Other names of the types above. Keep them last: a member added after them would take an existing value.
        WORD = Word,
        DWORD = DWord,
        UINT = UInt,
        Time = TIME,
        Date = DATE,
        DateAndTime = DT,
        TimeOfDay = TOD,
        INT64 = LINT,
        Integer = LINT,
        ptr = POINTER,
        Undefined = TYPE_UNKNOWN,
        T_NONE = TYPE_UNKNOWN,
        Bit = BIT,
        Bool = BOOL,
        Byte = BYTE,
        DInt = DINT,
        Int = INT,
        LInt = LINT,
        LReal = LREAL,
        LWord = LWORD,
        Pointer = POINTER,
        Real = REAL,
        SInt = SINT,
        String = STRING,
        UDInt = UDINT,
        ULInt = ULINT,
        USInt = USINT,
        Unknown = UNKNOWN,
        Userdef = UserDefined,
        WString = WSTRING,
        DateTime = DT,
        ET_DATE = DATE,
        ET_TOD = TOD
    }
}
