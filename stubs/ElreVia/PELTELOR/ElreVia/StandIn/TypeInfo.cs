// Stand-in of the host (IDE core) type TypeInfo: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>What the stand-in language model knows of its elementary types: their kind, IEC name and value range.</summary>
    internal class TypeInfo : ITypeInfo4
    {
        public bool IsInteger(TypeClass typeClass)
        {
            return TypeNames.IntegerBits(typeClass) > 0 && typeClass != TypeClass.TIME && typeClass != TypeClass.DATE
                && typeClass != TypeClass.DT && typeClass != TypeClass.TOD;
        }

        public bool IsSigned(TypeClass typeClass)
        {
            return TypeNames.IsSigned(typeClass);
        }

        public bool IsReal(TypeClass typeClass)
        {
            return typeClass == TypeClass.REAL || typeClass == TypeClass.LREAL;
        }

        /// <summary>A 64-bit type: LREAL, or an integer class of 64 bits (LINT, ULINT, LWORD, ...).</summary>
        public bool IsLType(TypeClass typeClass)
        {
            return typeClass == TypeClass.LREAL || TypeNames.IntegerBits(typeClass) == 64;
        }

        public bool IsBoolean(TypeClass typeClass)
        {
            return typeClass == TypeClass.BOOL || typeClass == TypeClass.BIT;
        }

        /// <summary>The largest value of the class (as an unsigned number); 0 for a class that is no integer.</summary>
        public ulong GetTypeRangeHigh(TypeClass typeClass)
        {
            if (IsBoolean(typeClass))
                return 1;
            int nBits = TypeNames.IntegerBits(typeClass);
            if (nBits <= 0)
                return 0;
            if (TypeNames.IsSigned(typeClass))
                nBits--;
            return nBits >= 64 ? ulong.MaxValue : (1UL << nBits) - 1;
        }

        /// <summary>The smallest value of the class; 0 for an unsigned class or one that is no integer.</summary>
        public long GetTypeRangeLow(TypeClass typeClass)
        {
            int nBits = TypeNames.IntegerBits(typeClass);
            if (nBits <= 0 || !TypeNames.IsSigned(typeClass))
                return 0;
            return nBits >= 64 ? long.MinValue : -(1L << (nBits - 1));
        }

        public string GetIecName(TypeClass typeClass)
        {
            return TypeNames.Name(typeClass);
        }

        /// <summary>The stand-in language model's elementary types are no function blocks.</summary>
        public bool IsBlock(TypeClass typeClass)
        {
            return false;
        }
    }
}
