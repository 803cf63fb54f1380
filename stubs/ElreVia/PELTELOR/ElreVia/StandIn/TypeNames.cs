// Stand-in of the host (IDE core) type TypeNames: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The elementary types of the stand-in language model: their IEC names and sizes.</summary>
    internal static class TypeNames
    {
        static readonly Dictionary<string, TypeClass> s_byName = new Dictionary<string, TypeClass>(StringComparer.OrdinalIgnoreCase)
        {
            { "BOOL", TypeClass.BOOL }, { "BYTE", TypeClass.BYTE }, { "WORD", TypeClass.WORD }, { "DWORD", TypeClass.DWORD },
            { "LWORD", TypeClass.LWORD }, { "SINT", TypeClass.SINT }, { "USINT", TypeClass.USINT }, { "INT", TypeClass.INT },
            { "UINT", TypeClass.UINT }, { "DINT", TypeClass.DINT }, { "UDINT", TypeClass.UDINT }, { "LINT", TypeClass.LINT },
            { "ULINT", TypeClass.ULINT }, { "REAL", TypeClass.REAL }, { "LREAL", TypeClass.LREAL }, { "STRING", TypeClass.STRING },
            { "WSTRING", TypeClass.WSTRING }, { "TIME", TypeClass.TIME }, { "DATE", TypeClass.DATE }, { "DT", TypeClass.DT },
            { "DATE_AND_TIME", TypeClass.DT }, { "TOD", TypeClass.TOD }, { "TIME_OF_DAY", TypeClass.TOD },
        };

        static readonly Dictionary<TypeClass, string> s_names = new Dictionary<TypeClass, string>();

        static TypeNames()
        {
            foreach (var entry in s_byName)
            {
                if (!s_names.ContainsKey(entry.Value))
                    s_names.Add(entry.Value, entry.Key);
            }
        }

        /// <summary>
        /// The type the IEC name stands for; false when it names no elementary type. The other names the enum gives an
        /// elementary type count too: a part may write a type class as it prints (e.g. into a conversion's name).
        /// </summary>
        public static bool TryGetClass(string stName, out TypeClass typeClass)
        {
            if (s_byName.TryGetValue(stName ?? string.Empty, out typeClass))
                return true;
            return stName != null && Enum.IsDefined(typeof(TypeClass), stName) && s_names.ContainsKey(typeClass = (TypeClass)Enum.Parse(typeof(TypeClass), stName));
        }

        /// <summary>The IEC name of the type (the enum name when it has none).</summary>
        public static string Name(TypeClass typeClass)
        {
            string stName;
            return s_names.TryGetValue(typeClass, out stName) ? stName : typeClass.ToString();
        }

        /// <summary>The bits of an integer (or bit string, or time) type; 0 for any other type.</summary>
        public static int IntegerBits(TypeClass typeClass)
        {
            switch (typeClass)
            {
                case TypeClass.SINT: case TypeClass.USINT: case TypeClass.BYTE:
                    return 8;
                case TypeClass.INT: case TypeClass.UINT: case TypeClass.WORD:
                    return 16;
                case TypeClass.DINT: case TypeClass.UDINT: case TypeClass.DWORD:
                case TypeClass.TIME: case TypeClass.DATE: case TypeClass.DT: case TypeClass.TOD:
                    return 32;
                case TypeClass.LINT: case TypeClass.ULINT: case TypeClass.LWORD:
                    return 64;
                default:
                    return 0;
            }
        }

        public static bool IsSigned(TypeClass typeClass)
        {
            return typeClass == TypeClass.SINT || typeClass == TypeClass.INT || typeClass == TypeClass.DINT || typeClass == TypeClass.LINT;
        }

        public static bool IsFloat(TypeClass typeClass)
        {
            return typeClass == TypeClass.REAL || typeClass == TypeClass.LREAL;
        }

        public static bool IsString(TypeClass typeClass)
        {
            return typeClass == TypeClass.STRING || typeClass == TypeClass.WSTRING;
        }

        /// <summary>The size in bytes of a value of an elementary class; 0 for a class that is no scalar (strings, user types).</summary>
        public static int Size(TypeClass typeClass)
        {
            switch (typeClass)
            {
                case TypeClass.BOOL:
                case TypeClass.BIT:
                    return 1;
                case TypeClass.REAL:
                    return 4;
                case TypeClass.LREAL:
                case TypeClass.POINTER:
                case TypeClass.LTime:
                case TypeClass.LDATE:
                case TypeClass.LDATEANDTIME:
                case TypeClass.LTIMEOFDAY:
                    return 8;
                default:
                    return IntegerBits(typeClass) / 8;
            }
        }
    }
}
