/*
 * Iterates over the code objects of an application and gives checks access to the current object,
 * its document positions and its precomputed attributes. The abstract base builds diagnostic
 * positions from PPositions and maps call-code instruction numbers to element ids. ObjectCursor
 * supplies the current object by advancing three parallel enumerators over the objects, their
 * positions and the attributes it builds once at creation. Lookback and restart copies share these
 * lists but enumerate afresh, and the lookback copy stops at a given object.
 */
using System;

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
  using SCC = PELTELOR.ElreVia.SafetyChecker;

  [ConditionalActivateMessages ("AP.Safety")]
  internal abstract class AbstractObjectProvider
  {
    private const int SIZE_SECTION_HEAD = 8; // uint32: nSectionlen, xChecksum
    private const int SIZE_INSTRUCTION = 4;

    internal abstract int SignificantCharacters { get; }
    internal abstract ICodeObject PObject { get; } // Informationen über das Objekt
    internal abstract PELTELOR.ElreVia.SafetyChecker.CodeChecker.CodeObjectPositions PPositions { get; } // Dokumentpositionen
    internal abstract ObjectAttributes PAttribs { get; }
    internal abstract bool PIsLibraryElement { get; } // Objekt aus Library

    /// <summary>
    /// Each position property here builds a new ObjGenericPosition from PPositions on every call,
    /// which on ObjectCursor throws when the cursor is not valid.
    /// </summary>
    internal Diagnosis.IPositionProvider PPosObjectNoPosition {
      // Objectinformation independent from whatever element it is because it's missing or be the whole.
      get {
        return new Diagnosis.ObjGenericPosition (this.PPositions);
      }
    }

    internal Diagnosis.IPositionProvider PPosONameOTypeOUseage {
      get {
        return new Diagnosis.ObjGenericPosition (this.PPositions);
      }
    }

    internal Diagnosis.IPositionProvider PPosProperties {
      get {
        return new Diagnosis.ObjGenericPosition (this.PPositions, this.PPositions.SafetyProperties);
      }
    }

    internal Diagnosis.IPositionProvider PPosDeclpart {
      get {
        return new Diagnosis.ObjGenericPosition (this.PPositions, this.PPositions.Declpart);
      }
    }

    internal Diagnosis.IPositionProvider PPosImplpart {
      get {
        return new Diagnosis.ObjGenericPosition (this.PPositions, this.PPositions.Implpart);
      }
    }

    internal PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.XIdentifier PIdentifier {
      get {
        return this.PAttribs.ObjectIdent;
      }
    }

    /// <summary>
    /// Entry numbers beyond the DeclarationPositions array fall back to the element of the whole
    /// declaration part.
    /// </summary>
    internal SCC.CodeChecker.SCCOutputPosition PDeclarationPosition (int nDeclEntryNr)
    {
      SCC.CodeChecker.CodeObjectPositions objpos = this.PPositions;
      long elemid = (nDeclEntryNr < objpos.DeclarationPositions.Length) ?
        objpos.DeclarationPositions[nDeclEntryNr] : objpos.Declpart;

      SCC.CodeChecker.SCCOutputPosition pos =
        new SCC.CodeChecker.SCCOutputPosition (objpos.ContainingProject, objpos.ContainingObject, elemid);

      return pos;
    }

    /// <summary>
    /// Maps an instruction number to a byte offset past the 8-byte section head, at 4 bytes per
    /// instruction. It then looks up the element id stored at offset + 1 first and at the offset
    /// itself second; e.g. instruction 3 gives offset 20, so keys 21 then 20 are tried. Returns -1
    /// when neither key is present or there is no call code table.
    /// </summary>
    [SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "XxxProvider class internal")]
    internal long PTryCallcodePrimaryElementId (int nInstrNr)
    {
      const int nSizeSectionAndInstructions = SIZE_SECTION_HEAD + SIZE_INSTRUCTION * 0;
      int nExpectedPref8Offset = nSizeSectionAndInstructions + SIZE_INSTRUCTION * nInstrNr;

      var cp = this.PPositions;

      if (cp.CallcodePositions != null && cp.CallcodePositions.ContainsKey (nExpectedPref8Offset + 1)) {
        return cp.CallcodePositions[nExpectedPref8Offset + 1];
      } else if (cp.CallcodePositions != null && cp.CallcodePositions.ContainsKey (nExpectedPref8Offset + 0)) {
        return cp.CallcodePositions[nExpectedPref8Offset];
      } else {
        return -1;
      }
    }

  }

  [ConditionalActivateMessages ("AP.Safety")]
  internal class ObjectCursor : AbstractObjectProvider
  {
    private int _nSignificantCharacters;
    /// <summary>
    /// The object list, the position list and the attribute list run in parallel and are shared by
    /// copies; their counts are checked equal so the enumerators stay aligned.
    /// </summary>
    List<ICodeObject>          _appObjects;
    SCC.CodeChecker.ApplicationPositions _appPositions;
    List<ObjectAttributes>     _appObjectAttributes;

    bool _bValid;
    IEnumerator<ICodeObject> _enumCob;
    IEnumerator<SCC.CodeChecker.CodeObjectPositions> _enumPos;
    IEnumerator<ObjectAttributes> _enumAttr;
    /// <summary>
    /// Exclusive stop object for iteration; null for a full pass.
    /// </summary>
    ICodeObject                   _cobEnd;

    internal static ObjectCursor NewCursorAndAttributes (List<ICodeObject> lcoApp, SCC.CodeChecker.ApplicationPositions appPositions, int nSignificantCharacters)
    {
      return new ObjectCursor (lcoApp, appPositions, nSignificantCharacters);
    }

    /// <summary>
    /// The stop object is the current object, so the copy visits only objects before it; this
    /// cursor must be valid here.
    /// </summary>
    internal ObjectCursor GetLookback ()
    {
      return new ObjectCursor (this, this.PObject);
    }

    /// <summary>
    /// With a null stop object the copy walks all objects from the start.
    /// </summary>
    internal ObjectCursor GetNewAll ()
    {
      return new ObjectCursor (this, null);
    }

    [SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "XxxProvider class internal")]
    private ObjectCursor (List<ICodeObject> lcoApp, SCC.CodeChecker.ApplicationPositions appPositions, int nSignificantCharacters)
    {
      if (lcoApp == null) {
          throw new System.ArgumentNullException ("lcoApp");
      }

      if (appPositions == null) {
          throw new System.ArgumentNullException ("appPositions");
      }

      this._nSignificantCharacters = nSignificantCharacters;
      this._appObjects = lcoApp;
      this._appPositions = appPositions;

      // Attributes are built here once per object and shared by every cursor copied from this one.
      this._appObjectAttributes = new List<ObjectAttributes>(this._appObjects.Count);
      foreach (ICodeObject cob in this._appObjects) {
        this._appObjectAttributes.Add (new ObjectAttributes (cob, nSignificantCharacters));
      }

      this._bValid = this._appObjects.Count > 0;
      this._enumCob = this._appObjects.GetEnumerator ();
      this._enumPos = this._appPositions.ObjectPositions.GetEnumerator ();
      this._enumAttr = this._appObjectAttributes.GetEnumerator ();
      this._cobEnd = null;

      if (this._appObjects.Count != this._appPositions.ObjectPositions.Count ||
        this._appObjects.Count != this._appObjectAttributes.Count) {
        throw new Diagnosis.InternalLogicErrorException ();
      }
      if (this._enumCob == null || this._enumPos == null || this._enumAttr == null) {
        throw new Diagnosis.InternalLogicErrorException ();
      }
    }

    private ObjectCursor (ObjectCursor ocur, ICodeObject cobOptLimitOfIteration)
    {
      this._nSignificantCharacters = ocur._nSignificantCharacters;
      this._appObjects = ocur._appObjects;
      this._appPositions = ocur._appPositions;
      this._appObjectAttributes = ocur._appObjectAttributes;

      this._bValid = this._appObjects.Count > 0;
      this._enumCob = ocur._appObjects.GetEnumerator ();
      this._enumPos = ocur._appPositions.ObjectPositions.GetEnumerator ();
      this._enumAttr = this._appObjectAttributes.GetEnumerator ();
      this._cobEnd = cobOptLimitOfIteration;

      if (this._appObjects.Count != this._appPositions.ObjectPositions.Count ||
        this._appObjects.Count != this._appObjectAttributes.Count) {
        throw new Diagnosis.InternalLogicErrorException ();
      }
      if (this._enumCob == null || this._enumPos == null || this._enumAttr == null) {
        throw new Diagnosis.InternalLogicErrorException ();
      }
    }

    /// <summary>
    /// Iteration ends when a failed MoveNext clears _bValid or when the object enumerator reaches
    /// the stop object.
    /// </summary>
    internal bool Valid {
      get {
        return this._bValid && this._enumCob.Current != this._cobEnd;
      }
    }

    private void MyAssertValid ()
    {
      if (!this.Valid) {
        throw new Diagnosis.InternalLogicErrorException ();
      }
    }

    internal override int SignificantCharacters {
      get {
        return this._nSignificantCharacters;
      }
    }

    internal override ICodeObject PObject {
      get {
        MyAssertValid ();
        return this._enumCob.Current;
      }
    }

    internal override PELTELOR.ElreVia.SafetyChecker.CodeChecker.CodeObjectPositions PPositions {
      get {
        MyAssertValid ();
        return this._enumPos.Current;
      }
    }

    internal override ObjectAttributes PAttribs {
      get {
        MyAssertValid ();
        return this._enumAttr.Current;
      }
    }

    /// <summary>
    /// An object counts as a library element when its containing project differs from the
    /// application's project.
    /// </summary>
    internal override bool PIsLibraryElement {
      get {
        return this.PPositions.ContainingProject != _appPositions.ApplicationProject;
      }
    }

    /// <summary>
    /// Advances all three enumerators together; if any of them runs out, the cursor becomes
    /// invalid.
    /// </summary>
    private void MyRawMoveNext ()
    {
      if (! this._enumCob.MoveNext ()) {
        this._bValid = false;
      } else {
      }
      if (! this._enumPos.MoveNext ()) {
        this._bValid = false;
      } else {
      }
      if (! this._enumAttr.MoveNext ()) {
        this._bValid = false;
      } else {
      }
    }

    /// <summary>
    /// Advances at least one object, then skips objects whose format report flags a malformat or
    /// incompatible forward codes, unless bAlsoMalformatted is set.
    /// </summary>
    internal bool MoveNext (bool bAlsoMalformatted)
    {
      MyRawMoveNext ();

      while (this.Valid) {
        if (bAlsoMalformatted) {
          break;
        }
        var frpt = this.PObject.FormatReport;
        if (frpt.ReportedMalformat || frpt.EncounteredIncompatFwdNewCodes) {
          MyRawMoveNext ();
        } else {
          break;
        }
      }

      return Valid;
    }

    /// <summary>
    /// Always advances before testing, so the object current at the call is never compared and
    /// repeated calls yield successive matches. The comparison is case-insensitive on the whole
    /// object name.
    /// </summary>
    internal bool MoveToNextMatchingIec (string stObj, bool bAlsoMalformatted)
    {
      MoveNext (bAlsoMalformatted);   // Always force your iteration to start

      while (this.Valid) {
        if (PIdentifier.IsMatchingIec (stObj)) {
            return true;
        }
        MoveNext (bAlsoMalformatted);
      }

      return false;
    }

  }
}
