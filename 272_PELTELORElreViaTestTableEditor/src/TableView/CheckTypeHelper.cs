/*
 * Provides the check-type choices for check cells. These come either as the full list or as the
 * six comparison operators used for invariants, each a shared instance created on first use. Save
 * turns a selected symbol (from combo text, a string or an item index) into CheckType plus
 * Operation or RampType on a CheckCellData, and Load does the reverse, so both switches must stay
 * in step with the symbol constants. Static helpers test whether an existing check object fits a
 * CheckType and create a new one. Per-list key handlers turn typed letters into symbols.
 */
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Utilities.ResourceAccess;
using System;
using System.Windows.Forms;
namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
    internal class CheckTypeHelper : IComboBoxHelper
    {
        #region Fields
        public const String SKIP = "---";
        public const String EQUAL = "=";
        public const String NOTEQUAL = "≠";
        public const String GREATER = ">";
        public const String GREATEREQUAL = "≥";
        public const String LESS = "<";
        public const String LESSEQUAL = "≤";
        public const String CONSTANT = "↠";
        public const String FALLING = "↘";
        public const String INCREASING = "↗";
        public const String STRICTLYFALLING = "↘↘";
        public const String STRICTLYINCREASING = "↗↗";
        public const String EDGE = "⊢";
        public const String RANGE = "[;]";

        /// <summary>
        /// This is the display order of the full list. CHECKTYPES_ALL_DESC must give the
        /// descriptions in the same order, because the constructor pairs them by index.
        /// </summary>
        public static readonly String[] CHECKTYPES_ALL = { SKIP, EQUAL, NOTEQUAL, GREATER, GREATEREQUAL,
                                                           LESS, LESSEQUAL, CONSTANT, FALLING,
                                                           STRICTLYFALLING, INCREASING, STRICTLYINCREASING, EDGE, RANGE };

        public static readonly String[] CHECKTYPES_ALL_DESC = { Strings.Skip, Strings.EqualEQ, Strings.NotEqualNE, Strings.GreaterG, Strings.GreaterOrEqualGE,
                                                                Strings.LessL, Strings.LessOrEqualLE, Strings.ConstantC, Strings.FallingF,
                                                                Strings.StrictlyFallingFF, Strings.IncreasingI, Strings.StrictlyIncreasingII,
                                                                Strings.EdgeED, Strings.RangeR };

        /// <summary>
        /// The invariant list holds only the six value comparisons: no skip, ramp, edge or range.
        /// </summary>
        public static readonly String[] CHECKTYPES_INVAR = { EQUAL, NOTEQUAL, GREATER, GREATEREQUAL, LESS, LESSEQUAL };

        public static readonly String[] CHECKTYPES_INVAR_DESC = { Strings.EqualEQ, Strings.NotEqualNE, Strings.GreaterG, Strings.GreaterOrEqualGE,
                                                                  Strings.LessL, Strings.LessOrEqualLE };

        /// <summary>
        /// Each stays null until the matching AllTypes or InvariantTypes property first builds it;
        /// afterwards it is reused.
        /// </summary>
        private static CheckTypeHelper s_allTypes = null;
        private static CheckTypeHelper s_invariantTypes = null;

        private ComboBoxItem[] _items;
        private GetItemForKey _itemForKey;
        #endregion

        #region Constructor
        /// <summary>
        /// Private so that instances come only from the two static properties. descriptions must
        /// have at least as many entries as types.
        /// </summary>
        private CheckTypeHelper(string[] types, String[] descriptions, GetItemForKey itemForKey)
        {
            _items = new ComboBoxItem[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                _items[i] = new ComboBoxItem(types[i], descriptions[i]);
            }
            _itemForKey = itemForKey;
        }
        #endregion

        #region IComboBoxHelper Members
        public ComboBoxItem[] Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Uses the combo box's visible text, which must equal one of the symbols, or the string
        /// overload throws.
        /// </summary>
        public void Save(ComboBox comboBox, CheckCellData data)
        {
            Save(comboBox.Text, data);
        }

        /// <summary>
        /// Value symbols also set Operation, and ramp symbols set RampType. Skip, Edge and Range
        /// set only CheckType and leave the other fields as they were. Example: ≥ gives
        /// CheckType.Value with Operation GreaterEqual. Any unlisted string throws
        /// InvalidOperationException.
        /// </summary>
        public void Save(String stType, CheckCellData _data)
        {
            switch (stType)
            {
                case SKIP: _data.CheckType = CheckType.Skip; break;
                case EQUAL: _data.CheckType = CheckType.Value; _data.Operation = CheckValueOperation.Equal; break;
                case NOTEQUAL: _data.CheckType = CheckType.Value; _data.Operation = CheckValueOperation.NotEqual; break;
                case GREATER: _data.CheckType = CheckType.Value; _data.Operation = CheckValueOperation.Greater; break;
                case GREATEREQUAL: _data.CheckType = CheckType.Value; _data.Operation = CheckValueOperation.GreaterEqual; break;
                case LESS: _data.CheckType = CheckType.Value; _data.Operation = CheckValueOperation.Less; break;
                case LESSEQUAL: _data.CheckType = CheckType.Value; _data.Operation = CheckValueOperation.LessEqual; break;
                case CONSTANT: _data.CheckType = CheckType.Ramp; _data.RampType = RampType.Constant; break;
                case FALLING: _data.CheckType = CheckType.Ramp; _data.RampType = RampType.Falling; break;
                case STRICTLYFALLING: _data.CheckType = CheckType.Ramp; _data.RampType = RampType.StrictlyFalling; break;
                case INCREASING: _data.CheckType = CheckType.Ramp; _data.RampType = RampType.Increasing; break;
                case STRICTLYINCREASING: _data.CheckType = CheckType.Ramp; _data.RampType = RampType.StrictlyIncreasing; break;
                case EDGE: _data.CheckType = CheckType.Edge; break;
                case RANGE: _data.CheckType = CheckType.Range; break;
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// nIndex is a position in this helper's own item list, so the same index means different
        /// types in the two lists: 1 is = in AllTypes but ≠ in InvariantTypes.
        /// </summary>
        public void Save(int nIndex, CheckCellData data)
        {
            ComboBoxItem item = _items[nIndex];
            Save(item.Item.ToString(), data);
        }

        /// <summary>
        /// Load(data) returns one of the shared symbol constants, which GetItem can then match by
        /// reference against the combo box items.
        /// </summary>
        public void Load(ComboBox comboBox, CheckCellData data)
        {
            comboBox.SelectedItem = AbstractComboBoxHelper.GetItem(comboBox.Items, Load(data));
        }

        /// <summary>
        /// Inverse of Save. CheckType.Expression, and any operation or ramp value not listed, throw
        /// InvalidOperationException.
        /// </summary>
        public string Load(CheckCellData data)
        {
            switch (data.CheckType)
            {
                case CheckType.Skip: return SKIP;
                case CheckType.Value:
                    switch (data.Operation)
                    {
                        case CheckValueOperation.Equal: return EQUAL;
                        case CheckValueOperation.NotEqual: return NOTEQUAL;
                        case CheckValueOperation.Greater: return GREATER;
                        case CheckValueOperation.GreaterEqual: return GREATEREQUAL;
                        case CheckValueOperation.Less: return LESS;
                        case CheckValueOperation.LessEqual: return LESSEQUAL;
                    } throw new InvalidOperationException();
                case CheckType.Ramp:
                    switch (data.RampType)
                    {
                        case RampType.Constant: return CONSTANT;
                        case RampType.Falling: return FALLING;
                        case RampType.Increasing: return INCREASING;
                        case RampType.StrictlyFalling: return STRICTLYFALLING;
                        case RampType.StrictlyIncreasing: return STRICTLYINCREASING;
                    } throw new InvalidOperationException();
                case CheckType.Range: return RANGE;
                case CheckType.Edge: return EDGE;
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Depends on Load, so it throws for the same data that Load rejects.
        /// </summary>
        public int GetIndex(CheckCellData data)
        {
            return Array.IndexOf(_items, Load(data));
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Skip matches only when there is no check object; every other type matches by interface.
        /// An unlisted CheckType throws.
        /// </summary>
        public static bool IsSameType(CheckType checkType, ICheck check)
        {
            switch (checkType)
            {
                case CheckType.Skip: return check == null;
                case CheckType.Value: return check is ICheckValue;
                case CheckType.Ramp: return check is ICheckRamp;
                case CheckType.Edge: return check is ICheckEdge;
                case CheckType.Range: return check is ICheckRange;
                case CheckType.Expression: return check is ICheckExpression;
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Skip yields null, in line with IsSameType's rule that a skipped cell has no check
        /// object. The other types are created through APEnvironment, and an unlisted type throws.
        /// </summary>
        public static ICheck CreateCheck(CheckType checkType)
        {
            switch (checkType)
            {
                case CheckType.Skip: return null;
                case CheckType.Value: return APEnvironment.CreateCheckValue();
                case CheckType.Ramp: return APEnvironment.CreateCheckRamp();
                case CheckType.Edge: return APEnvironment.CreateCheckEdge();
                case CheckType.Range: return APEnvironment.CreateCheckRange();
                case CheckType.Expression: return APEnvironment.CreateCheckExpression();
            }
            throw new InvalidOperationException();
        }

        public static CheckTypeHelper AllTypes
        {
            get
            {
                // Built on the first read; later reads return the same instance.
                if (s_allTypes == null)
                    s_allTypes = new CheckTypeHelper(CHECKTYPES_ALL, CHECKTYPES_ALL_DESC, GetItemForKeyAllTypes);
                return s_allTypes;
            }
        }

        public static CheckTypeHelper InvariantTypes
        {
            get
            {
                if (s_invariantTypes == null)
                    s_invariantTypes = new CheckTypeHelper(CHECKTYPES_INVAR, CHECKTYPES_INVAR_DESC, GetItemForKeyInvariantTypes);
                return s_invariantTypes;
            }
        }

        public GetItemForKey ItemForKey
        {
            get { return _itemForKey; }
        }
        #endregion

        #region Private Static Methods

        private static String GetItemForKeyAllTypes(Keys currentKey, ref Keys previousKey, ref DateTime previousTime)
        {
            if (DateTime.Now - previousTime > AbstractComboBoxHelper.MAXTIME)
                previousKey = Keys.None;

            switch (currentKey)
            {
                // Space selects skip and leaves the pending key untouched.
                case Keys.Space:
                    return CheckTypeHelper.SKIP;

                case Keys.E:
                    switch (previousKey)
                    {
                        case Keys.None:
                        case Keys.Q:
                            previousKey = Keys.None;
                            return CheckTypeHelper.EQUAL;
                        case Keys.N:
                            previousKey = Keys.None;
                            return CheckTypeHelper.NOTEQUAL;
                        case Keys.G:
                            previousKey = Keys.None;
                            return CheckTypeHelper.GREATEREQUAL;
                        case Keys.L:
                            previousKey = Keys.None;
                            return CheckTypeHelper.LESSEQUAL;
                        default:
                            previousKey = currentKey;
                            previousTime = DateTime.Now;
                            return null;
                    }

                // G and L select at once and stay recorded. Example: G shows >, then E within 750
                // ms turns it into ≥; after 750 ms an E alone gives =.
                case Keys.G:
                    previousKey = currentKey;
                    previousTime = DateTime.Now;
                    return CheckTypeHelper.GREATER;

                case Keys.L:
                    previousKey = currentKey;
                    previousTime = DateTime.Now;
                    return CheckTypeHelper.LESS;

                case Keys.C:
                    previousKey = Keys.None;
                    return CheckTypeHelper.CONSTANT;

                case Keys.I:
                // Add is the numeric keypad plus and Oemplus the main keyboard plus key, so either
                // acts like I.
                case Keys.Add:
                case Keys.Oemplus:
                    switch (previousKey)
                    {
                        case Keys.I:
                        case Keys.Add:
                        case Keys.Oemplus:
                            previousKey = Keys.None;
                            return CheckTypeHelper.STRICTLYINCREASING;

                        case Keys.None:
                            previousKey = currentKey;
                            previousTime = DateTime.Now;
                            return CheckTypeHelper.INCREASING;

                        default:
                            previousKey = currentKey;
                            previousTime = DateTime.Now;
                            return null;
                    }

                case Keys.F:
                case Keys.Subtract:
                case Keys.OemMinus:
                    switch (previousKey)
                    {
                        case Keys.F:
                        case Keys.Subtract:
                        case Keys.OemMinus:
                            previousKey = Keys.None;
                            return CheckTypeHelper.STRICTLYFALLING;

                        case Keys.None:
                            previousKey = currentKey;
                            previousTime = DateTime.Now;
                            return CheckTypeHelper.FALLING;

                        default:
                            previousKey = currentKey;
                            previousTime = DateTime.Now;
                            return null;
                    }

                case Keys.R:
                    previousKey = Keys.None;
                    return CheckTypeHelper.RANGE;

                // E followed by D ends on ⊢: E first selects = and clears the pending key, so D
                // then sees no pending key and selects the edge symbol.
                case Keys.D:
                    switch (previousKey)
                    {
                        case Keys.None:
                        case Keys.E:
                            previousKey = Keys.None;
                            return CheckTypeHelper.EDGE;

                        default:
                            previousKey = currentKey;
                            previousTime = DateTime.Now;
                            return null;
                    }

                // Other letters, such as N or Q, give nothing but are recorded as the start of NE
                // or EQ.
                default:
                    previousKey = currentKey;
                    previousTime = DateTime.Now;
                    return null;
            }
        }

        /// <summary>
        /// Invariant handler with the same operator keys as the full list, except that N selects ≠
        /// on its own and stays recorded, so N then E also gives ≠. Ramp, edge and range keys such
        /// as C, I, F, R or D return null here.
        /// </summary>
        private static String GetItemForKeyInvariantTypes(Keys currentKey, ref Keys previousKey, ref DateTime previousTime)
        {
            if (DateTime.Now - previousTime > AbstractComboBoxHelper.MAXTIME)
                previousKey = Keys.None;

            switch (currentKey)
            {
                case Keys.Space:
                    return CheckTypeHelper.SKIP;

                case Keys.E:
                    switch (previousKey)
                    {
                        case Keys.None:
                        case Keys.Q:
                            previousKey = Keys.None;
                            return CheckTypeHelper.EQUAL;

                        case Keys.N:
                            previousKey = Keys.None;
                            return CheckTypeHelper.NOTEQUAL;

                        case Keys.G:
                            previousKey = Keys.None;
                            return CheckTypeHelper.GREATEREQUAL;

                        case Keys.L:
                            previousKey = Keys.None;
                            return CheckTypeHelper.LESSEQUAL;

                        default:
                            previousKey = currentKey;
                            previousTime = DateTime.Now;
                            return null;
                    }

                case Keys.G:
                    previousKey = currentKey;
                    previousTime = DateTime.Now;
                    return CheckTypeHelper.GREATER;

                case Keys.L:
                    previousKey = currentKey;
                    previousTime = DateTime.Now;
                    return CheckTypeHelper.LESS;

                case Keys.N:
                    previousKey = currentKey;
                    previousTime = DateTime.Now;
                    return CheckTypeHelper.NOTEQUAL;

                default:
                    previousKey = currentKey;
                    previousTime = DateTime.Now;
                    return null;
            }
        }
        #endregion
    }
}
