using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.TestTableObject.LanguageModel
{
    /// <summary>
    /// Diese Klasse soll bei Vererbung nicht mehr kopiert, sondern per
    /// Copy-on-write-Methode übergeben werden!
    /// </summary>
    internal class LMTableInheritance
    {
        /// <summary>
        /// Tables context; supplies the table-wide timeout and receives the errors reported when a
        /// group timeout cannot be converted.
        /// </summary>
        private LMTables _tables;

        /// <summary>
        /// Variable-to-value initializations. A nested level overrides an inherited variable, and
        /// an identical value keeps the storage shared.
        /// </summary>
        private CoWStringDictionary _initializations;
        /// <summary>
        /// Variable-to-value forces, emitted as "variable := value" assignments separated by ';'.
        /// </summary>
        private CoWStringDictionary _forces;
        /// <summary>
        /// Keyed invariants, emitted before the expression invariants and using the same separator.
        /// </summary>
        private CoWStringDictionary _invariants;
        /// <summary>
        /// Deduplicated invariant condition texts, holding both raw ICheckExpression strings and
        /// conditions formatted from ICheckValue checks.
        /// </summary>
        private CoWUniqueStringList _invariantExpressions;

        /// <summary>
        /// Becomes true once any invariant expression contains ';' and is inherited by every
        /// derived level; it switches the invariant separator from ';' to a newline.
        /// </summary>
        private bool _requiresNewLine;

        /// <summary>
        /// Categories without duplicates, in first-seen order.
        /// </summary>
        private CoWUniqueStringList _categories;
        /// <summary>
        /// Group names from the outermost level inward, joined with '.' when emitted.
        /// </summary>
        private CoWStringList _groupPath;
        /// <summary>
        /// Timeout entries as strings, at most one per table or group level; "*" marks a group
        /// without its own timeout after an earlier level had one.
        /// </summary>
        private CoWStringList _groupTimeouts;

        /// <summary>
        /// Root level: all collections are fresh and owned. Group details are processed first, then
        /// the container's global properties.
        /// </summary>
        public LMTableInheritance(LMTables tables, ITestCaseOrGroupContainer container)
        {
            _tables = tables;
            _initializations = new CoWStringDictionary();
            _forces = new CoWStringDictionary();
            _invariants = new CoWStringDictionary();
            _invariantExpressions = new CoWUniqueStringList();
            _categories = new CoWUniqueStringList();
            _groupPath = new CoWStringList();
            _groupTimeouts = new CoWStringList();
            ProcessGroupDetails(container);
            ProcessGlobalProps(container);
        }

        /// <summary>
        /// Nested group level: every collection shares the parent's storage until this level
        /// changes it, so the parent's collections stay untouched. This container's path segment,
        /// timeout and global properties are then appended.
        /// </summary>
        public LMTableInheritance(LMTables tables, LMTableInheritance inherited, ITestCaseOrGroupContainer container)
        {
            _tables = tables;
            _initializations = new CoWStringDictionary(inherited._initializations);
            _forces = new CoWStringDictionary(inherited._forces);
            _invariants = new CoWStringDictionary(inherited._invariants);
            _invariantExpressions = new CoWUniqueStringList(inherited._invariantExpressions);
            _categories = new CoWUniqueStringList(inherited._categories);
            _groupPath = new CoWStringList(inherited._groupPath);
            _groupTimeouts = new CoWStringList(inherited._groupTimeouts);
            _requiresNewLine = inherited._requiresNewLine;
            ProcessGroupDetails(container);
            ProcessGlobalProps(container);
        }

        /// <summary>
        /// Test case level: uses the same sharing as a group level, but adds no path segment or
        /// timeout; only the test case's global properties are merged.
        /// </summary>
        public LMTableInheritance(LMTables tables, LMTableInheritance inherited, ITestCase testCase)
        {
            _tables = tables;
            _initializations = new CoWStringDictionary(inherited._initializations);
            _forces = new CoWStringDictionary(inherited._forces);
            _invariants = new CoWStringDictionary(inherited._invariants);
            _invariantExpressions = new CoWUniqueStringList(inherited._invariantExpressions);
            _categories = new CoWUniqueStringList(inherited._categories);
            _groupPath = new CoWStringList(inherited._groupPath);
            _groupTimeouts = new CoWStringList(inherited._groupTimeouts);
            _requiresNewLine = inherited._requiresNewLine;
            ProcessGlobalProps(testCase);
        }

        /// <summary>
        /// Merges one level's initializations, forces, invariants and categories. The first
        /// invariant of an unsupported kind throws and aborts the rest of this merge.
        /// </summary>
        private void ProcessGlobalProps(IGlobalTestPropertyDefiner globalProperties)
        {
            foreach (IAssignment assignment in globalProperties.Initialization)
            {
                // An assignment is skipped only when both sides are null; a missing single side is
                // passed through LMCommon.OrError.
                if (assignment.Variable != null || assignment.Value != null)
                {
                    // For the same variable, a nested level's value replaces the inherited one.
                    _initializations.SetOrAdd(LMCommon.OrError(assignment.Variable), LMCommon.OrError(assignment.Value));
                }
            }

            foreach (IAssignment assignment in globalProperties.Forces)
            {
                if (assignment.Variable != null || assignment.Value != null)
                {
                    _forces.SetOrAdd(LMCommon.OrError(assignment.Variable), LMCommon.OrError(assignment.Value));
                }
            }

            foreach (ICheck invariant in globalProperties.Invariants)
            {
                if (invariant is ICheckExpression)
                {
                    string stExpression = (invariant as ICheckExpression).Expression;
                    // One expression containing ';' is enough to make every later invariant output
                    // newline-separated for this level and its descendants.
                    if (stExpression.Contains(';'))
                    {
                        _requiresNewLine = true;
                    }
                    // An expression that is already collected, whether inherited or from this
                    // level, is not added again.
                    _invariantExpressions.Add(stExpression);
                }
                else if (invariant is ICheckValue)
                {
                    ICheckValue check = invariant as ICheckValue;
                    if (check.Variable != null || check.Value != null)
                    {
                        // A non-empty Precision selects the tolerance form of each template, where
                        // {0} is the variable, {1} the value and {2} the precision.
                        bool hasPrecision = !string.IsNullOrEmpty(check.Precision);
                        string stTemplate;
                        switch (check.Operation)
                        {
                            // Example: variable x, value 10, precision 0.5 gives "(x >= (10 -
                            // 0.5)) AND (x <= (10 + 0.5))"; without precision it gives "x = 10".
                            case CheckValueOperation.Equal:
                                if (hasPrecision)
                                    stTemplate = "({0} >= ({1} - {2})) AND ({0} <= ({1} + {2}))";
                                else
                                    stTemplate = "{0} = {1}";
                                break;
                            // With precision, the check passes only outside the band: x 10
                            // precision 0.5 gives "(x < (10 - 0.5)) OR (x > (10 + 0.5))".
                            case CheckValueOperation.NotEqual:
                                if (hasPrecision)
                                    stTemplate = "({0} < ({1} - {2})) OR ({0} > ({1} + {2}))";
                                else
                                    stTemplate = "{0} <> {1}";
                                break;
                            // The precision lowers the bound: x 10 precision 0.5 gives "(x > (10 -
                            // 0.5))", so 9.6 passes.
                            case CheckValueOperation.Greater:
                                if (hasPrecision)
                                    stTemplate = "({0} > ({1} - {2}))";
                                else
                                    stTemplate = "{0} > {1}";
                                break;
                            // The precision lowers the bound, as for Greater, and equality at the
                            // lowered bound also passes.
                            case CheckValueOperation.GreaterOrEqual:
                                if (hasPrecision)
                                    stTemplate = "({0} >= ({1} - {2}))";
                                else
                                    stTemplate = "{0} >= {1}";
                                break;
                            // The precision raises the bound: x 10 precision 0.5 gives "(x < (10 +
                            // 0.5))", so 10.4 passes.
                            case CheckValueOperation.Lower:
                                if (hasPrecision)
                                    stTemplate = "({0} < ({1} + {2}))";
                                else
                                    stTemplate = "{0} < {1}";
                                break;
                            // The precision raises the bound, as for Lower, and equality at the
                            // raised bound also passes.
                            case CheckValueOperation.LowerOrEqual:
                                if (hasPrecision)
                                    stTemplate = "({0} <= ({1} + {2}))";
                                else
                                    stTemplate = "{0} <= {1}";
                                break;
                            // Any other operation value throws ArgumentException with the
                            // operation's name appended.
                            default:
                                throw new ArgumentException(Strings.UnknownCheckValueOperation + check.Operation.ToString());
                        }
                        string stCheck;
                        // The precision text is passed only for the templates that contain {2}; it
                        // is inserted as written, without conversion.
                        if (hasPrecision)
                        {
                            stCheck = string.Format(stTemplate, LMCommon.OrError(check.Variable), LMCommon.OrError(check.Value), check.Precision);
                        }
                        else
                        {
                            stCheck = string.Format(stTemplate, LMCommon.OrError(check.Variable), LMCommon.OrError(check.Value));
                        }
                        // The formatted condition goes into the same deduplicated list as the raw
                        // expressions, so an identical text from either source appears once.
                        _invariantExpressions.Add(stCheck);
                    }
                }
                else if (invariant is ICheckEdge)
                {
                    // Edge, ramp and linear checks throw InvalidOperationException, and a range
                    // check throws NotImplementedException; none of them produces an invariant.
                    throw new InvalidOperationException(Strings.CheckTypeEdgeIsNotSupportForInvariants);
                }
                else if (invariant is ICheckRange)
                {
                    throw new NotImplementedException(Strings.CheckTypeRangeIsNotImplementedYet);
                }
                else if (invariant is ICheckRamp)
                {
                    throw new InvalidOperationException(Strings.CheckTypeRampIsNotSupportForInvariants);
                }
                else if (invariant is ICheckLinear)
                {
                    throw new InvalidOperationException(Strings.CheckTypeLinearIsNotSupportForInvariants);
                }
                else
                {
                    // Any check type that is none of the above throws, naming its runtime type.
                    throw new InvalidOperationException(Strings.UnknownCheckType + invariant.GetType().ToString());
                }
            }

            // Categories are deduplicated across all levels by the unique list.
            foreach (string stCategory in globalProperties.Categories)
            {
                _categories.Add(stCategory);
            }
        }

        /// <summary>
        /// Adds one path segment and at most one timeout for a test table or a test case group; any
        /// other container adds nothing.
        /// </summary>
        private void ProcessGroupDetails(ITestCaseOrGroupContainer container)
        {
            if (container is ITestTableObject)
            {
                ITestTableObject table = container as ITestTableObject;
                // The table name is used unchanged as the first path segment.
                _groupPath.Add(table.MetaObject.Name);
                // A table timeout is recorded only when positive; with 0 or less, no timeout entry
                // is added.
                if (_tables.TestTableTimeoutMs > 0)
                {
                    _groupTimeouts.Add(_tables.TestTableTimeoutMs.ToString());
                }
            }
            else if (container is ITestCaseGroup)
            {
                ITestCaseGroup group = container as ITestCaseGroup;
                // Dots in group names become underscores because the path is later joined with
                // '.'; group "A.B" under table "T" yields "T.A_B".
                _groupPath.Add(group.Name.Replace('.', '_'));
                if (!String.IsNullOrWhiteSpace(group.Timeout))
                {
                    string stTimeout;
                    try
                    {
                        stTimeout = LMCommon.ConvertTimeout(group.Timeout).ToString();
                    }
                    catch (Exception ex)
                    {
                        stTimeout = "0";
                        _tables.AddError(APEnvironment.LMPosition.GetPragmaPos(group.Position, LMPositionTable.SelectedTimeoutOfTestCaseGroup), Strings.Error_TimeoutOfTestCaseGroupCouldNotBeConverted0, ex.Message);
                    }
                    _groupTimeouts.Add(stTimeout);
                }
                else if (_groupTimeouts.Count > 0)
                {
                    _groupTimeouts.Add("*");
                }
            }
        }

        internal void AddAttributesToGVL(ILanguageModelBuilder3/*!*/ builder, ISequenceStatement/*!*/ seqGvl, long lPosition)
        {
            ITestTableLMPosition pos = APEnvironment.LMPosition;
            IExprementPosition exprPos;
            bool first;
            System.Text.StringBuilder builderCheck = new StringBuilder();

            if (_groupPath.Count > 0)
            {
                exprPos = builder.CreateExprementPosition(pos.GetPragmaPos(lPosition, LMPositionTable.PathOfTestCaseGroup));
                // Path segments are joined with '.', for example "T.A_B".
                seqGvl.AddStatement(builder.CreatePragmaStatement2(exprPos, string.Format(LMPreparedAttributes.TESTCASEGROUP, string.Join(".", _groupPath))));
            }

            if (_groupTimeouts.Count > 0)
            {
                exprPos = builder.CreateExprementPosition(pos.GetPragmaPos(lPosition, LMPositionTable.SelectedTimeoutOfTestCaseGroup));
                // Timeout entries are joined with ',', for example "5000,*".
                seqGvl.AddStatement(builder.CreatePragmaStatement2(exprPos, string.Format(LMPreparedAttributes.TESTCASEGROUPTIMEOUT, string.Join(",", _groupTimeouts))));
            }

            if (_categories.Count > 0)
            {
                exprPos = builder.CreateExprementPosition(pos.GetPragmaPos(lPosition, LMPositionTable.CategoryOfTestCaseOrGroup));
                seqGvl.AddStatement(builder.CreatePragmaStatement2(exprPos, string.Format(LMPreparedAttributes.TESTCATEGORY, string.Join(",", _categories))));
            }

            if (_forces.Count > 0)
            {
                first = true;
                foreach (KeyValuePair<string, string> pair in _forces)
                {
                    if (first)
                        first = false;
                    else
                        builderCheck.Append(";");
                    // Forces follow the dictionary's enumeration order; {x:1, y:2} gives "x := 1;y
                    // := 2".
                    builderCheck.AppendFormat("{0} := {1}", pair.Key, pair.Value);
                }
                exprPos = builder.CreateExprementPosition(pos.GetPragmaPos(lPosition, LMPositionTable.ForcesOfTestCase));
                seqGvl.AddStatement(builder.CreatePragmaStatement2(exprPos, string.Format(LMPreparedAttributes.TESTFORCES, builderCheck.ToString())));
                builderCheck.Clear();
            }

            if (_invariants.Count > 0 || _invariantExpressions.Count > 0)
            {
                first = true;
                // The newline separator is chosen once for all invariants when any collected
                // expression contained ';'.
                string stSeparator = _requiresNewLine ? Environment.NewLine : ";";
                // Keyed invariants come first, then the expressions; "a > 0" and "b < 5" become "a
                // > 0;b < 5" or, with the flag set, two lines.
                foreach (string check in _invariants.Values)
                {
                    if (first)
                        first = false;
                    else
                        builderCheck.Append(stSeparator);
                    builderCheck.Append(check);
                }
                foreach (string check in _invariantExpressions)
                {
                    if (first)
                        first = false;
                    else
                        builderCheck.Append(stSeparator);
                    builderCheck.Append(check);
                }
                exprPos = builder.CreateExprementPosition(pos.GetPragmaPos(lPosition, LMPositionTable.TestInvariants));
                seqGvl.AddStatement(builder.CreatePragmaStatement2(exprPos, string.Format(LMPreparedAttributes.TESTINVARIANTS, builderCheck.ToString())));
                builderCheck.Clear();
            }
        }

        /// <summary>
        /// The same reference is always equal. Otherwise, another instance is equal when its flag
        /// matches and each compared collection shares the identical storage, because the
        /// collections compare storage by reference. The group path and group timeouts do not take
        /// part.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
            {
                if (obj is LMTableInheritance)
                {
                    LMTableInheritance inheritance = (obj as LMTableInheritance);
                    return _requiresNewLine == inheritance._requiresNewLine
                        && _categories.Equals(inheritance._categories)
                        && _forces.Equals(inheritance._forces)
                        && _invariants.Equals(inheritance._invariants)
                        && _invariantExpressions.Equals(inheritance._invariantExpressions)
                        && _initializations.Equals(inheritance._initializations);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Sums content-based hashes of the same fields that Equals compares. Shared storage yields
        /// equal content, so equal instances hash alike, and the int addition wraps on overflow in
        /// the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            return _requiresNewLine.GetHashCode()
                + _categories.GetHashCode()
                + _forces.GetHashCode()
                + _invariants.GetHashCode()
                + _invariantExpressions.GetHashCode()
                + _initializations.GetHashCode();
        }
    }

    /// <summary>
    /// Directory class, which differenciates between initialization 
    /// from a predecessor and an explicit set element.
    /// </summary>
    internal class CoWStringDictionary : IEnumerable<KeyValuePair<string, string>>
    {
        /// <summary>
        /// Storage, possibly shared with the predecessor and with its other successors.
        /// </summary>
        private Dictionary<string, string> _internal;
        /// <summary>
        /// True while this instance owns _internal and may change it in place; false while
        /// _internal is still the predecessor's dictionary.
        /// </summary>
        private bool _newDict;

        /// <summary>
        /// Initialization of a new Dictionary.
        /// </summary>
        public CoWStringDictionary()
        {
            _internal = new Dictionary<string, string>();
            _newDict = true;
        }

        /// <summary>
        /// Initialization of a new Dictionary by a predecessor.
        /// </summary>
        /// <param name="dict">Predecessor</param>
        public CoWStringDictionary(CoWStringDictionary dict)
        {
            // Takes the predecessor's dictionary reference without copying.
            _internal = dict._internal;
            _newDict = false;
        }

        /// <summary>
        /// Defines a value for a key, regardless of whether it exists.
        /// With value same or not set at setting or predecessor.
        /// </summary>
        /// <param name="stKey">Key</param>
        /// <param name="stValue">Value</param>
        public void SetOrAdd(string stKey, string stValue)
        {
            string stTest;
            // Setting an existing key to the same value does nothing and keeps the storage shared.
            // A differing value or a new key first copies a still-shared dictionary. With
            // inherited {x:1}, SetOrAdd(x,1) keeps sharing, and SetOrAdd(x,2) copies and then
            // sets.
            if (_internal.TryGetValue(stKey, out stTest))
            {
                if (stValue != stTest)
                {
                    if (!_newDict)
                    {
                        _internal = new Dictionary<string, string>(_internal);
                        _newDict = true;
                    }
                    _internal[stKey] = stValue;
                }
            }
            else
            {
                if (!_newDict)
                {
                    _internal = new Dictionary<string, string>(_internal);
                    _newDict = true;
                }
                _internal.Add(stKey, stValue);
            }
        }

        /// <summary>
        /// Returns the number of entries.
        /// </summary>
        public int Count
        {
            get
            {
                return _internal.Count;
            }
        }

        /// <summary>
        /// Returns an enumeration of all keys.
        /// </summary>
        public IEnumerable<string> Keys
        {
            get
            {
                return _internal.Keys;
            }
        }

        /// <summary>
        /// Returns an enumeration of all values.
        /// </summary>
        public IEnumerable<string> Values
        {
            get
            {
                return _internal.Values;
            }
        }

        /// <summary>
        /// Equal if same object or contains same Dictionary object.
        /// </summary>
        /// <param name="obj">Compare object</param>
        /// <returns>True if same obj or contains the same Dictionary</returns>
        public override bool Equals(object obj)
        {
            // Two instances with equal content but separate storage are not equal; only the same
            // dictionary reference counts.
            return base.Equals(obj)
                || ((obj is CoWStringDictionary) && (object)_internal == (object)((CoWStringDictionary)obj)._internal);
        }

        /// <summary>
        /// Equal hash code if the keys and values are in the same order.
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Hashes keys and values joined with ';', so instances with equal storage also have
            // equal hashes.
            return string.Join(";", _internal.Keys).GetHashCode()
                + string.Join(";", _internal.Values).GetHashCode();
        }

        /// <summary>
        /// Enumerates whatever storage is current, shared or owned.
        /// </summary>
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _internal.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _internal.GetEnumerator();
        }
    }

    /// <summary>
    /// List class, which differenciates between all elements from a predecessor 
    /// and an unique list, where the elements set from outside is unique.
    /// </summary>
    internal class CoWUniqueStringList : IEnumerable<string>
    {
        /// <summary>
        /// Storage, possibly shared with the predecessor until the first added value.
        /// </summary>
        private List<string> _internal;
        /// <summary>
        /// False while _internal is still the predecessor's list; set to true when the list is
        /// first copied.
        /// </summary>
        private bool _newList; //means change occurs!

        /// <summary>
        /// Initialization of a new List.
        /// </summary>
        public CoWUniqueStringList()
        {
            _internal = new List<string>();
            _newList = true;
        }

        /// <summary>
        /// Initialization of a new List by a predecessor.
        /// </summary>
        /// <param name="list">Predecessor</param>
        public CoWUniqueStringList(CoWUniqueStringList list)
        {
            _internal = list._internal;
            _newList = false;
        }

        /// <summary>
        /// Adds a value to the list, if it is not contained yet.
        /// </summary>
        /// <param name="stValue">Value</param>
        public void Add(string stValue)
        {
            // A value that is already present, inherited or not, is ignored and does not trigger a
            // copy; the lookup is linear.
            if (!_internal.Contains(stValue))
            {
                if (!_newList)
                {
                    _internal = new List<string>(_internal);
                    _newList = true;
                }
                _internal.Add(stValue);
            }
        }

        /// <summary>
        /// Returns the number of entries.
        /// </summary>
        public int Count { get { return _internal.Count; } }

        /// <summary>
        /// Equal if same object or contains same List object.
        /// </summary>
        /// <param name="obj">Compare object</param>
        /// <returns>True if same obj or contains the same List</returns>
        public override bool Equals(object obj)
        {
            // Equality holds only for the same list reference, not for equal content.
            return base.Equals(obj)
                || ((obj is CoWUniqueStringList) && (object)_internal == (object)((CoWUniqueStringList)obj)._internal);
        }

        /// <summary>
        /// Equal hash code if the entries are in the same order.
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Joins the entries with ';', so the same entries in the same order give the same
            // hash.
            return string.Join(";", _internal).GetHashCode();
        }

        public IEnumerator<string> GetEnumerator()
        {
            return _internal.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _internal.GetEnumerator();
        }
    }

    /// <summary>
    /// List class, which differenciates between a list that inherits all 
    /// entries from a predecessor and a list that contains other elements
    /// than its predecessor.
    /// </summary>
    internal class CoWStringList : IEnumerable<string>
    {
        private List<string> _internal;
        private bool _newList;

        /// <summary>
        /// Initialization of a new List.
        /// </summary>
        public CoWStringList()
        {
            _internal = new List<string>();
            _newList = true;
        }

        /// <summary>
        /// Initialization of a new List by a predecessor.
        /// </summary>
        /// <param name="list">Predecessor</param>
        public CoWStringList(CoWStringList list)
        {
            _internal = list._internal;
            _newList = false;
        }

        /// <summary>
        /// Adds a value to the list.
        /// </summary>
        /// <param name="stValue">Value</param>
        public void Add(string stValue)
        {
            // Every Add appends, so duplicates are kept. A shared list is copied once, before the
            // first append.
            if (!_newList)
            {
                _internal = new List<string>(_internal);
                _newList = true;
            }
            _internal.Add(stValue);
        }

        /// <summary>
        /// Returns the number of entries.
        /// </summary>
        public int Count
        {
            get
            {
                return _internal.Count;
            }
        }

        /// <summary>
        /// Equal if same object or contains same List object.
        /// </summary>
        /// <param name="obj">Compare object</param>
        /// <returns>True if same obj or contains the same List</returns>
        public override bool Equals(object obj)
        {
            // Equality holds only for the same list reference, not for equal content.
            return base.Equals(obj)
                || ((obj is CoWStringList) && (object)_internal == (object)((CoWStringList)obj)._internal);
        }

        /// <summary>
        /// Equal hash code if the entries are in the same order.
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Joins the entries with ';', so the same entries in the same order give the same
            // hash.
            return string.Join(";", _internal).GetHashCode();
        }

        public IEnumerator<string> GetEnumerator()
        {
            return _internal.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _internal.GetEnumerator();
        }
    }

    /// <summary>
    /// Immutable pair of a value and a long position; ToString shows only the value and throws when
    /// Value is null.
    /// </summary>
    internal class LMValueWithPosition<T>
    {
        public readonly T Value;
        public readonly long Position;

        public LMValueWithPosition(T value, long lPosition)
        {
            Value = value;
            Position = lPosition;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    /// <summary>
    /// String form of the value-with-position pair, adding nothing beyond the base constructor.
    /// </summary>
    internal class StringWithPos : LMValueWithPosition<string>
    {
        public StringWithPos(string stValue, long lPosition)
            : base(stValue, lPosition)
        {
        }
    }
}
