/*
 * Holds a static table of operators, user option accessors and two serializable list objects. The
 * table maps each key, a word or a symbol, to a display name, an infix flag and bounds on the
 * number of input pins. The option accessors read and write values under two subkeys of the
 * open-user option root, and each integer option is forced back into a small range. OutputItemList
 * keeps an ordered list of operands. ParamList keeps two parallel string lists, where index i
 * pairs a parameter name with its type, and pads the shorter list with nulls to keep the pairs in
 * step.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject;

/// <summary>
/// Describes one operator: the spelling shown for it, whether it is written between its operands,
/// and the least and most input pins it accepts. Nothing in this class changes the fields after the
/// constructor sets them.
/// </summary>
public class OperatorInfo
{
    public string Name => _stName;

    public bool Infix => _bInfix;

    public int MinInputPinCount => _nMinInputPinCount;

    public int MaxInputPinCount => _nMaxInputPinCount;

    /// <summary>
    /// Filled once by the static constructor. A word key and its symbol key map to separate
    /// instances that carry the same Name. For example, "ADD" and "+" both give Name "+", so a
    /// caller reading Name gets the symbol whichever key it used.
    /// </summary>
    public static readonly LDictionary<string, OperatorInfo> OPERATORS = new LDictionary<string, OperatorInfo>();

    private string _stName;

    private bool _bInfix;

    private int _nMinInputPinCount;

    private int _nMaxInputPinCount;

    public OperatorInfo(string stName, bool bInfix, int nMinInputPinCount, int nMaxInputPinCount)
    {
        _stName = stName;
        _bInfix = bInfix;
        _nMinInputPinCount = nMinInputPinCount;
        _nMaxInputPinCount = nMaxInputPinCount;
    }

    /// <summary>
    /// Runs before the first use of OPERATORS, so the table is complete when any caller reads it. A
    /// maximum of int.MaxValue means the input count has no upper bound. MIN takes 2 or more
    /// inputs, LIMIT exactly 3, MUX 3 or more. The entries TIME, LTIME, __ADRINST and SUPER^ take
    /// none.
    /// </summary>
    static OperatorInfo()
    {
        OPERATORS.Add("ADR", new OperatorInfo("ADR", bInfix: false, 1, 1));
        OPERATORS.Add("BITADR", new OperatorInfo("BITADR", bInfix: false, 1, 1));
        OPERATORS.Add("INDEXOF", new OperatorInfo("INDEXOF", bInfix: false, 1, 1));
        OPERATORS.Add("SIZEOF", new OperatorInfo("SIZEOF", bInfix: false, 1, 1));
        OPERATORS.Add("XSIZEOF", new OperatorInfo("XSIZEOF", bInfix: false, 1, 1));
        OPERATORS.Add("INI", new OperatorInfo("INI", bInfix: false, 2, 2));
        OPERATORS.Add("ABS", new OperatorInfo("ABS", bInfix: false, 1, 1));
        OPERATORS.Add("LIMIT", new OperatorInfo("LIMIT", bInfix: false, 3, 3));
        OPERATORS.Add("MIN", new OperatorInfo("MIN", bInfix: false, 2, int.MaxValue));
        OPERATORS.Add("MAX", new OperatorInfo("MAX", bInfix: false, 2, int.MaxValue));
        OPERATORS.Add("TRUNC", new OperatorInfo("TRUNC", bInfix: false, 1, 1));
        OPERATORS.Add("TRUNC_INT", new OperatorInfo("TRUNC_INT", bInfix: false, 1, 1));
        OPERATORS.Add("MUX", new OperatorInfo("MUX", bInfix: false, 3, int.MaxValue));
        OPERATORS.Add("SEL", new OperatorInfo("SEL", bInfix: false, 3, 3));
        OPERATORS.Add("ROL", new OperatorInfo("ROL", bInfix: false, 2, 2));
        OPERATORS.Add("ROR", new OperatorInfo("ROR", bInfix: false, 2, 2));
        OPERATORS.Add("SHL", new OperatorInfo("SHL", bInfix: false, 2, 2));
        OPERATORS.Add("SHR", new OperatorInfo("SHR", bInfix: false, 2, 2));
        OPERATORS.Add("EXP", new OperatorInfo("EXP", bInfix: false, 1, 1));
        OPERATORS.Add("EXPT", new OperatorInfo("EXPT", bInfix: false, 2, 2));
        OPERATORS.Add("SQRT", new OperatorInfo("SQRT", bInfix: false, 1, 1));
        OPERATORS.Add("LN", new OperatorInfo("LN", bInfix: false, 1, 1));
        OPERATORS.Add("LOG", new OperatorInfo("LOG", bInfix: false, 1, 1));
        OPERATORS.Add("SIN", new OperatorInfo("SIN", bInfix: false, 1, 1));
        OPERATORS.Add("COS", new OperatorInfo("COS", bInfix: false, 1, 1));
        OPERATORS.Add("TAN", new OperatorInfo("TAN", bInfix: false, 1, 1));
        OPERATORS.Add("ASIN", new OperatorInfo("ASIN", bInfix: false, 1, 1));
        OPERATORS.Add("ACOS", new OperatorInfo("ACOS", bInfix: false, 1, 1));
        OPERATORS.Add("ATAN", new OperatorInfo("ATAN", bInfix: false, 1, 1));
        // ADD and MUL accept any count of two or more inputs. SUB, DIV and "**" accept exactly
        // two, so an operator that takes 2 to int.MaxValue inputs can have more than two inputs
        // wired.
        OPERATORS.Add("ADD", new OperatorInfo("+", bInfix: true, 2, int.MaxValue));
        OPERATORS.Add("+", new OperatorInfo("+", bInfix: true, 2, int.MaxValue));
        OPERATORS.Add("SUB", new OperatorInfo("-", bInfix: true, 2, 2));
        OPERATORS.Add("-", new OperatorInfo("-", bInfix: true, 2, 2));
        OPERATORS.Add("MUL", new OperatorInfo("*", bInfix: true, 2, int.MaxValue));
        OPERATORS.Add("*", new OperatorInfo("*", bInfix: true, 2, int.MaxValue));
        OPERATORS.Add("**", new OperatorInfo("**", bInfix: true, 2, 2));
        OPERATORS.Add("DIV", new OperatorInfo("/", bInfix: true, 2, 2));
        OPERATORS.Add("/", new OperatorInfo("/", bInfix: true, 2, 2));
        OPERATORS.Add("MOD", new OperatorInfo("MOD", bInfix: true, 2, 2));
        OPERATORS.Add("AND", new OperatorInfo("AND", bInfix: true, 2, int.MaxValue));
        // The "&" and "|" keys give the word names "AND" and "OR", not their own symbols. This
        // differs from the arithmetic and comparison aliases, whose names are the symbol. ANDN,
        // ORN and XORN are not infix, unlike AND, OR and XOR.
        OPERATORS.Add("&", new OperatorInfo("AND", bInfix: true, 2, int.MaxValue));
        OPERATORS.Add("ANDN", new OperatorInfo("ANDN", bInfix: false, 2, int.MaxValue));
        OPERATORS.Add("OR", new OperatorInfo("OR", bInfix: true, 2, int.MaxValue));
        OPERATORS.Add("|", new OperatorInfo("OR", bInfix: true, 2, int.MaxValue));
        OPERATORS.Add("ORN", new OperatorInfo("ORN", bInfix: false, 2, int.MaxValue));
        OPERATORS.Add("XOR", new OperatorInfo("XOR", bInfix: true, 2, int.MaxValue));
        OPERATORS.Add("XORN", new OperatorInfo("XORN", bInfix: false, 2, int.MaxValue));
        OPERATORS.Add("NOT", new OperatorInfo("NOT", bInfix: false, 1, 1));
        OPERATORS.Add("EQ", new OperatorInfo("=", bInfix: true, 2, 2));
        OPERATORS.Add("=", new OperatorInfo("=", bInfix: true, 2, 2));
        OPERATORS.Add("NE", new OperatorInfo("<>", bInfix: true, 2, 2));
        OPERATORS.Add("<>", new OperatorInfo("<>", bInfix: true, 2, 2));
        OPERATORS.Add("GE", new OperatorInfo(">=", bInfix: true, 2, 2));
        OPERATORS.Add(">=", new OperatorInfo(">=", bInfix: true, 2, 2));
        OPERATORS.Add("GT", new OperatorInfo(">", bInfix: true, 2, 2));
        OPERATORS.Add(">", new OperatorInfo(">", bInfix: true, 2, 2));
        OPERATORS.Add("LE", new OperatorInfo("<=", bInfix: true, 2, 2));
        OPERATORS.Add("<=", new OperatorInfo("<=", bInfix: true, 2, 2));
        OPERATORS.Add("LT", new OperatorInfo("<", bInfix: true, 2, 2));
        OPERATORS.Add("<", new OperatorInfo("<", bInfix: true, 2, 2));
        // MOVE and ":=" are marked infix yet accept exactly one input pin, unlike every other
        // infix entry here.
        OPERATORS.Add("MOVE", new OperatorInfo(":=", bInfix: true, 1, 1));
        OPERATORS.Add(":=", new OperatorInfo(":=", bInfix: true, 1, 1));
        OPERATORS.Add("TIME", new OperatorInfo("TIME", bInfix: false, 0, 0));
        OPERATORS.Add("LTIME", new OperatorInfo("LTIME", bInfix: false, 0, 0));
        OPERATORS.Add("__ADRINST", new OperatorInfo("__ADRINST", bInfix: false, 0, 0));
        OPERATORS.Add("SUPER^", new OperatorInfo("SUPER^", bInfix: false, 0, 0));
        OPERATORS.Add("AND_THEN", new OperatorInfo("AND_THEN", bInfix: true, 2, int.MaxValue));
        OPERATORS.Add("OR_ELSE", new OperatorInfo("OR_ELSE", bInfix: true, 2, int.MaxValue));
        OPERATORS.Add("__QUERYINTERFACE", new OperatorInfo("__QUERYINTERFACE", bInfix: false, 2, 2));
        OPERATORS.Add("__QUERYPOINTER", new OperatorInfo("__QUERYPOINTER", bInfix: false, 2, 2));
    }
}
internal abstract partial class OptionsHelper
{
    /// <summary>
    /// Rebuilt on each access by asking the storage for the root key and creating or opening the
    /// NWL_SUB_KEY subkey. It is a different key from OptionKey, and only EnableIL reads from it.
    /// </summary>
    private static IOptionKey NWLOptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.OpenUser).CreateSubKey(NWL_SUB_KEY);

    /// <summary>
    /// Read-only. Returns false when the value is absent or is not stored as a bool.
    /// </summary>
    public static bool EnableIL
    {
        get
        {
            if (NWLOptionKey.HasValue(ENABLE_IL, typeof(bool)))
            {
                return (bool)NWLOptionKey[ENABLE_IL];
            }
            return false;
        }
    }

    /// <summary>
    /// Same pattern as the other Show* options. The getter returns false when the value is missing
    /// or has another type. The setter writes under OptionKey, never under NWLOptionKey.
    /// </summary>
    public static bool ShowNetworkTitle
    {
        get
        {
            if (OptionKey.HasValue(SHOW_NETWORK_TITLE, typeof(bool)))
            {
                return (bool)OptionKey[SHOW_NETWORK_TITLE];
            }
            return false;
        }
        set
        {
            OptionKey[SHOW_NETWORK_TITLE] = value;
        }
    }

    public static bool ShowNetworkComment
    {
        get
        {
            if (OptionKey.HasValue(SHOW_NETWORK_COMMENT, typeof(bool)))
            {
                return (bool)OptionKey[SHOW_NETWORK_COMMENT];
            }
            return false;
        }
        set
        {
            OptionKey[SHOW_NETWORK_COMMENT] = value;
        }
    }

    public static bool ShowOperandComment
    {
        get
        {
            if (OptionKey.HasValue(SHOW_OPERAND_COMMENT, typeof(bool)))
            {
                return (bool)OptionKey[SHOW_OPERAND_COMMENT];
            }
            return false;
        }
        set
        {
            OptionKey[SHOW_OPERAND_COMMENT] = value;
        }
    }

    public static bool ShowSymbolAddress
    {
        get
        {
            if (OptionKey.HasValue(SHOW_SYMBOL_ADDRESS, typeof(bool)))
            {
                return (bool)OptionKey[SHOW_SYMBOL_ADDRESS];
            }
            return false;
        }
        set
        {
            OptionKey[SHOW_SYMBOL_ADDRESS] = value;
        }
    }

    public static bool ShowSymbolComment
    {
        get
        {
            if (OptionKey.HasValue(SHOW_SYMBOL_COMMENT, typeof(bool)))
            {
                return (bool)OptionKey[SHOW_SYMBOL_COMMENT];
            }
            return false;
        }
        set
        {
            OptionKey[SHOW_SYMBOL_COMMENT] = value;
        }
    }

    /// <summary>
    /// Only 0, 1 and 2 come back from a stored value, and any value above 2 becomes 0 on both read
    /// and write. For example, storing 3 writes 0, and a stored 5 reads back as 0. Negative numbers
    /// are not caught by the check and pass through unchanged. The DefaultLD and DefaultIL options
    /// below follow the same rule.
    /// </summary>
    public static int DefaultFBDNetworkContent
    {
        get
        {
            if (OptionKey.HasValue(DEFAULT_FBD_CONTENT, typeof(int)))
            {
                int num = (int)OptionKey[DEFAULT_FBD_CONTENT];
                if (num > 2)
                {
                    return 0;
                }
                return num;
            }
            return 0;
        }
        set
        {
            OptionKey[DEFAULT_FBD_CONTENT] = ((value > 2) ? 0 : value);
        }
    }

    public static int DefaultLDNetworkContent
    {
        get
        {
            if (OptionKey.HasValue(DEFAULT_LD_CONTENT, typeof(int)))
            {
                int num = (int)OptionKey[DEFAULT_LD_CONTENT];
                if (num > 2)
                {
                    return 0;
                }
                return num;
            }
            return 0;
        }
        set
        {
            OptionKey[DEFAULT_LD_CONTENT] = ((value > 2) ? 0 : value);
        }
    }

    public static int DefaultILNetworkContent
    {
        get
        {
            if (OptionKey.HasValue(DEFAULT_IL_CONTENT, typeof(int)))
            {
                int num = (int)OptionKey[DEFAULT_IL_CONTENT];
                if (num > 2)
                {
                    return 0;
                }
                return num;
            }
            return 0;
        }
        set
        {
            OptionKey[DEFAULT_IL_CONTENT] = ((value > 2) ? 0 : value);
        }
    }

    /// <summary>
    /// Same scheme as the default-content options, with an upper bound of 1 instead of 2. Setting 2
    /// stores 0, and a missing or non-int value reads as 0.
    /// </summary>
    public static int AfterInsertionSelectFBD
    {
        get
        {
            if (OptionKey.HasValue(AFTER_INSERTION_SELECT_FBD, typeof(int)))
            {
                int num = (int)OptionKey[AFTER_INSERTION_SELECT_FBD];
                if (num > 1)
                {
                    return 0;
                }
                return num;
            }
            return 0;
        }
        set
        {
            OptionKey[AFTER_INSERTION_SELECT_FBD] = ((value > 1) ? 0 : value);
        }
    }

    public static int AfterInsertionSelectLD
    {
        get
        {
            if (OptionKey.HasValue(AFTER_INSERTION_SELECT_LD, typeof(int)))
            {
                int num = (int)OptionKey[AFTER_INSERTION_SELECT_LD];
                if (num > 1)
                {
                    return 0;
                }
                return num;
            }
            return 0;
        }
        set
        {
            OptionKey[AFTER_INSERTION_SELECT_LD] = ((value > 1) ? 0 : value);
        }
    }

    public static int AfterInsertionSelectIL
    {
        get
        {
            if (OptionKey.HasValue(AFTER_INSERTION_SELECT_IL, typeof(int)))
            {
                int num = (int)OptionKey[AFTER_INSERTION_SELECT_IL];
                if (num > 1)
                {
                    return 0;
                }
                return num;
            }
            return 0;
        }
        set
        {
            OptionKey[AFTER_INSERTION_SELECT_IL] = ((value > 1) ? 0 : value);
        }
    }

    /// <summary>
    /// Like NWLOptionKey, it is fetched afresh on every get or set, so each option access goes
    /// through the option storage again.
    /// </summary>
    private static IOptionKey OptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.OpenUser).CreateSubKey(SUB_KEY);

    /// <summary>
    /// These strings are the value names inside the subkeys. Changing one makes its property read
    /// and write a different stored entry, and values saved under the old name are no longer seen.
    /// </summary>
    private static readonly string SHOW_NETWORK_TITLE = "ShowNetworkTitle";

    private static readonly string SHOW_NETWORK_COMMENT = "ShowNetworkComment";

    private static readonly string SHOW_OPERAND_COMMENT = "ShowOperandComment";

    private static readonly string SHOW_SYMBOL_ADDRESS = "ShowSymbolAddress";

    private static readonly string SHOW_SYMBOL_COMMENT = "ShowSymbolComment";

    private static readonly string DEFAULT_FBD_CONTENT = "DefaultFBDContent";

    private static readonly string DEFAULT_LD_CONTENT = "DefaultLDContent";

    private static readonly string DEFAULT_IL_CONTENT = "DefaultILContent";

    private static readonly string AFTER_INSERTION_SELECT_FBD = "AfterInsertionSelectFBD";

    private static readonly string AFTER_INSERTION_SELECT_LD = "AfterInsertionSelectLD";

    private static readonly string AFTER_INSERTION_SELECT_IL = "AfterInsertionSelectIL";

    private static readonly string ENABLE_IL = "EnableIL";

    /// <summary>
    /// Both subkey names are public, so code outside this class can open the same keys these
    /// accessors use.
    /// </summary>
    public static readonly string SUB_KEY = "{E364D5B6-081C-495e-B183-7B798ACF5144}";

    public static readonly string NWL_SUB_KEY = "{290A2CC1-D3C0-4932-AA7B-E33E0DEC7058}";
}
/// <summary>
/// Keeps an ordered list of operands. The type GUID and storage version attributes tie the class to
/// its persisted form, so changing them affects how stored data is matched to this type.
/// </summary>
[TypeGuid("{F40D3E09-C02C-4522-A88C-DAC23558CFC4}")]
[StorageVersion("3.3.0.0")]
public class OutputItemList : GenericObject2, IOutputItemList
{
    /// <summary>
    /// The attributes name this field "OutputItems" for serialization. Renaming the field itself
    /// leaves that name unchanged, but editing the attribute strings changes the stored form.
    /// </summary>
    [StorageVersion("3.3.0.0")]
    [StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
    [DefaultSerialization("OutputItems")]
    [DefaultDuplication(DuplicationMethod.Child)]
    private LList<IOperand> _outputItems = new LList<IOperand>();

    /// <summary>
    /// Read-only view. All changes go through the Append, Insert and Remove methods below.
    /// </summary>
    public IOperand[] List => _outputItems.ToArray();

    public void AppendOutputItem(IOperand iop)
    {
        _outputItems.Add(iop);
    }

    /// <summary>
    /// No index check happens here. The list's own Insert decides what an out-of-range index does,
    /// which also holds for RemoveAt below.
    /// </summary>
    public void InsertOutputItem(int i, IOperand iop)
    {
        _outputItems.Insert(i, iop);
    }

    public void RemoveOutputItem(int i)
    {
        _outputItems.RemoveAt(i);
    }
}
/// <summary>
/// Holds parameter names and types in two parallel lists, where the type of _names[i] is _types[i].
/// The types list can lag behind the names list, and missing slots are filled with null where a
/// method needs them.
/// </summary>
[TypeGuid("{71496971-9E0C-4677-A832-B9583B571130}")]
[StorageVersion("3.3.0.0")]
public class ParamList : GenericObject2, IParamList
{
    [StorageVersion("3.3.0.0")]
    [StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
    [DefaultSerialization("Names")]
    [DefaultDuplication(DuplicationMethod.Child)]
    private LList<string> _names = new LList<string>();

    [StorageVersion("3.3.0.0")]
    [StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
    [DefaultSerialization("Types")]
    [DefaultDuplication(DuplicationMethod.Child)]
    private LList<string> _types = new LList<string>();

    public string[] Names => _names.ToArray();

    public string[] Types => _types.ToArray();

    /// <summary>
    /// Scans the names from the start and returns false when none matches. On a match it pads
    /// _types with nulls up to index i before storing the type. For example, with names ["a","b"]
    /// and empty types, SetType("B","INT") leaves types as [null,"INT"] and returns true. st must
    /// not be null, since it is lowercased directly.
    /// </summary>
    public bool SetType(string st, string stType)
    {
        for (int i = 0; i < _names.Count; i++)
        {
            // Names match case-insensitively, so "Foo" and "FOO" hit the same entry, and only the
            // first match is typed. A null entry in _names, which InsertParam can leave behind,
            // never matches.
            if (_names[i]?.ToLowerInvariant() == st.ToLowerInvariant())
            {
                while (_types.Count <= i)
                {
                    _types.Add(null);
                }
                _types[i] = stType;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Pads _types to the new length of _names, then sets the last slot. For example, with names of
    /// length 2 and empty types, appending gives types [null,null,stType], keeping the pair at
    /// index 2.
    /// </summary>
    public void AppendParam(string st, string stType)
    {
        _names.Add(st);
        while (_types.Count < _names.Count)
        {
            _types.Add(null);
        }
        _types[_names.Count - 1] = stType;
    }

    /// <summary>
    /// Each list is padded with nulls up to i on its own, so an index past the end still works and
    /// the new name and type both land at index i. For example, with names ["a"],
    /// InsertParam(3,"d","T") gives names ["a",null,null,"d"]. Entries after i shift up by one in
    /// both lists.
    /// </summary>
    public void InsertParam(int i, string st, string stType)
    {
        while (_names.Count < i)
        {
            _names.Add(null);
        }
        _names.Insert(i, st);
        while (_types.Count < i)
        {
            _types.Add(null);
        }
        _types.Insert(i, stType);
    }

    /// <summary>
    /// Removes the pair at index i from both lists, names first. Both lists must have an entry at
    /// i.
    /// </summary>
    public void RemoveParam(int i)
    {
        _names.RemoveAt(i);
        _types.RemoveAt(i);
    }
}
