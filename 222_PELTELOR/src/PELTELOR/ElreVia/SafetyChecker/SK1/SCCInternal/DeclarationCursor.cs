/*
 * Walks the declaration table of one code object and exposes the current entry's name, type and
 * position to the safety checks. The abstract base derives everything from two members that
 * subclasses supply, the raw declaration entry and its precomputed attributes, and uses the
 * containing object provider for positions and tables. DeclarationCursor implements them with an
 * index into the object's declaration table and the parallel attribute list. It moves by plain
 * steps, by name ID, by IEC key or by significance key. Lookahead and lookback copies share the
 * same tables but carry their own index and end bound, so a search can continue without moving the
 * caller's cursor.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
  using SCC = PELTELOR.ElreVia.SafetyChecker;

  [ConditionalActivateMessages ("AP.Safety")]
  internal abstract class AbstractDeclarationProvider : Diagnosis.IPositionProvider, ITypeProvider, IScopeProvider
  {
    private const string ST_DOT      = ".";
    private const char CH_DOT        = '.';
    private const string ST_WILDCARD = "$";

    // Kontext:
    private AbstractObjectProvider _oproContainingObject;
    /// <summary>
    /// Captured once from the provider's current object and used for string and value table
    /// lookups, while position and library queries still go through the live provider.
    /// </summary>
    private ICodeObject _cobContainingObject;

    internal abstract DeclarationEntry          PEntry       { get; } // Informationen über Deklarationszeile
    internal abstract PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.DeclarationAttributes PAttribs { get; }
    internal abstract int                       PEntryNumber { get; } // optionaler Positionsindex im behavioralen Code

    [SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "XxxProvider class internal")]
    internal AbstractDeclarationProvider (AbstractObjectProvider oproContainingObject)
    {
      if (oproContainingObject == null) {
          throw new System.ArgumentNullException ("opro");
      }

      this._oproContainingObject = oproContainingObject;
      this._cobContainingObject = oproContainingObject.PObject;
    }

    [SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "XxxProvider class internal")]
    protected AbstractDeclarationProvider (AbstractDeclarationProvider dpro)
    {
      if (dpro == null) {
          throw new System.ArgumentNullException ("opro");
      }

      this._oproContainingObject = dpro._oproContainingObject;
      this._cobContainingObject = dpro._cobContainingObject;
    }

    internal IObjectMetaInfo ContextObjectMetaInfo {
      get {
        return this._cobContainingObject.ObjectMetaInfo;
      }
    }

    internal bool ContextIsLibraryElement {
      get {
        return _oproContainingObject.PIsLibraryElement;
      }
    }

    /// <summary>
    /// The entry number indexes the object's declaration positions; numbers beyond that array fall
    /// back to the declaration part.
    /// </summary>
    public SCC.CodeChecker.SCCOutputPosition PPosition {
      get {
        return this._oproContainingObject.PDeclarationPosition (this.PEntryNumber);
      }
    }

    public string PTypename {
      get {
        return this.PAttribs.PTypename;
      }
    }

    public TypeClass PTypeclass {
      get {
        return this.PAttribs.PTypeclass;
      }
    }

    public AbstractObjectProvider PInsttype {
      get {
        return this.PAttribs.PInsttype;
      }
    }

    /// <summary>
    /// True for every type class except UserdefType, so UnresolvedVarRef also counts as elementary
    /// here.
    /// </summary>
    public bool PIsElementary {
      get {
        return this.PTypeclass != TypeClass.UserdefType;
      }
    }

    public FullScope PDecl {
      get {
        return this.PEntry.Scope;
      }
    }

    public FullScope PDefn {
      get {
        return this.PAttribs.PDefn;
      }
    }

    internal PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.XIdentifier PIdentifier {
      get {
        return this.PAttribs.VarIdent;
      }
    }

    internal string PVarname {
      get {
        return this.PAttribs.VarIdent.VisibleName;
      }
    }

    internal string PVarnameKey {
      get {
        return this.PAttribs.VarIdent.IecMatchKey;
      }
    }

    internal int SignificantCharacters {
      get {
        return _oproContainingObject.SignificantCharacters;
      }
    }

    /// <summary>
    /// Any dot in the visible name marks access to an element of a compound variable.
    /// </summary>
    internal bool PIsCompoAccess {
      get {
        return this.PVarname.Contains (ST_DOT);
      }
    }

    /// <summary>
    /// Returns everything after the first dot, e.g. "a.b.c" gives "b.c"; a name without a dot is
    /// returned whole.
    /// </summary>
    internal string PCompoElementRef { // Name, nicht String
      get {
        var stName = this.PVarname;
        var stElemName = (stName.Contains (ST_DOT)) ? stName.Substring (stName.IndexOf (CH_DOT) + 1) : stName;
        return stElemName;
      }
    }

    internal string PCompoElementKey {
      // Everything relevant about one element has to be in its containing object:
      get {
        return this.PCompoElementRef.ToLowerInvariant ();
      }
    }

    /// <summary>
    /// Returns the part before the first dot, e.g. "a.b.c" gives "a", and null when the name has no
    /// dot.
    /// </summary>
    internal string PCompoAggregateRef { // Name, nicht String
      get {
        var stName = this.PVarname;
        var stParentName = (stName.Contains (ST_DOT)) ? stName.Remove (stName.IndexOf (CH_DOT)) : null;
        return stParentName;
      }
    }

    /// <summary>
    /// Prefers the aggregate type's object name when the attributes link one; otherwise it falls
    /// back to PCompoAggregateRef, which is null for a plain variable.
    /// </summary>
    internal string PDisplayElementOf {
      get {
        DeclarationAttributes dat = this.PAttribs;
        return (dat.VarSubTypeOfAggregate != null) ?
          dat.VarSubTypeOfAggregate.PObject.ObjectMetaInfo.ObjectName /* Aggregate type name */ :
          this.PCompoAggregateRef; /* Or intime variable name of aggregate instance */
      }
    }

    internal string PEntryTypename {
      get {
        string s;
        int i;
        TypeClass tc;
        PEntryTypeAndValue (out s, out tc, out i);
        return s;
      }
    }

    /// <summary>
    /// Resolves the declared type name, its type class and an initial-value ID from the raw entry.
    /// Entries with a value reference take the class from the value table and the name from the
    /// string ID formed by OR-ing that class with 0x8100. Other entries use TypenameOrInitvalID
    /// directly as the string ID, and valID is then -1.
    /// </summary>
    internal void PEntryTypeAndValue (out string stDeclType, out TypeClass tcDeclType, out int valID)
    {
      DeclarationEntry de = PEntry;

      int nTypenameOrInitvalID;

      if (de.HasValueRef) {
        valID = de.TypenameOrInitvalID;
        tcDeclType = _cobContainingObject.ValueTable.GetValueType (valID);
        nTypenameOrInitvalID = (int) tcDeclType | 0x8100;
        stDeclType = _cobContainingObject.StringTable.GetString (nTypenameOrInitvalID);
      } else {
        valID = -1;
        nTypenameOrInitvalID = de.TypenameOrInitvalID;
        // An ID of 0xffff in VAR_SUB scope yields the fixed name "(unresolved)" and
        // UnresolvedVarRef; in any other scope it is looked up like a user-defined type name.
        if (nTypenameOrInitvalID == 0xffff) {
          if (de.Scope.BaseScope == ScopeBase.VAR_SUB) {
            stDeclType = "(unresolved)";
            tcDeclType = TypeClass.UnresolvedVarRef;
          } else {
            stDeclType = _cobContainingObject.StringTable.GetString (nTypenameOrInitvalID);
            tcDeclType = TypeClass.UserdefType;
          }
        } else if ((nTypenameOrInitvalID & 0x8100) != 0x8100) {
          stDeclType = _cobContainingObject.StringTable.GetString (nTypenameOrInitvalID);
          tcDeclType = TypeClass.UserdefType;
        } else {
          stDeclType = _cobContainingObject.StringTable.GetString (nTypenameOrInitvalID);

          tcDeclType = (TypeClass) (nTypenameOrInitvalID & 0xff);

          // Only the listed classes are accepted; any other low byte raises
          // InternalLogicErrorException.
          switch (tcDeclType) {
          case TypeClass.BOOL:
          case TypeClass.SAFEBOOL:
          case TypeClass.BYTE:
          case TypeClass.SAFEBYTE:
          case TypeClass.WORD:
          case TypeClass.SAFEWORD:
          case TypeClass.INT:
          case TypeClass.SAFEINT:
          case TypeClass.DWORD:
          case TypeClass.SAFEDWORD:
          case TypeClass.TIME:
          case TypeClass.SAFETIME:
          case TypeClass.DINT:
          case TypeClass.SAFEDINT:
            break;
          default:
            throw new Diagnosis.InternalLogicErrorException (CodesClass.PredefTypes);
          }
        }
      }
    }

  }

  [ConditionalActivateMessages ("AP.Safety")]
  internal class DeclarationCursor : AbstractDeclarationProvider
  {
    /// <summary>
    /// Shared with every cursor copied from this one. _nEnum indexes both this list and the
    /// attribute list, so their counts must match.
    /// </summary>
    List<DeclarationEntry>       _decltabInObject;
    ObjectAttributes  _attributesOfObject;
    /// <summary>
    /// _bValid is false for an empty table or after a failed move. _nEnum starts at -1, so the
    /// first MoveNext lands on entry 0. _nEnd is the exclusive bound: the table count, or a cut-off
    /// for lookback copies.
    /// </summary>
    bool              _bValid;
    int               _nEnum;
    int               _nEnd;

    /// <summary>
    /// Starts at the first non-commented declaration whose significance key matches identVar.
    /// Returns null when the key is absent or the resulting cursor is not valid.
    /// </summary>
    [SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "XxxProvider class internal")]
    internal static DeclarationCursor GetFirstSignificant (AbstractObjectProvider oproContainingObject, XIdentifier identVar)
    {
      List<int> lnIndicesInObject;
      if (!oproContainingObject.PAttribs.SignificancematchkeyToNoncommentedTableindices.TryGetValue (identVar.SignificanceMatchKey, out lnIndicesInObject)) {
        return null;
      } else {
        var dcur = new DeclarationCursor (oproContainingObject);
        dcur._nEnum = lnIndicesInObject[0];
        return (dcur.Valid) ? dcur : null;
      }
    }

    /// <summary>
    /// Returns null unless at least two declarations share the significance key. The copy keeps
    /// this cursor's index, validity and end, so MoveToNextSignificant on the copy finds the next
    /// match without moving this cursor.
    /// </summary>
    internal DeclarationCursor GetLookaheadForAnotherSignificant (XIdentifier identVar)
    {
      List<int> lnIndicesInObject;
      if (!this._attributesOfObject.SignificancematchkeyToNoncommentedTableindices.TryGetValue (identVar.SignificanceMatchKey, out lnIndicesInObject) ||
        lnIndicesInObject.Count <= 1) {
        return null;
      } else {
        return new DeclarationCursor (this, this._nEnd) { _nEnum = this._nEnum, _bValid = this._bValid };
      }
    }

    /// <summary>
    /// The end bound is set to the current index, so the copy starts before entry 0 and reaches
    /// only earlier declarations; e.g. at index 5 it covers 0 to 4.
    /// </summary>
    internal DeclarationCursor GetLookback ()
    {
      return new DeclarationCursor (this, this._nEnum);
    }

    /// <summary>
    /// Restarts before entry 0 but keeps this cursor's end bound.
    /// </summary>
    internal DeclarationCursor GetNew () // Expliziert noch mal von vorn
    {
      return new DeclarationCursor (this, this._nEnd);
    }

    [SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "XxxProvider class internal")]
    internal DeclarationCursor (AbstractObjectProvider oproContainingObject)
      : base (oproContainingObject)
    {
      this._decltabInObject = oproContainingObject.PObject.DeclarationTable;
      this._attributesOfObject = oproContainingObject.PAttribs;
      this._bValid = (this._decltabInObject.Count > 0);
      this._nEnum = -1;
      this._nEnd = this._decltabInObject.Count;

      // PEntry and PAttribs read the same index from both lists, so a count mismatch is treated as
      // an internal error.
      if (this._decltabInObject.Count != _attributesOfObject.AttribsOnDeclarationTable.Count) {
        throw new Diagnosis.InternalLogicErrorException ();
      }
    }

    [SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "XxxProvider class internal")]
    private DeclarationCursor (DeclarationCursor dcur, int nEnd)
      : base (dcur)
    {
      this._decltabInObject = dcur._decltabInObject;
      this._attributesOfObject = dcur._attributesOfObject;
      this._bValid = (this._decltabInObject.Count > 0);
      this._nEnum = -1;
      this._nEnd = nEnd;
      if (this._decltabInObject.Count != this._attributesOfObject.AttribsOnDeclarationTable.Count) {
        throw new Diagnosis.InternalLogicErrorException ();
      }
      if (nEnd > this._decltabInObject.Count) {
        throw new Diagnosis.InternalLogicErrorException ();
      }
    }

    /// <summary>
    /// Checks only the upper bound, so at index -1 before any move it is still true; PEntry and
    /// PAttribs must not be read until a move has succeeded.
    /// </summary>
    internal bool Valid {
      get {
        return this._bValid && this._nEnd >= 0 && this._nEnum < this._nEnd;
      }
    }

    private void MyAssertValid ()
    {
      if (!this.Valid) {
        throw new Diagnosis.InternalLogicErrorException ();
      }
    }

    internal override DeclarationEntry PEntry {
      get {
        MyAssertValid ();
        return this._decltabInObject[this._nEnum];
      }
    }

    internal override DeclarationAttributes PAttribs {
      get {
        MyAssertValid ();
        return this._attributesOfObject.AttribsOnDeclarationTable[this._nEnum];
      }
    }

    internal override int PEntryNumber {
      get {
        return this._nEnum;
      }
    }

    private void MyRawMoveNext ()
    {
      ++this._nEnum;
    }

    /// <summary>
    /// Advances at least one step, then skips outcommented entries unless bAlsoOutcommented is set.
    /// Returns false once the end bound is reached.
    /// </summary>
    internal bool MoveNext (bool bAlsoOutcommented)
    {
      MyRawMoveNext ();
      while (this.Valid) {
        if (bAlsoOutcommented) {
          break;
        }
        if (PEntry.OutCommented) {
          MyRawMoveNext ();
        } else {
          break;
        }
      }
      return Valid;
    }

    /// <summary>
    /// Jumps to the first table index recorded for the name ID. The result is valid only if the
    /// cursor was already valid, the index lies below the end bound, the entry is not outcommented
    /// unless allowed, and its VarnameID really equals nameID.
    /// </summary>
    internal bool MoveToVarnameID (int nameID, bool bAlsoOutcommented)
    {
      int nIdx;
      if (!this._attributesOfObject.VarnameIDToFirstTableindex.TryGetValue (nameID, out nIdx)) {
        _bValid = false;
      } else {
        _nEnum = nIdx;
        _bValid = Valid && (bAlsoOutcommented || !PEntry.OutCommented) && (PEntry.VarnameID == nameID);
      }
      return _bValid;
    }

    /// <summary>
    /// Jumps to the first index stored for the lower-cased IEC key and confirms the match against
    /// the entry's own identifier. A cursor that was already invalid stays invalid.
    /// </summary>
    internal bool MoveToFirstMatchingIec (XIdentifier identVar, bool bAlsoOutcommented) // any identifier against current object
    {
      int nIdx;
      if (!_attributesOfObject.IecmatchkeyToFirstTableindex.TryGetValue (identVar.IecMatchKey, out nIdx)) {
        _bValid = false;
      } else {
        _nEnum = nIdx;
        _bValid = Valid && (bAlsoOutcommented || !PEntry.OutCommented) && PIdentifier.IsMatchingIec (identVar);
      }
      return _bValid;
    }

    /// <summary>
    /// Wraps the bare name in an XIdentifier with no object name and no significance limit, so the
    /// lookup key is the whole name in lower case.
    /// </summary>
    internal bool MoveToFirstMatchingIec (string stVar, bool bAlsoOutcommented) // bare name against real identifiers
    {
      var instance = new XIdentifier (stVar, "", 0);
      return MoveToFirstMatchingIec (instance, bAlsoOutcommented);
    }

    /// <summary>
    /// Moves to the next index in the list of non-commented declarations for the significance key.
    /// From -1 it takes the first entry, and from the last entry it becomes invalid. Otherwise it
    /// finds the current index in the list and takes its successor, e.g. list [2, 5, 9] at 5 moves
    /// to 9. If the current index is not in the list, or the cursor was already invalid, it stays
    /// invalid.
    /// </summary>
    internal bool MoveToNextSignificant (XIdentifier identVar) // by XIdentifier always use significant keylookup!
    {
      List<int> lnIndicesInObject;

      if (!this._attributesOfObject.SignificancematchkeyToNoncommentedTableindices.TryGetValue (identVar.SignificanceMatchKey, out lnIndicesInObject)) {
        this._bValid = false;
      } else if (this._nEnum < 0) {
        this._nEnum = lnIndicesInObject[0];
      } else if (this._nEnum == lnIndicesInObject[lnIndicesInObject.Count - 1]) {
        this._bValid = false;
      } else {
        if (this._bValid) {
          this._bValid = false;
          for (int i = 0; i < lnIndicesInObject.Count; ++i) {
            if (lnIndicesInObject[i] == this._nEnum) {
              this._nEnum = lnIndicesInObject[i + 1];
              this._bValid = true;
              break;
            }
          }
        }
      }
      // Re-applies the end bound, so a lookback copy becomes invalid once the match lies at or
      // after its cut-off.
      _bValid = Valid;

      return _bValid;
    }

  }
}
